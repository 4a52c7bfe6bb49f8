// Stand-in for Unity's UnityEngine.SceneManagement.Scene (engine not available here).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string _name;

		public string name
		{
			get { return _name; }
		}
	}
}
