using UnityEngine;

// Looks down on the player from above; turns with the player's heading when DoRotate
public class MinimapCamera : MonoBehaviour
{
	public static MinimapCamera Instance;
	public Camera SelfCamera { get; private set; }
	public bool DoRotate;
	public float Height = 500f;

	void Awake()
	{
		Instance = this;
		SelfCamera = GetComponent<Camera>();
	}

	void LateUpdate()
	{
		Transform Player = MinimapManager.Instance.PlayerTransform;
		if (Player == null)
			return;

		transform.position = Player.position + Vector3.up * Height;
		transform.rotation = Quaternion.Euler(90f, DoRotate ? Player.eulerAngles.y : 0f, 0f);
	}
}
