// Stand-in for NGUI's UICenterOnChild (library not available here).
using UnityEngine;

/// <summary>
/// Centres a child of the scroll view: there is no scrolling to wait for here, so the centred
/// object is set and onFinished runs at once.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;

	GameObject _centeredObject;

	public GameObject centeredObject
	{
		get { return _centeredObject; }
	}

	public void CenterOn(Transform target)
	{
		_centeredObject = target != null ? target.gameObject : null;
		if (onFinished != null)
			onFinished();
	}
}
