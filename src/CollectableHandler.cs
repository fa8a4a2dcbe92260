/*
 * Spins a star or ring pickup about its local Y axis while visible, and shows its particle child
 * only at the high quality setting.
 */
using UnityEngine;

public class CollectableHandler : MonoBehaviour {
	public Rigidbody StarRigidbody;
	public int RingID { get; set; }

	private float RotationProgress;
	public Renderer SelfRenderer;
	public GameObject Particles;
	public CollectableType Type;

	public bool IsStartingRing;

	void OnEnable() {
		if (Particles != null) {
			if (SaveDataManager.Instance.PlayerSettings.QualityLevel == GameManager.QualityLevels.High) {
				Particles.SetActive(true);
			} else {
				if (Particles.activeSelf == true)
					Particles.SetActive(false);
			}
		} else {
			Debug.Log("Particles were null in CollectableHandler!");
		}
	}
	
	public void FixedUpdate() {
		// Off-screen pickups skip both the rotation and the progress step, so they pause rather
		// than jump ahead.
		if (SelfRenderer != null)
			if (SelfRenderer.isVisible == false)
				return;
		
		// The target angle advances 100 degrees per second. The factor 30, which is 0.6 at a 0.02
		// s step, makes the rotation trail it smoothly.
		transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(new Vector3(0f, RotationProgress, 0f)), Time.fixedDeltaTime * 30);
		RotationProgress += Time.fixedDeltaTime * 100;
	}

	public enum CollectableType {
		Star,
		Ring
	}
}
