// Stand-in for Unity's UnityEngine.Collider (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A shape that rays hit and triggers feel. Every collider made is listed for Physics; the
	/// shape comes from the subclass (BoxCollider).
	/// </summary>
	public class Collider : Component
	{
		internal static List<Collider> _all = new List<Collider>();

		public bool enabled = true;
		public bool isTrigger;

		public Collider()
		{
			_all.Add(this);
		}

		/// <summary>The Rigidbody on this object or the nearest parent, or null.</summary>
		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		/// <summary>World-space box; false when the collider has no shape.</summary>
		internal virtual bool GetBounds(out Vector3 min, out Vector3 max)
		{
			min = Vector3.zero;
			max = Vector3.zero;
			return false;
		}
	}
}
