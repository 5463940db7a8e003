/*
 * Resolves a host name on iOS through a native function linked into the app, then parses its
 * '|'-separated reply into IP addresses. Returns null when the reply starts with "ERROR".
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
namespace Selrifen.Core.Framework
{
	public class IOSIPV6
	{
		[DllImport("__Internal")]
		private static extern string IOSGetAddressInfo(string host);
		public static IPAddress[] ResolveIOSAddress(string host, out AddressFamily af)
		{
			af = AddressFamily.InterNetwork;
			string addressInfo = IOSIPV6.IOSGetAddressInfo(host);
			UnityEngine.Debug.Log("IOSGetAddressInfo: " + addressInfo);
			Common.ULogFile.sharedInstance.LogEx("SocketClient", "IOSGetAddressInfo  {0}  host{1}", addressInfo, host);
			if (addressInfo.StartsWith("ERROR"))
			{
				return null;
			}
			string[] tokens = addressInfo.Split(new char[]
			{
				'|'
			});
			List<IPAddress> list = new List<IPAddress>();
			for (int i = 0; i < tokens.Length; i++)
			{
				string token = tokens[i];
				if (!string.IsNullOrEmpty(token.Trim()))
				{
					// "ipv6" and "ipv4" tokens only set the family reported through af, so af ends
					// as the last marker seen; every other non-blank token is parsed as an
					// address.
					switch (token)
					{
					case "ipv6":
						af = AddressFamily.InterNetworkV6;
						continue;
					case "ipv4":
						af = AddressFamily.InterNetwork;
						continue;
					}
					list.Add(IPAddress.Parse(token));
				}
			}
			return list.ToArray();
		}
	}
}
