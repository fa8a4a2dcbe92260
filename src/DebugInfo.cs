/*
 * Each frame, writes four memory figures from the JarLoader class into the label on the same
 * object, one per line.
 */
using UnityEngine;

// Token: 0x02000080 RID: 128
public class DebugInfo : MonoBehaviour
{
	// Token: 0x06000586 RID: 1414 RVA: 0x0000476F File Offset: 0x0000296F
	private void Awake()
	{
		this.SelfLabel = base.GetComponent<UILabel>();
	}

	// Token: 0x06000587 RID: 1415 RVA: 0x000199FC File Offset: 0x00017BFC
	private void Update()
	{
		// A string is built and assigned every frame, so the label always holds the latest
		// reading.
		this.SelfLabel.text = string.Concat(new string[]
		{
			"TOTAL FREE: ",
			JarLoader.GetAvailableMemory().ToString(),
			"\nALLOC FREE: ",
			JarLoader.GetFreeMemory().ToString(),
			"\nTOTAL: ",
			JarLoader.GetTotalMemory().ToString(),
			"\nUSED: ",
			JarLoader.GetUsedMemory().ToString()
		});
	}

	// Token: 0x04000516 RID: 1302
	private UILabel SelfLabel;
}
