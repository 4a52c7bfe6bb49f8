// Stand-in for NGUI's UISprite (library not available here).
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string _spriteName;
	[SerializeField] float _fillAmount = 1.0f;

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}

	/// <summary>
	/// The filled part of the sprite, 0 to 1.
	/// </summary>
	public float fillAmount
	{
		get { return _fillAmount; }
		set { _fillAmount = Mathf.Clamp01(value); }
	}
}
