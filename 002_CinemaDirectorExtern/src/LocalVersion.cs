/*
 * Holds local version settings: server list and version info URLs, resource and app versions,
 * platform id, package level, a fixed game id and three flags. It reads and writes them as an XML
 * file of child elements under a local_info root. Most getters load lazily, calling LoadFile with
 * the default path on every access while their backing field is empty or zero. LoadFileContain
 * reads the same XML packed in the APK instead, and SaveFile writes every field back in one pass.
 */
using System;
using UnityEngine;
using System.IO;
using System.Xml;
using System.Security;
using Common;

public class LocalVersion : Singleton<LocalVersion>
{
	/// <summary>
	/// Each member's ToString is the XML tag, so renaming a member changes the file format and
	/// stops existing files from matching.
	/// </summary>
	public enum LocalVersionNodeNames
	{
		local_info,								//节点
		serverListURL,					//服务器列表URL
		VersionInfoURL,
		local_base_res_version,			//本地包内打进原始资源包的版本
		local_patch_res_version,		//本地补丁版本
		local_app_version,				//本地的app版本
		platform_fid,					//平台fid
		fgi,							//fixed game id
		developer,
		hasCopy,
		enableDownload,
	}
	/// <summary>
	/// Text form of m_pkgLevel, kept in step by the pkgLevel setter.
	/// </summary>
	private string m_strPkgLevel = "1.0";

	private string m_appVersion;

	private string m_resVersion;

	private string m_remoteVersionURL;

	private string m_serverListURL;

	private string m_platformName;

	private int m_pkgLevel = 0;

	private int m_nFGI = 0;

	private bool m_developer = false;

	private bool m_hasCopy = false;

	private bool m_enableDownload = true;

	public string appVersion { 
		set { m_appVersion = value; } 

		get {
			// This holds for every lazy getter: if the file lacks the tag, the field stays empty
			// and each later read reloads the whole file.
			if (string.IsNullOrEmpty(m_appVersion))
			{
				LoadFile(string.Empty);
			}
			return m_appVersion;
		}
	}

	public string resVersion {
		// Pads to three parts, so "2" becomes "2.0.0" and "1.4" becomes "1.4.0", while three or
		// more parts pass unchanged; values read by LoadFile bypass this.
		set { m_resVersion = GenerateDotVersion(value); }
		
		get {
			if (string.IsNullOrEmpty(m_resVersion))
			{
				LoadFile(string.Empty);
			}
			return m_resVersion;
		}
	}
	
	public string remoteVersionURL {
		set { m_remoteVersionURL = value; }
		
		get {
			if (string.IsNullOrEmpty(m_remoteVersionURL))
			{
				LoadFile(string.Empty);
			}
			return m_remoteVersionURL;
		}
	}
	
	public string serverListURL {
		get {
			if (string.IsNullOrEmpty(m_serverListURL))
			{
				LoadFile(string.Empty);
			}
			return m_serverListURL;
		}
	}

	public int pkgLevel {
		set {
			// Keeps strPkgLevel in step, so 3 gives "3.0".
			m_pkgLevel = value;
			m_strPkgLevel = m_pkgLevel + ".0";
		}
		
		get {
			// Zero means not loaded, so a file holding 0 or unparsable text triggers a reload on
			// every read.
			if (m_pkgLevel == 0)
			{
				LoadFile(string.Empty);
			}
			return m_pkgLevel;
		}
	}
	
	public string strPkgLevel {
		get {
			if (m_pkgLevel == 0)
			{
				LoadFile(string.Empty);
			}
			return m_strPkgLevel;
		}
	}

	public int nFGI {
		set { m_nFGI = value; }
		
		get {
			if (m_nFGI == 0)
			{
				LoadFile(string.Empty);
			}
			return m_nFGI;
		}
	}
	
	public string platformName {
		set { m_platformName = value; }
		
		get {
			if (string.IsNullOrEmpty(m_platformName))
			{
				LoadFile(string.Empty);
			}
			return m_platformName;
		}
	}

	public bool developer
	{
		get { return m_developer; }
		set { m_developer = value; }
	}

	public bool hasCopy
	{
		get { return m_hasCopy; }
		set { m_hasCopy = value; }
	}

	public bool enableDownload
	{
		get { return m_enableDownload; }
		set { m_enableDownload = value; }
	}


