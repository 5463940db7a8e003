using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// Collects error reports (exceptions, uploaded logs) from any thread and writes them, on
	/// the main thread in Update, to persistentDataPath/Crash, one file per report. No report server
	/// is configured here, so the files are where reports end up.
	/// </summary>
	public static class CrashReporter
	{
		private class Entry
		{
			public string type;
			public string body;
			public string name;
		}

		private static List<Entry> s_pending = new List<Entry>();
		private static object s_lock = new object();
		private static bool s_asyncHooked = false;
		private static int s_count = 0;

		public static void Report(LogType type, string stackTrace)
		{
			Report(type.ToString(), stackTrace, null);
		}

		public static void Report(string type, string body, string name)
		{
			Entry entry = new Entry();
			entry.type = type;
			entry.body = body;
			entry.name = name;
			lock (s_lock)
			{
				s_pending.Add(entry);
			}
		}

		/// <summary>
		/// Also reports exceptions that end other threads or are left unobserved in tasks.
		/// Hooks once.
		/// </summary>
		public static void AsyncCrash()
		{
			if (s_asyncHooked)
			{
				return;
			}
			s_asyncHooked = true;
			AppDomain.CurrentDomain.UnhandledException += delegate(object sender, UnhandledExceptionEventArgs e)
			{
				Report(LogType.Exception, e.ExceptionObject.ToString());
			};
			System.Threading.Tasks.TaskScheduler.UnobservedTaskException += delegate(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
			{
				Report(LogType.Exception, e.Exception.ToString());
			};
		}

		public static void Update(float deltaTime)
		{
			Entry[] entries;
			lock (s_lock)
			{
				if (s_pending.Count == 0)
				{
					return;
				}
				entries = s_pending.ToArray();
				s_pending.Clear();
			}
			string folder = Application.persistentDataPath + "/Crash";
			try
			{
				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}
				for (int i = 0; i < entries.Length; i++)
				{
					Entry entry = entries[i];
					string fileName = string.Format("{0}_{1}_{2}.txt", DateTime.Now.ToString("yyyyMMdd_HHmmss"), ++s_count, entry.type);
					StringBuilder report = new StringBuilder();
					report.AppendLine("type: " + entry.type);
					if (!string.IsNullOrEmpty(entry.name))
					{
						report.AppendLine("name: " + entry.name);
					}
					report.AppendLine();
					report.Append(entry.body);
					File.WriteAllText(Path.Combine(folder, fileName), report.ToString(), Encoding.UTF8);
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning("CrashReporter: " + e.Message);
			}
		}
	}
}
