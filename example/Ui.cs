using UnityEngine;

/// <summary>
/// Builds the objects a scene file would hold: plain objects, labels, buttons, toggles and sliders,
/// each a child of the given parent. Art is a blank sprite.
/// </summary>
public static class Ui
{
	public static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(Transform parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	public static UILabel Label(Transform parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	/// <summary>
	/// A button with a blank sprite and its caption as a label child.
	/// </summary>
	public static UIButton Button(Transform parent, string name, EventDelegate.Callback onClick = null, string caption = null)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UISprite>();
		UIButton button = go.AddComponent<UIButton>();
		if (onClick != null)
			button.onClick.Add(new EventDelegate(onClick));
		if (caption != null)
			Label(go.transform, "Label", caption);
		return button;
	}

	public static UIToggle Toggle(Transform parent, string name, int group, EventDelegate.Callback onChange = null)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UISprite>();
		UIToggle toggle = go.AddComponent<UIToggle>();
		toggle.group = group;
		if (onChange != null)
			toggle.onChange.Add(new EventDelegate(onChange));
		return toggle;
	}

	public static UISlider Slider(Transform parent, string name, EventDelegate.Callback onChange = null)
	{
		UISlider slider = Add<UISlider>(parent, name);
		if (onChange != null)
			slider.onChange.Add(new EventDelegate(onChange));
		return slider;
	}

	/// <summary>
	/// A full-screen overlay: a blank sprite with an alpha tween that ends disabled.
	/// </summary>
	public static TweenAlpha Overlay(Transform parent, string name, float duration)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UISprite>();
		TweenAlpha tween = go.AddComponent<TweenAlpha>();
		tween.duration = duration;
		tween.enabled = false;
		return tween;
	}
}
