// Stand-in for the UI library (not the library): callbacks kept in lists and run on events.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;
	readonly Callback mCallback;
	// As the library keeps them: the callback's script and method name; a callback on no script has neither.
	readonly MonoBehaviour mTarget;
	readonly string mMethodName;

	public EventDelegate(Callback call) { mCallback = call; mTarget = call?.Target as MonoBehaviour; mMethodName = mTarget is object ? call.Method.Name : null; }

	// Does nothing once the callback's object has been destroyed.
	public bool Execute()
	{
		if (mCallback == null || (mCallback.Target is Object o && !o)) return false;
		mCallback();
		return true;
	}

	// Equal as in the library: the same script and method name (so any two lambda delegates are equal).
	public override bool Equals(object obj)
	{
		EventDelegate d = obj as EventDelegate;
		return d != null && (ReferenceEquals(d, this) || (mTarget == d.mTarget && mMethodName == d.mMethodName));
	}

	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	// Runs a copy of the list, so callbacks may change it; one-shot delegates leave it after running.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null) continue;
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { EventDelegate d = new EventDelegate(callback); Add(list, d); return d; }

	// Skips only the very same callback, not every equal delegate.
	public static void Add(List<EventDelegate> list, EventDelegate del)
	{
		if (list != null && del != null && !list.Exists(d => d == del || (d != null && d.mCallback != null && d.mCallback.Equals(del.mCallback)))) list.Add(del);
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		Add(list, del);
	}
}
