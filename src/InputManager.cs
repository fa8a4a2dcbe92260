using UnityEngine;

// Joystick input read from the engine's input axes
public class InputManager : MonoBehaviour
{
	public static InputManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public float GetAxis(string AxisName)
	{
		return Input.GetAxis(AxisName);
	}
}
