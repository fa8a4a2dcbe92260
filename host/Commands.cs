// Typed commands that play the player: wait, click/press/release/drag a named object, set a slider,
// set an input axis or the tilt, press a key, print the screen, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Commands
{
	TextWriter Output;

	public Commands(TextWriter InOutput)
	{
		Output = InOutput;
	}

	// Runs one command line; false ends the session
	public bool Run(string Line)
	{
		string[] Words = Line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (Words.Length == 0 || Words[0].StartsWith("#")) return true;
		string Arg = Words.Length > 1 ? Words[1] : "";
		switch (Words[0])
		{
			case "wait": Engine.Step(Mathf.Max(1, Mathf.RoundToInt(Number(Arg) * 60))); break;
			case "click": Click(Find(Arg)); break;
			case "press": Send(Arg, "OnPress", true); break;
			case "release": Send(Arg, "OnPress", false); break;
			case "drag": Send(Arg, "OnDrag", new Vector2(Number(Words[2]), Number(Words[3]))); break;
			case "slider": Find(Arg)?.GetComponent<UIProgressBar>().Set(Number(Words[2]), true); break;
			case "axis": Input.SetAxis(Arg, Number(Words[2])); break;
			case "tilt": Input.acceleration = new Vector3(Number(Arg), Number(Words[2]), Number(Words[3])); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg)); Engine.Step(); break;
			case "print": Print(); break;
			case "quit": return false;
			default: Output.WriteLine("Unknown command: " + Words[0]); break;
		}
		return !Application.QuitRequested;
	}

	static float Number(string Text)
	{
		return float.Parse(Text, CultureInfo.InvariantCulture);
	}

	// The named active object a touch can reach; "Name#2" is the second of that name
	GameObject Find(string Name)
	{
		string[] Parts = Name.Split('#');
		int Skip = Parts.Length > 1 ? int.Parse(Parts[1]) - 1 : 0;
		GameObject Found = GameObject.AllObjects.Where(o => o != null && o.name == Parts[0] && o.activeInHierarchy).Skip(Skip).FirstOrDefault();
		// As the UI camera, a touch reaches no object whose collider is off
		Collider Box = Found?.GetComponent<Collider>();
		BoxCollider2D Box2D = Found?.GetComponent<BoxCollider2D>();
		if ((Box != null && !Box.enabled) || (Box2D != null && !Box2D.enabled)) Found = null;
		if (Found == null) Output.WriteLine("Nothing to touch named " + Name);
		return Found;
	}

	void Send(string Name, string Message, object Arg)
	{
		GameObject Target = Find(Name);
		if (Target == null) return;
		if (Arg == null) Target.SendMessage(Message, SendMessageOptions.DontRequireReceiver);
		else Target.SendMessage(Message, Arg, SendMessageOptions.DontRequireReceiver);
	}

	// A tap as the UI library delivers it: press, release, click
	static void Click(GameObject Target)
	{
		if (Target == null) return;
		Target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	// Faded-out widgets and panels keep alpha 0
	static bool Visible(Transform Obj)
	{
		for (; Obj != null; Obj = Obj.parent)
		{
			UIRect Rect = Obj.GetComponent<UIRect>();
			if (Rect != null && Rect.alpha <= 0f) return false;
		}
		return true;
	}

	// The open screens and the text of every visible label
	void Print()
	{
		if (MenuScreenManager.Instance != null)
			Output.WriteLine("Screens: " + string.Join(", ", MenuScreenManager.Instance.Screens.Where(s => s != null && s.activeInHierarchy).Select(s => s.name)));
		foreach (UILabel Label in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			if (Label.enabled && Label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(Label.text) && Visible(Label.transform))
				Output.WriteLine(Label.name + ": " + Label.text);
		}
	}
}
