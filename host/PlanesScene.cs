// Part of scene_menu, built in code: the plane and flight managers and the two planes with their parts.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the plane side of scene_menu. The static fields carry the managers from Build into Plane
/// and its helpers and on into Link, so Build must run before Link, and Scenes.BuildMenu calls them
/// in that order.
/// </summary>
public static class PlanesScene
{
	static PlaneManager Planes;
	static FlightManager Flight;
	/// <summary>
	/// Assigned in Build before either Plane call, because Plane adds each plane's wiper to this
	/// manager's list.
	/// </summary>
	static WindscreenWiperManager Wipers;
	/// <summary>
	/// The FlightHandler of the plane being built right now. Wheel adds its colliders here, so a
	/// wheel must be made after its own Plane call and before the next one.
	/// </summary>
	static FlightHandler FH;

	/// <summary>
	/// Each Plane call adds its FlightHandler to Flight.FlightHandlerList, and each plane's data is
	/// added to Planes.Planes after it. Both lists therefore share the same index: 0 is the cargo
	/// plane, 1 the sea plane, which FlapController relies on when it indexes FlightHandlerList
	/// with PlaneManager.Instance.CurrentPlane.
	/// </summary>
	public static void Build()
	{
		// Managers
		GameObject Managers = global::Build.Go("PlaneManager");
		Planes = Managers.AddComponent<PlaneManager>();
		Managers.AddComponent<InputManager>();
		Managers.AddComponent<AccelerometerManager>();
		Wipers = Managers.AddComponent<WindscreenWiperManager>();
		// Flight must exist before the first Plane call, which appends to its FlightHandlerList.
		Flight = global::Build.Add<FlightManager>("FlightManager");
		Flight.GroundLayerMask = LayerMask.GetMask("Ground", "Water");
		Flight.ActiveWaypointMaterial = Mat("WaypointActive");
		Flight.InactiveWaypointMaterial = Mat("WaypointInactive");
		Flight.CollectedWaypointMaterial = Mat("WaypointCollected");
		Flight.PlaneSettings = new GlobalPlaneConfig { GroundHitForceForGroundCrash = 0.03f };
		// Prefab marks these blank objects as prefabs, and only their GameObjects are handed over
		// as effect templates.
		Flight.SplashEffect = Prefab<ParticleSystem>("SplashEffect").gameObject;
		Flight.FireEffect = Prefab<ParticleSystem>("FireEffect").gameObject;
		Flight.FakeWheelPhysicsMaterial = new PhysicMaterial { name = "FakeWheel" };
		JeepDropManager Jeeps = Flight.gameObject.AddComponent<JeepDropManager>();
		// The jeep template gets its mass and a 1.6 x 1.2 x 2.8 box collider before the drop
		// manager receives it.
		Rigidbody Jeep = Prefab<Rigidbody>("CargoJeep");
		Jeep.mass = 50f;
		Jeep.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.6f, 1.2f, 2.8f);
		Jeeps.JeepPrefab = Jeep.gameObject;

