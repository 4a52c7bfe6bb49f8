// Stand-in for NGUI's UIPanel (library not available here).
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float _alpha = 1f;

	public override float alpha
	{
		get { return _alpha; }
		set { _alpha = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Nothing is laid out by anchors here, so there is nothing to update.
	/// </summary>
	public void UpdateAnchors()
	{
	}
}
