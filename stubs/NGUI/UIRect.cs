// Stand-in for NGUI's UIRect (library not available here).
using UnityEngine;

/// <summary>
/// What widgets and panels share: an alpha (TweenAlpha fades either) and the transform.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	public Transform cachedTransform
	{
		get { return transform; }
	}

	public abstract float alpha { get; set; }
}
