// Stand-in for Unity's UnityEngine.SystemInfo (engine not available here).
namespace UnityEngine
{
	/// <summary>Describes the machine the program runs on.</summary>
	public static class SystemInfo
	{
		/// <summary>A hex MD5 of the machine's name and user: the same on every run on this machine.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(System.Environment.MachineName + "/" + System.Environment.UserName));
				return System.Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		/// <summary>The product name the firmware reports, or "n/a" as Unity gives when unknown.</summary>
		public static string deviceModel
		{
			get
			{
				string path = "/sys/devices/virtual/dmi/id/product_name";
				if (System.IO.File.Exists(path)) {
					string model = System.IO.File.ReadAllText(path).Trim();
					if (model.Length > 0)
						return model;
				}
				return "n/a";
			}
		}

		public static string operatingSystem
		{
			get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; }
		}

		/// <summary>Memory in megabytes.</summary>
		public static int systemMemorySize
		{
			get { return (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}
	}
}
