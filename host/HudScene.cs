// Part of scene_menu, built in code.
using UnityEngine;

public static class HudScene
{
	public static void Build()
	{
	}

	// References into the other parts, set once every part is built
	public static void Link()
	{
	}
}
