// Small helpers that build the scenes' objects in code: objects kept by name, labels, sprites,
// buttons named after their MenuButtonHandler action, screens with their tweens.
using System.Collections.Generic;
using UnityEngine;

public static class Build
{
	public static Dictionary<string, GameObject> Named = new Dictionary<string, GameObject>();

	public static GameObject Go(string Name, Transform Parent = null, bool Active = true)
	{
		GameObject Obj = new GameObject(Name);
		if (Parent != null) Obj.transform.SetParent(Parent, false);
		Obj.SetActive(Active);
		Named[Name] = Obj;
		return Obj;
	}

	public static T Add<T>(string Name, Transform Parent = null, bool Active = true) where T : Component
	{
		return Go(Name, Parent, Active).AddComponent<T>();
	}

	public static GameObject Find(string Name)
	{
		return Named[Name];
	}

	public static T Get<T>(string Name) where T : Component
	{
		return Named[Name].GetComponent<T>();
	}

	public static UILabel Label(string Name, Transform Parent, string Text = "")
	{
		UILabel Label = Add<UILabel>(Name, Parent);
		Label.text = Text;
		return Label;
	}

	public static UISprite Sprite(string Name, Transform Parent, string SpriteName = "")
	{
		UISprite Sprite = Add<UISprite>(Name, Parent);
		Sprite.spriteName = SpriteName;
		return Sprite;
	}

	// A button: a sprite with a box to touch, a label and the action handler, named after the action
	public static MenuButtonHandler Button(MenuButtonHandler.ButtonAction Action, Transform Parent, string Text = null, string Name = null)
	{
		UISprite Background = Sprite(Name ?? Action.ToString(), Parent, "button");
		Background.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		Label(Background.name + "Label", Background.transform, Text ?? "");
		MenuButtonHandler Handler = Background.gameObject.AddComponent<MenuButtonHandler>();
		Handler.CurrentButtonAction = Action;
		Handler.RequireClickAction = true;
		return Handler;
	}

	// A position tween that slides a widget in from one side, as the screens' tweens do
	public static UIAnchorAdjustPositionTween SlideTween(GameObject Obj)
	{
		TweenPosition Tween = Obj.AddComponent<TweenPosition>();
		Tween.duration = 0.3f;
		Tween.from = new Vector3(0f, -800f, 0f);
		Tween.to = Vector3.zero;
		Tween.enabled = false;
		UIAnchorAdjustPositionTween Adjust = Obj.AddComponent<UIAnchorAdjustPositionTween>();
		Adjust.SelfPosTween = Tween;
		return Adjust;
	}
}
