/*
 * Each frame, writes four memory figures from the JarLoader class into the label on the same
 * object, one per line.
 */
using UnityEngine;

public class DebugInfo : MonoBehaviour
{
	private void Awake()
	{
		this.SelfLabel = base.GetComponent<UILabel>();
	}

	private void Update()
	{
		// A string is built and assigned every frame, so the label always holds the latest
		// reading.
		this.SelfLabel.text = "TOTAL FREE: " + JarLoader.GetAvailableMemory() + "\nALLOC FREE: " + JarLoader.GetFreeMemory() +
			"\nTOTAL: " + JarLoader.GetTotalMemory() + "\nUSED: " + JarLoader.GetUsedMemory();
	}

	private UILabel SelfLabel;
}
