using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Common
{
	public static class MD5Utils
	{
		/// <summary>
		/// MD5 of the content of the file at path (16 bytes), or an empty list when the file
		/// cannot be read.
		/// </summary>
		public static List<byte> GetMD5Bytes(string path)
		{
			try
			{
				using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (MD5 md5 = MD5.Create())
				{
					return new List<byte>(md5.ComputeHash(fs));
				}
			}
			catch (IOException e)
			{
				ULogFile.sharedInstance.LogWarning("MD5Utils: " + e.Message);
				return new List<byte>();
			}
		}
	}
}
