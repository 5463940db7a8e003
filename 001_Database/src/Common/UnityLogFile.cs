using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Common
{
	/// <summary>
	/// Writes log lines to files in one folder per run, persistentDataPath/Log/yyyyMMdd_HHmmss, one
	/// file per channel ("&lt;channel&gt;.log"). The uploader closes the streams before reading the
	/// files; the next write opens them again in append mode.
	/// </summary>
	public class UnityLogFile
	{
		public static UnityLogFile static_logger = null;

		private string m_folder;
		private Dictionary<string, StreamWriter> m_streams = new Dictionary<string, StreamWriter>();
		private object m_lock = new object();

		public UnityLogFile(string folder)
		{
			m_folder = folder;
		}

		public void Write(string channel, string line)
		{
			lock (m_lock)
			{
				try
				{
					StreamWriter writer;
					if (!m_streams.TryGetValue(channel, out writer))
					{
						if (!Directory.Exists(m_folder))
						{
							Directory.CreateDirectory(m_folder);
						}
						FileStream fs = new FileStream(Path.Combine(m_folder, channel + ".log"), FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
						writer = new StreamWriter(fs, new UTF8Encoding(false));
						writer.AutoFlush = true;
						m_streams.Add(channel, writer);
					}
					writer.WriteLine(line);
				}
				catch (Exception e)
				{
					// A log that cannot be written must not break the caller; the console still
					// has the line.
					UnityEngine.Debug.LogWarning("UnityLogFile: " + e.Message);
				}
			}
		}

		public void CloseStreams()
		{
			lock (m_lock)
			{
				foreach (var pair in m_streams)
				{
					pair.Value.Dispose();
				}
				m_streams.Clear();
			}
		}
	}
}
