/*
 * Keeps a short log of timed messages, one per label in LineLabels, and redraws the labels
 * whenever the lines change. New messages go to the end and push out the oldest; each expires
 * MessageLifetime seconds after it was last set.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageLogManager : MonoBehaviour
{
	public static MessageLogManager Instance;

	public enum MessageType { Normal, Success, Warning, Critical }

	// One label a line, oldest first
	public List<UILabel> LineLabels = new List<UILabel>();
	public float MessageLifetime = 5f;

	// Colour of each MessageType
	static readonly string[] TypeColors = { "FFFFFF", "55FF33", "FFC928", "FF3333" };

	class LogLine
	{
		public string Text;
		public MessageType Type;
		public float TimeLeft;
	}

	private List<LogLine> Lines = new List<LogLine>();

	void Awake()
	{
		Instance = this;
	}

	// NewLine false updates the newest line in place when it is of the same type (e.g. a countdown)
	public void AddMessage(string Text, MessageType Type, bool NewLine = true)
	{
		// With NewLine false, a "3" then "2" Warning becomes one line reading "2"; a different
		// type or an empty log still starts a new line.
		LogLine Line = (!NewLine && Lines.Count > 0 && Lines[Lines.Count - 1].Type == Type) ? Lines[Lines.Count - 1] : null;
		if (Line == null)
		{
			Line = new LogLine();
			Lines.Add(Line);
			// With four labels, a fifth message drops the oldest; with no labels, the new line is
			// dropped at once.
			if (Lines.Count > LineLabels.Count)
				Lines.RemoveAt(0);
		}
		Line.Text = Text;
		Line.Type = Type;
		// An updated line also gets its full lifetime back.
		Line.TimeLeft = MessageLifetime;
		UpdateLabels();
	}

	void Update()
	{
		if (Lines.Count == 0)
			return;

		foreach (LogLine Line in Lines)
			Line.TimeLeft -= Time.unscaledDeltaTime;
		if (Lines.RemoveAll(Line => Line.TimeLeft <= 0f) > 0)
			UpdateLabels();
	}

	void UpdateLabels()
	{
		for (int i = 0; i < LineLabels.Count; i++)
		{
			LineLabels[i].gameObject.SetActive(i < Lines.Count);
			if (i < Lines.Count)
				LineLabels[i].text = "[" + TypeColors[(int)Lines[i].Type] + "]" + Lines[i].Text + "[-]";
		}
	}
}