		// 0: single-engine cargo plane with landing gear; special: cargo drop
		PlaneConfig Cargo = new PlaneConfig { UpliftFactor = 0.5f, AccelerationSpeed = 0.25f, MaxSpeed = 150f, ForwardForce = 15000f, ButtonPitchSpeed = 0.5f, AccelerometerPitchSpeed = 0.4f };
		// Plane returns a PartStorage whose every PartData field is already filled, so Set can
		// fill any of them by name.
		PartStorage P = Plane("CargoPlane", 1000f, new Vector3(12f, 4f, 16f));
		Transform Root = P.BodyMiddle.Part;
		foreach (string Side in new[] { "Left", "Right", "Front" })
		{
			// The body sits at y 1.7, so a gear at local y -1.7 has its centre at the plane
			// object's origin (1.7 - 1.7 = 0). The side gears sit 1.2 left and right, and the
			// front gear is centred, 2.8 forward.
			Vector3 At = Side == "Front" ? new Vector3(0f, -1.7f, 2.8f) : new Vector3(Side == "Left" ? -1.2f : 1.2f, -1.7f, 0f);
			Transform Gear = Wheel("CargoPlaneLandingGear" + Side, Root, At, new Vector3(0.4f, 0.6f, 0.6f));
			Gear.gameObject.AddComponent<LandingGearHandler>().FoldedOffset = new Vector3(0f, 1f, 0f);
			// Builds the field names LandingGearLeft, LandingGearRight and LandingGearFront. Each
			// must name a public PartData field of PartStorage.
			Set(P, "LandingGear" + Side, Gear);
		}
		// ID 0 makes AddEngine fill the field named Propeller.
		AddEngine(P, "CargoPlaneEngine", Root, new Vector3(0f, 0f, 4.2f), 0);
		PlayRandomSoundLoop Loop = global::Build.Add<PlayRandomSoundLoop>("CargoPlaneCabinSound", Root);
		Loop.SelfAudioSource = Loop.gameObject.AddComponent<AudioSource>();
		Loop.AudioLoops.Add(new AudioClip("CabinLoop1", 8f));
		Loop.AudioLoops.Add(new AudioClip("CabinLoop2", 6f));
		// PlaneSelectModel is the FlightHandler object that Plane made, because Root's parent is
		// that object.
		Planes.Planes.Add(new PlaneInternalData { PlaneName = "Cargo Plane", PlaneShortName = "Cargo", IconSpriteName = "plane_cargo", Speed = 150f, Handling = 7f,
			Weight = 2.5f, Fuel = 400f, ZoomDistance = 16f, Seats = 4, TotalEngines = 1, HasLandingGear = true, UnlockViaRewardLockMessage = "", ShortRewardLockMessage = "",
			PlaneSettings = Cargo, PlaneSelectModel = Root.parent.gameObject, CockpitRef = PlaneManager.CockpitReferences.Cessna });

