using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class FlightTests
{
	ITestOutputHelper O;
	public FlightTests(ITestOutputHelper o) { O = o; }

	[Fact]
	public void Explore()
	{
		using (var P = new Play())
		{
			var t = DateTime.Now;
			P.Run("click IntroPlay\nwait 2.5");
			O.WriteLine(P.Screen());
			P.Run("click SetButtonControls\nwait 0.5\nclick EngineToggle\nslider MiddleThrottle 1\nwait 4");
			var FH = FlightManager.Instance.FlightHandlerList[0];
			O.WriteLine("speed " + FH.PlaneSpeed + " grounded " + FlightManager.Instance.IsOnGround + " pos " + FH.SelfRigidbody.transform.position);
			P.Run("axis Vertical 1\nwait 4");
			O.WriteLine("speed " + FH.PlaneSpeed + " grounded " + FlightManager.Instance.IsOnGround + " alt " + FlightManager.Instance.Altitude+ " pos " + FH.SelfRigidbody.transform.position);
			O.WriteLine(P.Screen());
			O.WriteLine("errors: " + string.Join("\n", Engine.Errors));
			O.WriteLine("secs " + (DateTime.Now - t).TotalSeconds);
		}
	}
}
