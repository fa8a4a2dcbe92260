using UnityEngine;

// Counts the level time down while running; at zero the level is out of time
public class TimerManager : MonoBehaviour
{
	public static TimerManager Instance;
	public float TimeRemaining { get; set; }
	private bool IsTimerRunning;

	void Awake()
	{
		Instance = this;
	}

	public void SetTimerRunning(bool State)
	{
		IsTimerRunning = State;
	}

	void Update()
	{
		if (!IsTimerRunning || LevelManager.Instance.ActiveLevelState != LevelManager.PlayerLevelStates.Ingame)
			return;

		TimeRemaining -= Time.deltaTime;
		if (TimeRemaining <= 0f)
		{
			TimeRemaining = 0f;
			IsTimerRunning = false;
			LevelManager.Instance.OutOfTime();
		}
	}
}
