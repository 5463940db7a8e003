using System.Collections.Generic;
using System.IO;

namespace Common
{
	/// <summary>
	/// A file list (".fls"): one relative file path a line, '/' between folders. A relative
	/// name is read from the asset root.
	/// </summary>
	public class FileListFile
	{
		private List<string> m_files = new List<string>();

		public List<string> files
		{
			get { return m_files; }
		}

		public bool ReadFromFile(string filename)
		{
			string path = Path.IsPathRooted(filename) ? filename : FileUtils.GetAssetRoot() + "/" + filename;
			if (!File.Exists(path))
			{
				return false;
			}
			m_files.Clear();
			foreach (string line in File.ReadAllLines(path))
			{
				string entry = line.Trim().Replace('\\', '/');
				if (entry.Length > 0)
				{
					m_files.Add(entry);
				}
			}
			return true;
		}
	}
}
