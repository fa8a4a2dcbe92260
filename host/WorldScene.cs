// Part of scene_menu, built in code: the map, airports, rings, the level, sky and weather, the cameras.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the world side of scene_menu. Ground holds the layer index for Box and Airport, so Build
/// sets it before anything else.
/// </summary>
public static class WorldScene
{
	/// <summary>
	/// The index of the "Ground" layer, which Scenes.Register sets to 8. It is read at the start of
	/// Build, so Airport and Box can only use it after that.
	/// </summary>
	static int Ground;

	/// <summary>
	/// Every call makes a new Material, so each Box gets its own material unless it is replaced.
	/// </summary>
	static Material Mat(string Shader = "Standard")
	{
		return new Material(UnityEngine.Shader.Find(Shader));
	}

	static GameObject At(GameObject Obj, Vector3 Pos, float Yaw = 0f)
	{
		Obj.transform.localPosition = Pos;
		// Only yaw is set, and this overwrites any earlier pitch or roll.
		Obj.transform.localRotation = Quaternion.Euler(0f, Yaw, 0f);
		return Obj;
	}

	// An object with a renderer, and a box collider when a size is given
	static GameObject Box(string Name, Transform Parent, Vector3 Pos, Vector3 Size, string Tag = "Untagged", bool Trigger = false, int Layer = 0)
	{
		GameObject Obj = At(global::Build.Go(Name, Parent), Pos);
		Obj.tag = Tag;
		Obj.layer = Layer;
		Obj.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		// A zero size gives a renderer only, with no collider.
		if (Size == Vector3.zero) return Obj;
		BoxCollider Collider = Obj.AddComponent<BoxCollider>();
		Collider.size = Size;
		Collider.isTrigger = Trigger;
		return Obj;
	}

	static GameObject Collectable(string Name, Transform Parent, Vector3 Pos, float Size, CollectableHandler.CollectableType Type)
	{
		// A trigger tagged Collectable, Size x Size across and 10 deep, left on layer 0. Its
		// particles are a child object.
		GameObject Obj = Box(Name, Parent, Pos, new Vector3(Size, Size, 10f), "Collectable", true);
		CollectableHandler Handler = Obj.AddComponent<CollectableHandler>();
		Handler.Type = Type;
		Handler.SelfRenderer = Obj.GetComponent<Renderer>();
		Handler.Particles = Particles(Name + "Particles", Obj.transform).gameObject;
		return Obj;
	}

	static T Cam<T>(string Name, bool Active = true) where T : Component
	{
		GameObject Obj = global::Build.Go(Name, null, Active);
		Obj.AddComponent<Camera>();
		// Camera is added first. When T is Camera, GetComponent finds it, so no second Camera is
		// added. Other types are added beside it.
		return Obj.GetComponent<T>() ?? Obj.AddComponent<T>();
	}

	static ParticleSystem Particles(string Name, Transform Parent)
	{
		return global::Build.Add<ParticleSystem>(Name, Parent);
	}

	// An airport along +z: runway, spawn points each way, runway position and ten runway lights
	static LevelData.Airport Airport(string Name, Transform Map, Vector3 Pos, bool Active, Material Road)
	{
		GameObject Obj = At(global::Build.Go(Name, Map, Active), Pos);
		// The runway is 2000 long along z, spanning -1000 to 1000. Its centre at y -0.5 and height
		// 1 put its top at y 0.
		Box(Name + "Runway", Obj.transform, new Vector3(0f, -0.5f, 0f), new Vector3(50f, 1f, 2000f), "Ground", false, Ground).GetComponent<Renderer>().sharedMaterial = Road;
		RunwayData Data = Obj.AddComponent<RunwayData>();
		// One spawn point faces +z at z -900. The other sits at z +900, turned 180 degrees to fly
		// the other way.
		Data.SpawnPosFwd = At(global::Build.Go(Name + "SpawnFwd", Obj.transform), new Vector3(0f, 0f, -900f)).transform;
		Data.SpawnPosBkwd = At(global::Build.Go(Name + "SpawnBkwd", Obj.transform), new Vector3(0f, 0f, 900f), 180f).transform;
		Data.RunwayPos = global::Build.Go(Name + "RunwayPos", Obj.transform).transform;
		RunwayLightFlash Flash = Obj.AddComponent<RunwayLightFlash>();
		for (int i = 0; i < 10; i++)
			Flash.RunwayLights.Add(Box(Name + "Light" + i, Obj.transform, new Vector3(30f, 0.2f, -900f + i * 200f), Vector3.zero).AddComponent<LightHandler>());
		return new LevelData.Airport { Obj = Obj, RunwayLightColor = Color.yellow };
	}

