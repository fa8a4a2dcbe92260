/*
 * Each frame, copies whether the assigned renderer is seen by any camera into a public flag for
 * other scripts to poll.
 */
using UnityEngine;

// Token: 0x02000076 RID: 118
public class AmIVisible : MonoBehaviour
{
	// Token: 0x06000572 RID: 1394 RVA: 0x00004664 File Offset: 0x00002864
	private void Update()
	{
		this.IsVisible = this.SelfRenderer.isVisible;
	}

	// Token: 0x040004E0 RID: 1248
	public bool IsVisible;

	// Token: 0x040004E1 RID: 1249
	public Renderer SelfRenderer;
}