		// 1: twin-engine sea plane on floats; collects water for its sprayer
		PlaneConfig Sea = new PlaneConfig { UpliftFactor = 0.5f, AccelerationSpeed = 0.2f, MaxSpeed = 130f, ForwardForce = 13000f, ButtonPitchSpeed = 0.4f, AccelerometerPitchSpeed = 0.3f };
		// P and Root are reused for the second plane, and the cargo plane's parts are left in its
		// own PartStorage.
		P = Plane("SeaPlane", 1400f, new Vector3(14f, 5f, 18f));
		Root = P.BodyMiddle.Part;
		foreach (string Side in new[] { "Left", "Right" })
			P.OtherMisc.Add(new PartData { Part = Wheel("SeaPlaneFloat" + Side, Root, new Vector3(Side == "Left" ? -1.3f : 1.3f, -1.7f, 0.5f), new Vector3(0.6f, 0.6f, 5f)) });
		// Positions are in wing space: the left wing sits at x -4, so this engine ends up at x
		// -2.5 on the body. IDs 0 and 1 fill the fields Propeller and Propeller2.
		AddEngine(P, "SeaPlaneEngineLeft", P.WingLeft.Part, new Vector3(1.5f, 0.3f, 1.2f), 0);
		AddEngine(P, "SeaPlaneEngineRight", P.WingRight.Part, new Vector3(-1.5f, 0.3f, 1.2f), 1);
		// The sprayer goes on the plane object itself, and its particles go under the body, 1.2
		// down and 1 back.
		WaterSprayerManager Sprayer = Root.parent.gameObject.AddComponent<WaterSprayerManager>();
		Sprayer.SprayParticles = global::Build.Add<ParticleSystem>("SeaPlaneWaterSpray", Root);
		Sprayer.SprayParticles.transform.localPosition = new Vector3(0f, -1.2f, -1f);
		Planes.Planes.Add(new PlaneInternalData { PlaneName = "Sea Plane", PlaneShortName = "Seaplane", IconSpriteName = "plane_sea", Speed = 130f, Handling = 5f,
			Weight = 4f, Fuel = 600f, ZoomDistance = 18f, Seats = 9, TotalEngines = 2, IsSeaPlane = true, UnlockViaRewardLockMessage = "", ShortRewardLockMessage = "",
			PlaneSettings = Sea, PlaneSelectModel = Root.parent.gameObject, CockpitRef = PlaneManager.CockpitReferences.SeaPlane });
	}

	// A plane: the FlightHandler object (shown at plane selection) holds the root part with the Rigidbody, whose
	// children are the other parts. The wheels' (floats') centre is at the plane object's origin.
	static PartStorage Plane(string N, float Mass, Vector3 CameraAdjust)
	{
		// The FlightHandler object that is shown at plane selection. The root body and every other
		// part hang under it.
		GameObject Obj = global::Build.Go(N, null, false);
		// This assignment is what Wheel and the rest of this method use as FH.
		FH = Obj.AddComponent<FlightHandler>();
		PlanePartHandler Parts = Obj.AddComponent<PlanePartHandler>();
		PartStorage P = Parts.PlaneParts = new PartStorage();
		// Reflection puts a fresh PartData into each public field whose type is exactly PartData,
		// so Set and direct uses such as P.BodyMiddle.Part never find null. Fields of other types,
		// such as the EngineTurbine and OtherMisc collections, are skipped.
		foreach (FieldInfo F in typeof(PartStorage).GetFields())
			if (F.FieldType == typeof(PartData)) F.SetValue(P, new PartData());
		// The body sits at y 1.7, which puts the wheels at -1.7 on the plane object's origin.
		Transform Root = Box(N + "Body", Obj.transform, new Vector3(0f, 1.7f, 0f), new Vector3(2f, 2f, 4f));
		Rigidbody Body = Root.gameObject.AddComponent<Rigidbody>();
		Body.mass = Mass;
		// Built kinematic and without gravity, so physics does not move the plane by itself.
		Body.isKinematic = true;
		Body.useGravity = false;
		// The root part and BodyMiddle are the same transform.
		Parts.RootPart = P.BodyMiddle.Part = Root;
		P.BodyFront.Part = Box(N + "BodyFront", Root, new Vector3(0f, 0f, 3f), new Vector3(1.8f, 1.8f, 2f));
		P.BodyRear.Part = Box(N + "BodyRear", Root, new Vector3(0f, 0.2f, -3.5f), new Vector3(1.4f, 1.4f, 3f));
		// A zero size gives only a positioned marker with no collider.
		P.WindowsFront.Part = Box(N + "Windscreen", Root, new Vector3(0f, 0.8f, 3.6f), Vector3.zero);
		P.WindowsRear.Part = Box(N + "WindowsRear", Root, new Vector3(0f, 0.6f, -1f), Vector3.zero);
		P.FlightStickLeft.Part = Box(N + "FlightStick", Root, new Vector3(-0.4f, 0.1f, 2.6f), Vector3.zero);
		// Every plane's wiper joins the one manager's list under its own windscreen.
		Wipers.Wipers.Add(Box(N + "Wiper", P.WindowsFront.Part, Vector3.zero, Vector3.zero));
		FH.CenterOfMassTransform = Box(N + "CenterOfMass", Root, new Vector3(0f, 0f, 0.3f), Vector3.zero);
		FH.TrailMaterial = Mat(N + "Trail");
		foreach (string Side in new[] { "Left", "Right" })
		{
			// X mirrors every sideways offset. Left gives -1, so the left wing sits at x -4.
			float X = Side == "Left" ? -1f : 1f;
			Transform Wing = Box(N + "Wing" + Side, Root, new Vector3(4f * X, 0.8f, 0f), new Vector3(6f, 0.3f, 1.8f));
			Set(P, "Wing" + Side, Wing);
			foreach (string Row in new[] { "Inner", "Middle", "Outer" })
				Flap(P, "Wing" + Row + "Flap" + Side, N, Wing, new Vector3((Row == "Inner" ? -2f : Row == "Middle" ? 0f : 2f) * X, 0f, -1.1f), PlanePartHandler.Axis.X);
			Transform Tail = Box(N + "TailWing" + Side, Root, new Vector3(1.5f * X, 0.5f, -5f), new Vector3(2.5f, 0.2f, 1f));
			Set(P, "TailWing" + Side, Tail);
			Flap(P, "TailWingFlap" + Side, N, Tail, new Vector3(0f, 0f, -0.7f), PlanePartHandler.Axis.X);
			TrailRenderer Trail = global::Build.Add<TrailRenderer>(N + "Trail" + Side, Wing);
			// The wing box is 6 long, so local x 3 times X is its outer tip.
			Trail.transform.localPosition = new Vector3(3f * X, 0f, 0f);
			Trail.sharedMaterial = FH.TrailMaterial;
			if (Side == "Left") FH.LeftTrail = Trail; else FH.RightTrail = Trail;
		}
		// The vertical fin. Its flap hinges on Axis.Y, which FlapController turns about
		// Vector3.up.
		P.TailWingRear.Part = Box(N + "TailWingRear", Root, new Vector3(0f, 1.3f, -5f), new Vector3(0.2f, 1.8f, 1.2f));
		Flap(P, "TailWingFlapRear", N, P.TailWingRear.Part, new Vector3(0f, 0f, -0.8f), PlanePartHandler.Axis.Y);
		FH.SelfRigidbody = Body;
		FH.SelfPlanePartHandler = Parts;
		FH.CameraXAdjust = CameraAdjust.x;
		FH.CameraYAdjust = CameraAdjust.y;
		FH.CameraZAdjust = CameraAdjust.z;
		FH.WindSource = Sound(N + "WindSound", Root);
		FH.EngineSource = Sound(N + "EngineSound", Root);
		FH.EngineMalfunctionFire = global::Build.Add<ParticleSystem>(N + "EngineFire", P.BodyFront.Part);
		FH.Special_SmokeTrail = global::Build.Add<ParticleSystem>(N + "SmokeTrail", P.BodyRear.Part);
		// Extra camera angles: front, wing, sky
		FH.ExtraCameraAngles.Add(Box(N + "CameraFront", Root, new Vector3(0f, 0.9f, 2.5f), Vector3.zero));
		FH.ExtraCameraAngles.Add(Box(N + "CameraWing", Root, new Vector3(-2f, 1.5f, -1.5f), Vector3.zero));
		FH.ExtraCameraAngles.Add(Box(N + "CameraSky", Root, new Vector3(0f, 30f, -12f), Vector3.zero));
		FH.ExtraCameraAngles[1].localRotation = Quaternion.Euler(15f, -60f, 0f);
		FH.ExtraCameraAngles[2].localRotation = Quaternion.Euler(65f, 0f, 0f);
		// The position in this list matches the order of the Plane calls in Build.
		Flight.FlightHandlerList.Add(FH);
		return P;
	}

	// A part: a child on the Plane layer, with a box collider unless its size is zero
	static Transform Box(string Name, Transform Parent, Vector3 Pos, Vector3 Size)
	{
		GameObject Obj = global::Build.Go(Name, Parent);
		// Layer 11 is the one Scenes.Register names "Plane".
		Obj.layer = 11;
		Obj.transform.localPosition = Pos;
		// A zero size means a marker only, with no BoxCollider.
		if (Size != Vector3.zero) Obj.AddComponent<BoxCollider>().size = Size;
		return Obj.transform;
	}

	// A flap (control surface) turning on its hinge
	static void Flap(PartStorage P, string Field, string N, Transform Parent, Vector3 Pos, PlanePartHandler.Axis Hinge)
	{
		// Field both names the object, after the plane prefix, and picks the PartStorage field.
		// The returned PartData then takes the hinge axis.
		Transform Obj = Box(N + Field, Parent, Pos, Vector3.zero);
		Obj.gameObject.AddComponent<FlapController>();
		Set(P, Field, Obj).RotationAxis = Hinge;
	}

	// A wheel or float: the plane stands on it and knows by it that it is on the ground
	static Transform Wheel(string Name, Transform Parent, Vector3 Pos, Vector3 Size)
	{
		// The zero size keeps Box from adding a BoxCollider. The wheel's shape comes from the
		// MeshCollider bounds instead.
		Transform Obj = Box(Name, Parent, Pos, Vector3.zero);
		MeshCollider Shape = Obj.gameObject.AddComponent<MeshCollider>();
		Shape.LocalBounds = new Bounds(Vector3.zero, Size);
		// This goes to the static FH, the plane from the most recent Plane call.
		FH.WheelMeshColliders.Add(Shape);
		return Obj;
	}

	// An engine with its propeller in front and exhaust behind
	static void AddEngine(PartStorage P, string Name, Transform Parent, Vector3 Pos, int ID)
	{
		Transform Obj = Box(Name, Parent, Pos, new Vector3(0.8f, 0.8f, 1.2f));
		global::Build.Add<ParticleSystem>(Name + "Exhaust", Obj).transform.localPosition = new Vector3(0.5f, -0.3f, -0.4f);
		P.EngineTurbine.Add(new PartData { Part = Obj });
		// The propeller hangs under the engine's parent, not under the engine. At Pos + 0.7 on z
		// it sits just ahead of the engine box, which reaches 0.6 forward.
		PropellerController Prop = global::Build.Add<PropellerController>(Name + "Propeller", Obj.parent);
		Prop.gameObject.layer = 11;
		Prop.transform.localPosition = Pos + new Vector3(0f, 0f, 0.7f);
		Prop.MaxSpeed = 1500f;
		Prop.PropellerID = ID;
		// ID 0 fills Propeller, and ID 1 fills Propeller2.
		Set(P, ID == 0 ? "Propeller" : "Propeller" + (ID + 1), Prop.transform);
	}

	/// <summary>
	/// Looks up the field by name and returns that same PartData instance, so callers can set more
	/// on it.
	/// </summary>
	static PartData Set(PartStorage P, string Field, Transform Part)
	{
		PartData Data = (PartData)typeof(PartStorage).GetField(Field).GetValue(P);
		Data.Part = Part;
		return Data;
	}

	static AudioSource Sound(string Name, Transform Parent)
	{
		AudioSource Source = global::Build.Add<AudioSource>(Name, Parent);
		// A clip named after its source and of zero length, set to loop.
		Source.clip = new AudioClip(Name, 0f);
		Source.loop = true;
		return Source;
	}

	static Material Mat(string Name)
	{
		return new Material(Shader.Find("Standard")) { name = Name };
	}

	// A blank prefab asset: instantiated by the code, never live itself
	static T Prefab<T>(string Name) where T : Component
	{
		T Comp = global::Build.Add<T>(Name);
		// Marked as a prefab so it serves only as a template.
		Comp.gameObject.isPrefab = true;
		return Comp;
	}

	// References into the other parts, set once every part is built
	public static void Link()
	{
		// These objects are built by the other scene parts, which is why Link runs only after
		// every Build. Both the centring and the table components come from this one container.
		GameObject Icons = global::Build.Find("PlaneSelectIconContainer");
		Planes.PlaneSelectIconContainer = Icons;
		Planes.PlaneSelectIconTemplate = global::Build.Find("PlaneSelectIconTemplate");
		Planes.PlaneSelectRightInfo = global::Build.Get<RightPlaneInfoHandler>("PlaneSelectRightInfo");
		Planes.AutoScroller = global::Build.Get<AutoScrollUntilTouched>("PlaneSelectScrollBar");
		Planes.PlaneSelectCenterOnChild = Icons.GetComponent<UICenterOnChild>();
		Planes.PlaneSelectUITable = Icons.GetComponent<UITable>();
		// WorldScene builds this camera with its active flag false and under this name.
		Planes.PlaneReflectionCamera = global::Build.Get<Camera>("PlaneReflectionCamera");
		Flight.SpecialButtonHandler = global::Build.Get<MenuButtonHandler>("ToggleSpecial");
	}
}
