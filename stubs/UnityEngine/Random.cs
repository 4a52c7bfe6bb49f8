// Stand-in for Unity's UnityEngine.Random (engine not available here).
namespace UnityEngine
{
	public static class Random
	{
		static int _seed = System.Environment.TickCount;
		static System.Random _rng = new System.Random(_seed);

		/// <summary>0 to 1, both inclusive.</summary>
		public static float value
		{
			get { return (float)(_rng.Next(0, 16777217) / 16777216.0); }
		}

		/// <summary>min inclusive, max exclusive; min when max is not above it.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return _rng.Next(min, max);
		}

		/// <summary>min and max both inclusive.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
