// Test helper: a fresh game as the start builds it, with its own PlayerPrefs folder, played by the
// start's typed commands; what the player would see is read back from the output and the log.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
	public StringWriter Output = new StringWriter();
	public List<string> Log = new List<string>();
	public string SaveFolder = Path.Combine(Path.GetTempPath(), "flight-tests", Guid.NewGuid().ToString("N"));
	Commands Player;

	static Play()
	{
		Scenes.Register();
	}

	// Boots to the menu; the save folder may be seeded first by Prefs
	public Play(Action<Play> BeforeBoot = null)
	{
		Directory.CreateDirectory(SaveFolder);
		Engine.Reset();
		// The same random rings, weather and times of day on every run
		UnityEngine.Random.InitState(1);
		Application.persistentDataPath = SaveFolder;
		PlayerPrefs.Reload();
		Debug.Logged += OnLogged;
		Player = new Commands(Output);
		BeforeBoot?.Invoke(this);
		Boot();
	}

	void OnLogged(string Line)
	{
		Log.Add(Line);
	}

	public void Boot()
	{
		Engine.LoadScene("scene_loading");
		Run("wait 3");
	}

	// A restart: the same save folder, a fresh engine
	public void Restart()
	{
		Engine.Reset();
		PlayerPrefs.Reload();
		Boot();
	}

	// Runs commands, one a line, and returns what they printed
	public string Run(string Lines)
	{
		int Start = Output.GetStringBuilder().Length;
		foreach (string Line in Lines.Split('\n'))
			Player.Run(Line);
		return Output.ToString().Substring(Start);
	}

	public string Screen()
	{
		return Run("print");
	}

	public bool Logged(string Text)
	{
		return Log.Exists(l => l.Contains(Text));
	}

	public void Dispose()
	{
		Debug.Logged -= OnLogged;
		Engine.Reset();
		try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
	}
}
