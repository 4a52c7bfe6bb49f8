// Stand-in for NGUI's UILabel (library not available here).
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string _text = "";

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}
}
