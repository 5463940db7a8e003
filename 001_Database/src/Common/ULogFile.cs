/*
 * Sends every log call to two places: a per-run file logger and the Unity console. A private
 * constructor sets up the shared file logger once, so every instance and every later call writes
 * into the same run folder. Each public method reduces to one private Write, which stamps the text
 * with time and level, followed by one console call. The overloads differ only in how the text is
 * built, through Format, and in the target file: either the main channel or the caller's channel.
 */
using System;

namespace Common
{
	/// <summary>
	/// The client's log: every line goes to the console (UnityEngine.Debug) and to this run's
	/// log folder. Log/LogWarning/LogError write to the "Main" file; the *Ex forms take a
	/// channel name that becomes the file name (e.g. "RunningLog", "PatchsLog").
	/// </summary>
	public class ULogFile
	{
		private const string MainChannel = "Main";

		private static ULogFile s_sharedInstance = null;

		public static ULogFile sharedInstance
		{
			get
			{
				// Created lazily on first access, so the run folder exists only once something has
				// been logged.
				if (s_sharedInstance == null)
				{
					s_sharedInstance = new ULogFile();
				}
				return s_sharedInstance;
			}
		}

		private ULogFile()
		{
			// The check is on the static file logger, not on this singleton, so a logger set
			// elsewhere beforehand is kept and no second folder is opened.
			if (UnityLogFile.static_logger == null)
			{
				// The folder LogReportPanel and LogUploader list: FileUtils.WritablePath + "Log".
				string folder = UnityEngine.Application.persistentDataPath + "/Log/" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
				UnityLogFile.static_logger = new UnityLogFile(folder);
			}
		}

		public void Log(object message)
		{
			Write(MainChannel, "I", message);
			UnityEngine.Debug.Log(message);
		}

		public void Log(string format, params object[] args)
		{
			// The cast to object selects the object overload; without it this call would resolve
			// back to this same params overload.
			Log((object)Format(format, args));
		}

		public void LogWarning(object message)
		{
			Write(MainChannel, "W", message);
			UnityEngine.Debug.LogWarning(message);
		}

		public void LogError(object message)
		{
			Write(MainChannel, "E", message);
			UnityEngine.Debug.LogError(message);
		}

		public void LogError(string format, params object[] args)
		{
			LogError((object)Format(format, args));
		}

		public void LogError<T1, T2, T3>(string format, T1 arg1, T2 arg2, T3 arg3)
		{
			// Boxes the three typed values into an array so the params path and its Format rules
			// apply unchanged.
			LogError(format, new object[] { arg1, arg2, arg3 });
		}

		public void LogException(Exception exception)
		{
			Write(MainChannel, "E", exception);
			UnityEngine.Debug.LogException(exception);
		}

		public void LogEx(string channel, object message)
		{
			Write(channel, "I", message);
			UnityEngine.Debug.Log(Prefix(channel, message));
		}

		public void LogEx(string channel, string format, params object[] args)
		{
			LogEx(channel, (object)Format(format, args));
		}

		public void LogEx<T1, T2>(string channel, string format, T1 arg1, T2 arg2)
		{
			LogEx(channel, format, new object[] { arg1, arg2 });
		}

		public void LogEx<T1, T2, T3>(string channel, string format, T1 arg1, T2 arg2, T3 arg3)
		{
			LogEx(channel, format, new object[] { arg1, arg2, arg3 });
		}

		public void LogWarningEx(string channel, object message)
		{
			Write(channel, "W", message);
			UnityEngine.Debug.LogWarning(Prefix(channel, message));
		}

		public void LogErrorEx(string channel, object message)
		{
			Write(channel, "E", message);
			UnityEngine.Debug.LogError(Prefix(channel, message));
		}

		public void LogErrorEx(string channel, string format, params object[] args)
		{
			LogErrorEx(channel, (object)Format(format, args));
		}

		/// <summary>
		/// Despite the Ex name this form takes no channel and writes to the main channel, with no
		/// prefix on the console line.
		/// </summary>
		public void LogErrorEx<T1>(string format, T1 arg1)
		{
			LogError(format, new object[] { arg1 });
		}

		public void LogErrorEx<T1>(string channel, string format, T1 arg1)
		{
			LogErrorEx(channel, format, new object[] { arg1 });
		}

		/// <summary>
		/// Without arguments the text is taken as it is, so braces in a plain message are kept.
		/// </summary>
		private static string Format(string format, object[] args)
		{
			if (args == null || args.Length == 0)
			{
				return format;
			}
			return string.Format(format, args);
		}

		private static string Prefix(string channel, object message)
		{
			// Used only for console lines. File lines need no prefix because the channel already
			// names the file.
			return "[" + channel + "] " + message;
		}

		private static void Write(string channel, string level, object message)
		{
			UnityLogFile logger = UnityLogFile.static_logger;
			// When no file logger exists, the message reaches only the console, and nothing is
			// thrown.
			if (logger != null)
			{
				// A warning "low disk" at 9:30:05.123 becomes the line "09:30:05.123 [W] low
				// disk".
				logger.Write(channel, DateTime.Now.ToString("HH:mm:ss.fff") + " [" + level + "] " + message);
			}
		}
	}
}
