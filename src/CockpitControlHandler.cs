// Directions a cockpit control is moved in, passed as int (FlightManager.IsValidRoll/GetRollPercent)
public static class CockpitControlHandler
{
	public static class ControlMovedType
	{
		public const int Left = 1;
		public const int Right = 0;
	}
}
