using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LevelTests
{
	ITestOutputHelper O;
	public LevelTests(ITestOutputHelper o) { O = o; }

	[Fact]
	public void Scratch()
	{
		using (var P = new Play())
		{
			P.Run("click IntroPlay\nwait 3\nclick SetButtonControls\nwait 0.5");
			var LM = LevelManager.Instance;
			O.WriteLine("rings " + LM.CollectableRings.Count + " state " + LM.ActiveLevelState);
			var FH = FlightManager.Instance.FlightHandlerList[0];
			O.WriteLine("plane at " + FH.SelfRigidbody.transform.position + " kin " + FH.SelfRigidbody.isKinematic);
			GameObject R = LM.CollectableRings[0];
			R.transform.position = FH.SelfRigidbody.transform.position;
			P.Run("wait 0.2");
			O.WriteLine("rings collected " + SaveDataManager.Instance.PlayerAnalytics.TotalRingsCollected + " active " + R.activeSelf);
			O.WriteLine(P.Screen());
			O.WriteLine(string.Join("\n", P.Log.TakeLast(30)));
			O.WriteLine("Errors: " + string.Join("\n", Engine.Errors));
		}
	}
}
