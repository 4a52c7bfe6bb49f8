// Stand-in for NGUI's UIGrid (library not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its children out in a row, cellWidth apart, in child order (NGUI's horizontal grid with
/// no line limit and no sorting).
/// </summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
			list.Add(myTrans.GetChild(i));
		return list;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			t.localPosition = new Vector3(cellWidth * i, 0f, t.localPosition.z);
		}
	}
}