	public static void Build()
	{
		Ground = LayerMask.NameToLayer("Ground");
		// This one material is shared by both runways and later by the skybox's RoadAtlas.
		Material Road = Mat();

		// Map: ground, a lake ahead of the runway, a mountain beyond it; spawn and destination airports
		GameObject Map = global::Build.Go("MainMap", null, false);
		Transform M = Map.transform;
		// The ground is 90000 square, and its centre at y -5 with height 10 puts its top at y 0.
		Box("Ground", M, new Vector3(0f, -5f, 0f), new Vector3(90000f, 10f, 90000f), "Ground", false, Ground);
		// The lake's top lies at y 0.1 (-4.9 + 5), and it spans z 6000 to 10000. It is a trigger,
		// so planes pass into it.
		GameObject Lake = Box("Lake", M, new Vector3(0f, -4.9f, 8000f), new Vector3(4000f, 10f, 4000f), "Water", true, Ground);
		Map.AddComponent<WaterReferences>().WaterColliders.Add(Lake.GetComponent<BoxCollider>());
		Lake.AddComponent<SetRenderQueue>().RenderQueue = 3000;
		// Runs OnValidate on the lake's components after the render queue value is set.
		Lake.SendMessage("OnValidate");
		// The mountain's base is at y 0 (750 - 750), and it spans z 16000 to 18000, past the lake.
		Box("Mountain", M, new Vector3(0f, 750f, 17000f), new Vector3(6000f, 1500f, 2000f), "Ground", false, Ground);
		LevelData.Airport Spawn = Airport("SpawnAirport", M, Vector3.zero, true, Road);
		LevelData.Airport Destination = Airport("DestinationAirport", M, new Vector3(-12000f, 0f, 12000f), false, Road);
		// Placed at z -900, the same spot as the spawn airport's forward spawn point.
		Box("StartPoint", M, new Vector3(0f, 0f, -900f), Vector3.zero).AddComponent<StartPoint>();

		// Tower with its cycling lights, a flashing antenna light, ground crew and a log trigger by the runway
		GameObject Tower = Box("ControlTower", M, new Vector3(90f, 30f, -600f), new Vector3(10f, 60f, 10f), "Untagged", false, LayerMask.NameToLayer("Buildings"));
		TowerLightFlash TowerLights = Tower.AddComponent<TowerLightFlash>();
		for (int i = 0; i < 4; i++)
			TowerLights.TowerLights.Add(At(global::Build.Go("TowerLight" + i, Tower.transform), new Vector3(0f, 31f, 0f), i * 90f).AddComponent<ProFlare>());
		Box("AntennaLight", Tower.transform, new Vector3(0f, 35f, 0f), Vector3.zero).AddComponent<LightHandler>();
		Tower.AddComponent<AmIVisible>().SelfRenderer = Tower.GetComponent<Renderer>();
		Tower.AddComponent<DebugDrawRaycastLines>();
		Box("GroundCrew", M, new Vector3(40f, 1f, -880f), Vector3.zero).AddComponent<CharacterRotateTowardPlayer>();
		// A trigger spanning the 50-wide runway at z -700, 200 ahead of the start point.
		Box("RunwayLogTrigger", M, new Vector3(0f, 1f, -700f), new Vector3(50f, 4f, 4f), "Untagged", true).AddComponent<LogCollision>();

		// Fires to put out, in turn, before the destination airport opens
		FireManager Fires = global::Build.Add<FireManager>("FireManager", M);
		for (int i = 0; i < 3; i++)
			Fires.FireList.Add(At(Particles("Fire" + i, M).gameObject, new Vector3(-4000f * i, 0f, 4000f + 3000f * i)));

		// The level: waypoints to fly through, timed
		LevelDataHandler LevelHandler = global::Build.Add<LevelDataHandler>("LevelData", M);
		LevelHandler.IsLevelTimed = true;
		for (int i = 0; i < 3; i++)
		{
			// The waypoints land at (0, 200, 4000), (2000, 300, 8000) and (0, 400, 12000). Each is
			// a 150 x 150 x 30 trigger.
			GameObject Waypoint = Box("Waypoint" + i, LevelHandler.transform, new Vector3(i == 1 ? 2000f : 0f, 200f + 100f * i, 4000f + 4000f * i), new Vector3(150f, 150f, 30f), "Waypoint", true);
			WaypointHandler Handler = Waypoint.AddComponent<WaypointHandler>();
			Handler.Renderers.Add(Waypoint.GetComponent<Renderer>());
			LevelHandler.Waypoints.Add(Handler);
		}

		// A bonus star by the first waypoint, and the ring template (a prefab: Instantiate makes live rings of it)
		Collectable("BonusStar", M, new Vector3(0f, 200f, 3600f), 30f, CollectableHandler.CollectableType.Star);
		// Built with no parent and marked as a prefab, so it stays a template.
		GameObject Ring = Collectable("CollectableRing", null, Vector3.zero, 60f, CollectableHandler.CollectableType.Ring);
		Ring.isPrefab = true;

		// Level manager: one level, 100 ring positions (the first at the runway's end, the rest spread above the map)
		LevelManager Level = global::Build.Add<LevelManager>("LevelManager");
		Level.Levels.Add(new LevelData { LevelName = "Free Flight", SpawnAirports = new List<LevelData.Airport> { Spawn }, DestinationAirport = new List<LevelData.Airport> { Destination } });
		Level.CurLevelDataHandler = LevelHandler;
		Level.CollectableEnabled = true;
		Level.CollectableRing = Ring;
		Level.RingCollisionLayers = LayerMask.GetMask("Ground");
		// This ring is 50 short of the runway's far end at z 1000, and 8 up.
		Level.CollectableRingPositions.Add(new Vector3(0f, 8f, 950f));
		for (int i = 1; i < 100; i++)
			Level.CollectableRingPositions.Add(new Vector3(Mathf.Cos(i * 2.4f) * 280f * i, 100f + (i * 37) % 1900, Mathf.Sin(i * 2.4f) * 280f * i));
		Level.PrimaryProFlaresBatch = global::Build.Add<ProFlareBatch>("PrimaryProFlares");
		Level.MinimapProFlaresBatch = global::Build.Add<ProFlareBatch>("MinimapProFlares");
		global::Build.Add<TimerManager>("TimerManager");

		// Sky and weather
		Light Sun = global::Build.Add<Light>("Sun");
		GameObject Sky = global::Build.Go("Skybox");
		Sky.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit/TextureFakeLightingSkybox");
		// The skybox gets a kinematic Rigidbody without gravity, so physics does not move it.
		Rigidbody SkyBody = Sky.AddComponent<Rigidbody>();
		SkyBody.isKinematic = true;
		SkyBody.useGravity = false;
		SkyboxManager Skybox = Sky.AddComponent<SkyboxManager>();
		Skybox.RotationSpeed = 0.5f;
		Skybox.RainWorld = Particles("RainWorld", Sky.transform);
		Skybox.Lightning = Particles("Lightning", Sky.transform);
		Skybox.RainSplashControllers.Add(Particles("RainSplash", M));
		Skybox.RoadAtlas = Road;
		Skybox.RealtimeLights.Add(new LightData { LightObj = Sun });

		// Cameras: main (chase), plane select, sky, overlay, minimap, cubemap, plane reflection
		Camera Main = Cam<Camera>("MainCamera");
		Main.tag = "MainCamera";
		// The far clip is 50000, which reaches across the map at this scale.
		Main.farClipPlane = 50000f;
		Rigidbody MainBody = Main.gameObject.AddComponent<Rigidbody>();
		MainBody.isKinematic = true;
		MainBody.useGravity = false;
		Main.gameObject.AddComponent<CameraFollow>();
		Main.gameObject.AddComponent<SetCullRanges>().SelfCamera = Main;
		DockToCameraPoint Dock = Main.gameObject.AddComponent<DockToCameraPoint>();
		GameObject DockPoints = global::Build.Go("CameraDockPoints");
		for (int i = 0; i < 2; i++)
			Dock.CameraDockPoints.Add(At(global::Build.Go("CameraDockPoint" + i, DockPoints.transform), new Vector3(0f, 2f + 3f * i, -6f * i), 20f * i).transform);
		global::Build.Add<AudioFollower>("AudioListener").PrimaryCamera = Main.transform;
		Camera PlaneSelect = Cam<Camera>("PlaneSelectCamera");
		SkyboxRotationCopy SkyCopy = Cam<SkyboxRotationCopy>("SkyboxCamera");
		SkyCopy.PlaneSelectCamera = PlaneSelect.transform;
		SkyCopy.PrimaryGameCamera = Main.transform;
		CameraCopyTransform Overlay = Cam<CameraCopyTransform>("OverlayCamera");
		Overlay.Target = Main.transform;
		Cam<MinimapCamera>("MinimapCamera");
		MakeCubemap Cubemap = Cam<MakeCubemap>("CubemapCamera");
		// Cam added the Camera first, so this finds that same Camera.
		Cubemap.SelfCamera = Cubemap.GetComponent<Camera>();
		Cubemap.InCubemap = new Cubemap { name = "ReflectionCubemap" };
		// Left inactive. PlanesScene.Link looks it up by this name.
		Cam<Camera>("PlaneReflectionCamera", false);
		ReflectionProbeCameraMirror Mirror = global::Build.Add<ReflectionProbeCameraMirror>("ReflectionProbeMirror");
		Mirror.Probe = global::Build.Add<ReflectionProbe>("ReflectionProbe", Mirror.transform);
		// The probe is a child of the mirror, which follows the main camera.
		Mirror.MainCamera = Main;
	}
}
