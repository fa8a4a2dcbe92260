/*
 * Smooths the accelerometer reading and returns it relative to the pose captured by
 * SetCalibrationAngle. Until that has run, the matrix is all zeros and GetAngle returns a zero
 * vector.
 */
using UnityEngine;

public class AccelerometerManager : MonoBehaviour {
	public static AccelerometerManager Instance;
	public float LerpSpeed = 20.0f;
	
	public Vector3 RawSmoothedAngle { get; private set; }

	private Matrix4x4 CalibrationMatrix;
	
	void Awake() {
		Instance = this;
	}
	
	public void SetCalibrationAngle() {
		GetAngle(true);
		
		Quaternion q = Quaternion.FromToRotation(new Vector3(0, 0, -1), RawSmoothedAngle);
		Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
		CalibrationMatrix = m.inverse;
	}
	
	public Vector3 GetAngle(bool DoInstant = false) {
		// The blend factor is LerpSpeed times unscaled frame time, so 20 × 0.016 gives about 0.32
		// and pausing time has no effect. DoInstant takes the raw reading.
		Vector3 finalAngle = Vector3.Lerp(RawSmoothedAngle, Input.acceleration, DoInstant == true ? 1f : LerpSpeed * Time.unscaledDeltaTime);
		// When z is positive, y is pushed outward: 0.3 becomes 1.6, and any negative y becomes -1.
		finalAngle.y = (finalAngle.z > 0f ? (finalAngle.y < 0f ? finalAngle.y - (1.0f + finalAngle.y) : finalAngle.y + (1.0f + finalAngle.y)) : finalAngle.y);
		RawSmoothedAngle = finalAngle;
		
		return CalibrationMatrix.MultiplyVector(RawSmoothedAngle);
	}
}
