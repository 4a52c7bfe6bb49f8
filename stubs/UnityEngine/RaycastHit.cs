// Stand-in for Unity's UnityEngine.RaycastHit (engine not available here).
namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 _point;
		float _distance;
		Collider _collider;

		internal RaycastHit(Vector3 point, float distance, Collider collider)
		{
			_point = point;
			_distance = distance;
			_collider = collider;
		}

		public Vector3 point
		{
			get { return _point; }
		}

		public float distance
		{
			get { return _distance; }
		}

		public Collider collider
		{
			get { return _collider; }
		}

		public Transform transform
		{
			// This is always the collider's own transform; Unity gives the attached rigidbody's
			// transform when there is one.
			get { return _collider != null ? _collider.transform : null; }
		}
	}
}
