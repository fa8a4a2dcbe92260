/*
 * Moves this object's local position and rotation to one of a list of dock transforms, giving
 * switchable camera viewpoints. Awake sets the static Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DockToCameraPoint : MonoBehaviour 
{
	public static DockToCameraPoint Instance;

	/// <summary>
	/// One-based: dock 0 is stored as camera 1.
	/// </summary>
	private int _CurActiveCam = 1;
	public int CurActiveCam
	{
		private set{_CurActiveCam = value;}
		get{return _CurActiveCam;}
	}

	public List<Transform> CameraDockPoints = new List<Transform>();

	void Awake()
	{
		Instance = this;
	}

	public void SwitchToDockPoint(int DockID)
	{
		// An ID at or past the list size logs an error and leaves the pose unchanged.
		if(CameraDockPoints.Count <= DockID)
		{
			Debug.LogError("Dock ID not found! Could not dock camera to dock point!", gameObject);
			return;
		}

		CurActiveCam = DockID + 1;
		transform.localPosition = CameraDockPoints[DockID].localPosition;
		transform.localRotation = CameraDockPoints[DockID].localRotation;
	}
}
