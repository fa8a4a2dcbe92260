/*
 * Toggles the wiper switch between off (0) and on (1), turning the dial and sending a delay and
 * speed pair to WindscreenWiperManager. Disabling sets the mode to off and pushes that state out.
 */
using UnityEngine;

public class SetWindscreenWipers : MonoBehaviour {

	public static SetWindscreenWipers Instance;

	public GameObject WiperDial;

	public int CurMode { get; private set; }

	void OnEnable()
	{
		Instance = this;
	}

	void OnDisable()
	{
		Instance = this;

		CurMode = 0;

		UpdateKnobPos(-1);
		UpdateWiperSpeed();
	}

	void OnClick()
	{
		ToggleWindscreenWipers();
	}

	public void ToggleWindscreenWipers()
	{
		// Wraps after 1: 0 goes to 1 and 1 back to 0.
		CurMode = (CurMode < 1 ? CurMode + 1 : 0);

		SoundManager.Instance.PlaySound(SoundManager.SoundList.Switch);

		UpdateKnobPos();

		UpdateWiperSpeed();
	}

	public void UpdateKnobPos(int ForceSetMode = -1)
	{
		if (ForceSetMode >= 0)
		{
			CurMode = ForceSetMode;
		}

		if (WiperDial != null)
		{
			// Each mode step turns the dial 90 degrees about Z, so on sits at 90.
			WiperDial.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, (CurMode * 90f)));
		}
	}

	void UpdateWiperSpeed()
	{
		float TempDelay = 0f;
		float TempSpeed = 0f;

		// Both modes use a 1.5 delay; only the speed separates off (0) from on (3).
		switch (CurMode)
		{

		case 0: // Off
			TempDelay = 1.5f;
			TempSpeed = 0f;
			break;

		case 1: // On
			TempDelay = 1.5f;
			TempSpeed = 3f;
			break;
		}

		if (WindscreenWiperManager.Instance != null)
		{
			WindscreenWiperManager.Instance.SetWiperSpeed(TempDelay, TempSpeed);
		}
	}
}
