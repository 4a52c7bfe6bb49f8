using UnityEngine;

/// <summary>
/// The Intro scene: the camera, the title with its fade, and the intro itself (an animation of a
/// few seconds whose end calls OnIntroFinished on the IntroManager's object).
/// </summary>
public static class IntroScene
{
	public const float IntroLength = 3f;

	public static void Build()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();

		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIPanel>();

		GameObject intro = Ui.Child(root.transform, "Intro");
		IntroManager manager = intro.AddComponent<IntroManager>();
		Animator animation = intro.AddComponent<Animator>();
		animation.AddState("Intro", IntroLength);
		animation.AddEvent("Intro", IntroLength, "OnIntroFinished");

		// The title fades in while the sign-in keeps the intro waiting, and out once it is done.
		TweenAlpha title = Ui.Overlay(root.transform, "Title", 1f);
		title.from = 0f;
		title.to = 1f;
		title.GetComponent<UISprite>().alpha = 0f;
		title.onFinished.Add(new EventDelegate(manager.OnTitleFinished));
		manager.TitleTween = title;
	}
}