	public static bool g_readFromApp = true;
	public bool LoadFile(string pathname = "")
	{
		bool bRet = false;
		if (string.IsNullOrEmpty(pathname))
		{
			// An empty path means the default location from FileUtils.
			pathname = Common.FileUtils.LocalVersionPath;
		}

		Mono.Xml.SecurityParser xmlParser = Mono.Xml.MonoXmlUtils.LoadXml(pathname);
		if (null != xmlParser)
		{
			SecurityElement se = xmlParser.ToXml();
			if (null != se && null != se.Children)
			{
				for (int i = 0; i < se.Children.Count; ++i)
				{
					SecurityElement node = se.Children[i] as SecurityElement;

					if (null == node)
					{
						continue;
					}

					// Tags not listed are ignored, and a tag that appears twice leaves its later
					// value.
					if (node.Tag == LocalVersionNodeNames.serverListURL.ToString())
					{
						m_serverListURL = node.Text;
					}
					else if (node.Tag == LocalVersionNodeNames.VersionInfoURL.ToString())
					{
						m_remoteVersionURL = node.Text;
					}
					else if (node.Tag == LocalVersionNodeNames.local_patch_res_version.ToString())
					{
						m_resVersion = node.Text;
					}
					else if (node.Tag == LocalVersionNodeNames.local_app_version.ToString())
					{
						m_appVersion = node.Text;
					}
					else if (node.Tag == LocalVersionNodeNames.platform_fid.ToString())
					{
						m_platformName = node.Text;
					}
					else if (node.Tag == LocalVersionNodeNames.local_base_res_version.ToString())
					{
						string str = node.Text;
						int ver = 0;
						int.TryParse(str, out ver);
						// Goes through the setter so strPkgLevel updates too; unparsable text
						// gives level 0.
						this.pkgLevel = ver;
					}
					else if (node.Tag == LocalVersionNodeNames.fgi.ToString())
					{
						string strFGI = node.Text;
						// TryParse writes its out argument even on failure, so bad text resets the
						// field to 0 or false, including enableDownload, which otherwise defaults
						// to true.
						int.TryParse(strFGI, out m_nFGI);
					}
					else if (node.Tag == LocalVersionNodeNames.developer.ToString())
					{
						bool.TryParse(node.Text, out m_developer);
					}
					else if (node.Tag == LocalVersionNodeNames.hasCopy.ToString())
					{
						bool.TryParse(node.Text, out m_hasCopy);
					}
					else if (node.Tag == LocalVersionNodeNames.enableDownload.ToString())
					{
						bool.TryParse(node.Text, out m_enableDownload);
					}
				}
			}
			se = null;
			xmlParser = null;
		}
		return bRet;
	}

	public bool LoadFileContain()
	{
		bool bRet = false;

		// Blocks until the APK copy is read; the result is true whenever the root has children,
		// even if none of them match a known tag.
		Mono.Xml.SecurityParser xmlParser = Mono.Xml.MonoXmlUtils.LoadXmlFromContent (getFileFromAPKUseWWW ());
		LogErrorToFile ("Load File Contain: " + xmlParser);

		if (null != xmlParser) {
			SecurityElement se = xmlParser.ToXml ();
			if (null != se && null != se.Children) {
				bRet = true;
				for (int i = 0; i < se.Children.Count; ++i)
				{
					SecurityElement node = se.Children [i] as SecurityElement;
					
					if (null == node) {
						continue;
					}
					
					if (node.Tag == LocalVersionNodeNames.serverListURL.ToString ())
					{
						m_serverListURL = node.Text;
					}
					else if (node.Tag == LocalVersionNodeNames.VersionInfoURL.ToString ())
					{
						m_remoteVersionURL = node.Text;
					}
					else if (node.Tag == LocalVersionNodeNames.local_patch_res_version.ToString ())
					{
						m_resVersion = node.Text;
					}
					else if (node.Tag == LocalVersionNodeNames.local_app_version.ToString ())
					{
						m_appVersion = node.Text;
					}
					else if (node.Tag == LocalVersionNodeNames.platform_fid.ToString ())
					{
						m_platformName = node.Text;
					}
					else if (node.Tag == LocalVersionNodeNames.local_base_res_version.ToString ())
					{
						string str = node.Text;
						int ver = 0;
						int.TryParse (str, out ver);
						pkgLevel = ver;
					}
					else if (node.Tag == LocalVersionNodeNames.fgi.ToString ())
					{
						string strFGI = node.Text;
						int.TryParse (strFGI, out m_nFGI);
					}
					else if (node.Tag == LocalVersionNodeNames.developer.ToString())
					{
						bool.TryParse(node.Text, out m_developer);
					}
					else if (node.Tag == LocalVersionNodeNames.hasCopy.ToString())
					{
						bool.TryParse(node.Text, out m_hasCopy);
					}
					else if (node.Tag == LocalVersionNodeNames.enableDownload.ToString())
					{
						bool.TryParse(node.Text, out m_enableDownload);
					}
				}
			}
			se = null;
			xmlParser = null;
		}
		return bRet;
	}
	
