// Stand-in for NGUI's NGUITools (library not available here).
using UnityEngine;

public static class NGUITools
{
	static float _soundVolume = 1f;

	/// <summary>
	/// The volume of the interface sounds, 0 to 1.
	/// </summary>
	public static float soundVolume
	{
		get { return _soundVolume; }
		set { _soundVolume = value; }
	}

	/// <summary>
	/// Plays a sound once through an AudioSource beside the listener (the main camera), at the
	/// given volume times soundVolume. Returns that source, or null when nothing is played.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		volume *= soundVolume;
		if (clip == null || volume <= 0.01f)
			return null;

		Camera cam = Camera.main;
		if (cam == null)
			return null;

		AudioSource source = AddMissingComponent<AudioSource>(cam.gameObject);
		source.PlayOneShot(clip, volume);
		return source;
	}

	/// <summary>
	/// Instantiates the prefab under the parent, at the parent's origin, on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		return comp;
	}

	/// <summary>
	/// The component of that type on the object or on its nearest parent that has one.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
			return null;

		Transform t = go.transform;
		while (t != null)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
				return comp;
			t = t.parent;
		}
		return null;
	}
}
