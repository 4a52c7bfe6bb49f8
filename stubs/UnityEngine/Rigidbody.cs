// Stand-in for Unity's UnityEngine.Rigidbody (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// No forces or collisions are simulated: a body that is not kinematic moves by its velocity at
	/// each physics step, so a host can drive it by setting velocity.
	/// </summary>
	public class Rigidbody : Component
	{
		internal static List<Rigidbody> _all = new List<Rigidbody>();

		public Vector3 velocity = Vector3.zero;
		public bool isKinematic;
		public float mass = 1f;

		public Rigidbody()
		{
			_all.Add(this);
		}

		/// <summary>Only impulses change the velocity (by force / mass); kinematic bodies ignore it.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			if (mode == ForceMode.Impulse)
				velocity += force / mass;
		}
	}
}
