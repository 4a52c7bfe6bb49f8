// Stand-in for Unity's UnityEngine.Behaviour (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// A component that can be switched off. A MonoBehaviour hears OnEnable/OnDisable when the switch
	/// changes on an active object.
	/// </summary>
	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
					Engine.EnabledChanged(mb);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return _enabled && gameObject.activeInHierarchy; }
		}
	}
}
