// The start: plays the engine's part. Registers the scenes, loads scene_loading and runs frames at
// 60 per second; typed commands (standard input, or a file named on the command line) play the player.
using System;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] Args)
	{
		Scenes.Register();
		Engine.LoadScene("scene_loading");
		TextReader Input = Args.Length > 0 ? new StreamReader(Args[0]) : Console.In;
		Commands Player = new Commands(Console.Out);
		// Frames run on their own while the player types; commands run between frames
		object Gate = new object();
		bool Running = true;
		Thread Frames = new Thread(() =>
		{
			while (Running)
			{
				lock (Gate) { if (!Application.QuitRequested) Engine.Step(); }
				Thread.Sleep(1000 / 60);
			}
		});
		Frames.IsBackground = true;
		Frames.Start();
		string Line;
		while (!Application.QuitRequested && (Line = Input.ReadLine()) != null)
		{
			lock (Gate) { if (!Player.Run(Line)) break; }
		}
		Running = false;
		Frames.Join();
		return 0;
	}
}
