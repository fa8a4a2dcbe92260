// The scenes, built in code as the engine's scene files did: scene_loading and scene_menu.
using UnityEngine;

public static class Scenes
{
	public static string HDMapAddress = "http://127.0.0.1:8765/hdmap";

	// Fills the layer table as the project settings did and registers both scenes
	public static void Register()
	{
		LayerMask.SetLayerName(8, "Ground");
		LayerMask.SetLayerName(9, "Buildings");
		LayerMask.SetLayerName(10, "Motorcycle");
		LayerMask.SetLayerName(11, "Plane");
		LayerMask.SetLayerName(12, "Minimap");
		Engine.RegisterScene("scene_loading", BuildLoading);
		Engine.RegisterScene("scene_menu", BuildMenu);
	}

	static void BuildLoading()
	{
		Build.Named.Clear();
		Camera LoadingCamera = Build.Add<Camera>("LoadingCamera");
		LoadingScript Loading = Build.Add<LoadingScript>("LoadingScript");
		Loading.SelfCamera = LoadingCamera;
		Loading.ProgressPercent = Build.Label("LoadingProgress", Build.Add<UIRoot>("LoadingRoot").transform);
		Build.Add<LoadingPlaneWobble>("LoadingPlane", Loading.ProgressPercent.transform.parent);
		Build.Add<GoogleAnalytics>("GoogleAnalytics").gameObject.AddComponent<DontDestroyOnLoad>();
		Build.Add<AdMob_Manager>("AdMob_Manager").gameObject.AddComponent<DontDestroyOnLoad>();
		Build.Add<IAS_Manager>("IAS_Manager").gameObject.AddComponent<DontDestroyOnLoad>();
	}

	static void BuildMenu()
	{
		Build.Named.Clear();
		// Each part builds its objects, then links the references that reach into other parts
		WorldScene.Build();
		PlanesScene.Build();
		MenuScene.Build();
		HudScene.Build();
		PlanesScene.Link();
		MenuScene.Link();
		HudScene.Link();
	}
}
