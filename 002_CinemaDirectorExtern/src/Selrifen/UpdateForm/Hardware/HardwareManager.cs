using System.Net.NetworkInformation;

namespace Selrifen.UpdateForm.Hardware
{
    /// <summary>
    /// Identifies the device to the updater. On a phone that is the IMEI or the IDFA from the
    /// SDK; here it is the first network adapter's MAC address.
    /// </summary>
    public static class HardwareManager
    {
        public static string GetMacOrImeiOrIdfa()
        {
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            for (int i = 0; i < interfaces.Length; ++i)
            {
                if (interfaces[i].NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                string mac = interfaces[i].GetPhysicalAddress().ToString();
                if (!string.IsNullOrEmpty(mac))
                {
                    return mac;
                }
            }
            return string.Empty;
        }
    }
}
