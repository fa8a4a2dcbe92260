/*
 * Each frame, copies whether the assigned renderer is seen by any camera into a public flag for
 * other scripts to poll.
 */
using UnityEngine;

public class AmIVisible : MonoBehaviour
{
	private void Update()
	{
		this.IsVisible = this.SelfRenderer.isVisible;
	}

	public bool IsVisible;

	public Renderer SelfRenderer;
}