	public void SaveFile(string pathname = "")
	{
		if (string.IsNullOrEmpty(pathname))
		{
			pathname = Common.FileUtils.LocalVersionPath;
		}
		
		// Writes all ten fields in a fixed order, empty ones included; booleans become "true" or
		// "false" and numbers use ToString, both of which the loaders parse back.
		SecurityElement se = new SecurityElement(LocalVersionNodeNames.local_info.ToString());
		{
			SecurityElement node = new SecurityElement(LocalVersionNodeNames.serverListURL.ToString());
			if (null != node)
			{
				node.Text = m_serverListURL;
				se.AddChild(node);
			}
			
			SecurityElement node2 = new SecurityElement(LocalVersionNodeNames.VersionInfoURL.ToString());
			if (null != node2)
			{
				node2.Text = m_remoteVersionURL;
				se.AddChild(node2);
			}
			
			SecurityElement node3 = new SecurityElement(LocalVersionNodeNames.local_patch_res_version.ToString());
			if (null != node3)
			{
				node3.Text = m_resVersion;
				se.AddChild(node3);
			}
			
			SecurityElement node4 = new SecurityElement(LocalVersionNodeNames.local_app_version.ToString());
			if (null != node4)
			{
				node4.Text = m_appVersion;
				se.AddChild(node4);
			}
			
			SecurityElement node5 = new SecurityElement(LocalVersionNodeNames.platform_fid.ToString());
			if (null != node5)
			{
				node5.Text = m_platformName;
				se.AddChild(node5);
			}
			
			SecurityElement node6 = new SecurityElement(LocalVersionNodeNames.local_base_res_version.ToString());
			if (null != node6)
			{
				node6.Text = m_pkgLevel.ToString();
				se.AddChild(node6);
			}
			
			SecurityElement node7 = new SecurityElement(LocalVersionNodeNames.fgi.ToString());
			if (null != node7)
			{
				node7.Text = m_nFGI.ToString();
				se.AddChild(node7);
			}

			SecurityElement node8 = new SecurityElement(LocalVersionNodeNames.developer.ToString());
			if (null != node8)
			{
				node8.Text = m_developer ? "true" : "false";
				se.AddChild(node8);
			}

			SecurityElement node9 = new SecurityElement(LocalVersionNodeNames.hasCopy.ToString());
			if (null != node9)
			{
				node9.Text = m_hasCopy ? "true" : "false";
				se.AddChild(node9);
			}

			SecurityElement node10 = new SecurityElement(LocalVersionNodeNames.enableDownload.ToString());
			if (null != node10)
			{
				node10.Text = m_enableDownload ? "true" : "false";
				se.AddChild(node10);
			}
		}
		
		Mono.Xml.MonoXmlUtils.SaveXml(pathname, se);
	}
	
	private static string GenerateDotVersion(string ver)
	{
		string strRet = null;
		
		string[] strs = ver.Split('.');
		if(strs.Length == 0)
		{
			strRet = "0.0.0";
		}
		else if(strs.Length == 1)
		{
			strRet = strs[0] + ".0.0";
		}
		else if(strs.Length == 2)
		{
			strRet = strs[0] + '.' + strs[1] + '.' + '0';
		}
		else
		{
			strRet = ver;
		}
		
		return strRet;
	}
	
	/// <summary>
	/// Splits a number into hundreds, tens and units, so 123 gives "1.2.3"; larger values keep the
	/// excess in the first part, so 1234 gives "12.3.4".
	/// </summary>
	private static string FormatVersionStr(int ver)
	{
		int[] num = new int[3];
		
		int val = ver;
		int exponent = 10 * 10;
		
		num[0] = val / exponent;
		
		for (int i = 1; i < 3; ++i)
		{
			val = val % exponent;
			exponent = exponent / 10;
			num[i] = val / exponent;
		}
		
		return String.Format("{0}.{1}.{2}", num[0], num[1], num[2]);
	}
	
	/// <summary>
	/// Weights parts starting from 10 to the power of the part count, so "1.2.3" starts at 1000 and
	/// gives 1000 + 200 + 30 = 1230; unparsable parts count as 0.
	/// </summary>
	private static int FormatVersionNum(string ver)
	{
		int iRet = 0;
		
		string[] strs = ver.Split('.');
		
		int iMag = (int)(System.Math.Pow(10, strs.Length));
		for (int i = 0; i<strs.Length; ++i)
		{
			int iTmp = 0;
			int.TryParse(strs[i], out iTmp);
			iRet += iTmp * iMag;
			iMag /= 10;
		}
		
		return iRet;
	}

	/// <summary>
	/// Reads LocalVersion.xml packed inside the APK through WWW.
	/// </summary>
	/// <returns>The text of the file.</returns>
	public static string getFileFromAPKUseWWW()
	{
		// Builds a jar:file URL into the APK's assets folder so WWW can read the packed file.
		string path = "jar:file://" + Application.dataPath + "!/assets/LocalVersion.xml";

		WWW www = new WWW (path);
		LogErrorToFile ("file path:" + path);

		// Busy-waits on the calling thread until the request completes.
		while(!www.isDone)
		{
		}

		LogErrorToFile ("www.text:" + www.text );
		return www.text;
	}

	private static void LogErrorToFile(string msg)
	{
		// Logging is skipped when no shared log file exists; otherwise each message goes to both
		// the error log and the plain log.
		if (Common.ULogFile.sharedInstance == null)
			return ;

		Common.ULogFile.sharedInstance.LogErrorEx ("UpdateLaunchFlow", msg);
		Common.ULogFile.sharedInstance.Log (msg);
	}

}
