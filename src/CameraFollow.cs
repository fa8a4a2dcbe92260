/*
 * Chase camera moved through its Rigidbody. FixedUpdate eases an orbit angle and places the camera
 * around the current plane, while Update picks that angle from reversing or from user drag and
 * positions the fixed alternate views. Neither acts until ResetCamera loads the plane's
 * FlightHandler offsets and extra angles, and only while the level is in game with LookAtTransform
 * set. NextCameraAngle cycles index 0, the orbit, through those extra transforms.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraFollow : MonoBehaviour {
	public static CameraFollow Instance;
	
	public Transform LookAtTransform;
	
	private float XAdjust = 10.0f;
	private float ZAdjust = 10.0f;
	private float YAdjust = 10.0f;
	public bool IsAffectedByTime = true;

	private Rigidbody SelfRigidbody;
	private Camera SelfCamera;

	private float RotationAngle = -1.55f;
	private float PlaneMovementDirection = 0.0f;
	private float TimeSinceUserRotationAngle = 0f;
	
	private FlightHandler FH;
	private int CameraAngleID = 0;
	private List<Transform> CameraAngles = new List<Transform>();

	private float MinClipRange = 0f;
	
	public float TargetRotationAngle = -1.55f;
	public float UserRotationAngleEndTime = 5.0f;
	public float RotationAngleSpeed = 3.0f;
	public float FollowSpeed = 30f;

	public bool IsUserRotationAngleActive { get; set; }
	
	void Awake() {
		// Only the first instance registers and caches its Rigidbody and Camera; a later copy
		// leaves both unset.
		if (!Instance) {
			Instance = this;
			SelfRigidbody = GetComponent<Rigidbody>();
			SelfCamera = GetComponent<Camera>();
		}
	}
	
	/// <summary>
	/// Call this after the current plane is chosen. It returns to the orbit view and sets a
	/// near-clip floor of 1.
	/// </summary>
	public void ResetCamera() {
		FH = FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane];
		XAdjust = FH.CameraXAdjust;
		YAdjust = FH.CameraYAdjust;
		ZAdjust = FH.CameraZAdjust;
		CameraAngles = FH.ExtraCameraAngles;
		CameraAngleID = 0;
		SetNearClipRange(1f, true);
	}

	void FixedUpdate() {
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame || LookAtTransform == null || FH == null)
			return;

		if (CameraAngleID == 0) { //when not set to use a special camera angle
			PlaneMovementDirection = Mathf.Clamp((FH.PlaneSpeed >= 0f ? 1.0f : -1.0f) * (IsAffectedByTime ? Time.deltaTime : Time.unscaledDeltaTime), 0f, 1.0f);
			// RotationAngle is in radians. At -1.55, cos is about 0.02 and sin about -1, so with
			// adjusts of 10 the camera sits 0.2 to the side and 10 units against ForceDirection.
			// At 1.55 it sits 10 units along it.
			RotationAngle = Mathf.Lerp(RotationAngle, TargetRotationAngle, RotationAngleSpeed * Time.fixedDeltaTime);

			float xofs = Mathf.Cos(RotationAngle) * XAdjust;
			float zofs = Mathf.Sin(RotationAngle) * ZAdjust;
			
			Vector3 EndPosition = LookAtTransform.position;
			EndPosition += LookAtTransform.right * xofs;
			EndPosition += FH.ForceDirection * zofs;
			EndPosition += ((FlightManager.Instance.IsCrashed == true || FlightManager.Instance.IsControllable == true) ? Vector3.up : LookAtTransform.up) * YAdjust;
			
			RaycastHit cameraHit;
			// Casts down up to 20 units from the camera. It keeps the camera at least 7 above the
			// hit ground, or at least 7 in world height when nothing is hit.
			bool DidHit = Physics.Raycast(SelfRigidbody.transform.position, Vector3.down, out cameraHit, 20.0f, FlightManager.Instance.GroundLayerMask);
			
			if (DidHit == true) {
				EndPosition.y = Mathf.Clamp(EndPosition.y, cameraHit.point.y + 7.0f, int.MaxValue);
			} else {
				EndPosition.y = Mathf.Clamp(EndPosition.y, 7.0f, int.MaxValue);
			}

			// Position eases toward the target at FollowSpeed per second of fixed time, and
			// rotation always aims straight at the plane.
			SelfRigidbody.MovePosition(Vector3.Lerp(SelfRigidbody.transform.position, EndPosition, FollowSpeed * Time.fixedDeltaTime));
			SelfRigidbody.MoveRotation(Quaternion.LookRotation((LookAtTransform.position - transform.position)));

		} else { //when a special camera angle is being used
			// Special views set only rotation here; their position is set in Update. ID 1 maps to
			// list entry 0.
			SelfRigidbody.MoveRotation(CameraAngles[CameraAngleID - 1].rotation);
		}
	}

	void Update() {
		if (LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame || LookAtTransform == null || FH == null)
			return;

		if (CameraAngleID > 0) { //set position for special camera angles
			if (FlightManager.Instance.IsCrashed == true)
				CameraAngleID = 0;

			if (CameraAngleID > 0)
				transform.position = CameraAngles[CameraAngleID - 1].position;
		} else {
			// After a drag, the target is held for UserRotationAngleEndTime seconds from the last
			// input, then automatic choice resumes.
			if (IsUserRotationAngleActive == true) {
				TimeSinceUserRotationAngle += Time.deltaTime;
				
				if (TimeSinceUserRotationAngle >= UserRotationAngleEndTime)
					IsUserRotationAngleActive = false;
				
			} else {
				// Reversing, meaning rounded speed below 0, flips the view to the other side. It
				// needs the plane controllable, not crashed and more than 1 second into the level,
				// and a speed of -0.4 rounds to 0 and does not count.
				if (Mathf.RoundToInt(FlightManager.Instance.FlightHandlerList[PlaneManager.Instance.CurrentPlane].PlaneSpeed) < 0 && FlightManager.Instance.IsCrashed == false
					&& FlightManager.Instance.IsControllable == true && FlightManager.Instance.TotalTimeInLevel > 1f) {
					
					TargetRotationAngle = 1.55f;
				} else {
					TargetRotationAngle = -1.55f;
				}
			}
		}
	}

	/// <summary>
	/// Each call restarts the hold timer. 200 pixels of horizontal drag turn the target by 1
	/// radian, and a rightward drag lowers it.
	/// </summary>
	public void UserRotationAngleInput(Vector2 Delta) {
		IsUserRotationAngleActive = true;
		TimeSinceUserRotationAngle = 0;

		TargetRotationAngle -= Delta.x / 200f;
	}
	
	public void NextCameraAngle() {
		// With three extra angles, IDs run 0, 1, 2, 3 and back to 0; with none, the ID stays at 0.
		CameraAngleID = (CameraAngles.Count >= (CameraAngleID + 1)) ? (CameraAngleID + 1) : 0;

		switch (CameraAngleID) {
			case 0:
				SetNearClipRange(1f, true);
				MessageLogManager.Instance.AddMessage("Switched to main camera!", MessageLogManager.MessageType.Normal, true);
				break;
			
			case 1:
				SetNearClipRange(1f, true);
				MessageLogManager.Instance.AddMessage("Switched to front camera!", MessageLogManager.MessageType.Normal, true);
				break;

			case 2:
				SetNearClipRange(1f, true);
				MessageLogManager.Instance.AddMessage("Switched to wing camera!", MessageLogManager.MessageType.Normal, true);
				break;

			case 3:
				SetNearClipRange(1f, true);
				MessageLogManager.Instance.AddMessage("Switched to sky camera!", MessageLogManager.MessageType.Normal, true);
				break;
		}
	}
	
	public void SetFarClipRange(float FarClip) {
		SelfCamera.farClipPlane = FarClip;
	}

	/// <summary>
	/// With SetMinClipRange set, the value also becomes the floor. Later requests are clamped to
	/// it, so with a floor of 1 a request of 0.3 gives 1.
	/// </summary>
	public void SetNearClipRange(float NearClip, bool SetMinClipRange = false) {
		if (SetMinClipRange == true)
			MinClipRange = NearClip;

		if (NearClip != SelfCamera.nearClipPlane) {
			SelfCamera.nearClipPlane = Mathf.Clamp(NearClip, MinClipRange, float.MaxValue);
		}
	}
}
