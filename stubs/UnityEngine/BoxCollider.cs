// Stand-in for Unity's UnityEngine.BoxCollider (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// An axis-aligned box: world centre = transform.position + center scaled by the object's scale
	/// (its own and its parents'); the rotation is ignored.
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool GetBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 scale = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent)
				scale = Vector3.Scale(scale, t.localScale);
			Vector3 c = transform.position + Vector3.Scale(center, scale);
			Vector3 s = Vector3.Scale(size, scale);
			Vector3 half = new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)) * 0.5f;
			min = c - half;
			max = c + half;
			return true;
		}
	}
}
