// Stand-in for NGUI's UIWidget (library not available here).
using UnityEngine;

/// <summary>
/// A widget holds its colour; its alpha is the colour's alpha. Nothing is drawn.
/// </summary>
public class UIWidget : UIRect
{
	[SerializeField] protected Color _color = Color.white;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public override float alpha
	{
		get { return _color.a; }
		set { _color.a = value; }
	}
}
