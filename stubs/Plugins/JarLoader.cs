// Stand-in for the phone bridge plug-in (not the plug-in): memory figures (MB) of this process,
// screen density, haptics logged.
using System;
using System.Diagnostics;

public static class JarLoader
{
	const long MB = 1024 * 1024;

	public static long GetAvailableMemory() { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / MB; }
	public static long GetTotalMemory() { return Process.GetCurrentProcess().WorkingSet64 / MB; }
	public static long GetUsedMemory() { return GC.GetTotalMemory(false) / MB; }
	public static long GetFreeMemory() { return GetTotalMemory() - GetUsedMemory(); }

	public static float GetDensity() { return UnityEngine.Screen.dpi; }

	public static void DoHapticFeedback(int type) { UnityEngine.Debug.Log("Haptic feedback (" + type + ")"); }
}
