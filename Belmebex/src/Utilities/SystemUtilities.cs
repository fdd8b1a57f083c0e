using System.Linq;
using System.Net.NetworkInformation;

namespace Belmebex.Utilities
{
    /// <summary>
    /// Facts about the machine the library runs on.
    /// </summary>
    public static class SystemUtilities
    {
        /// <summary>
        /// The MAC address of the machine's network card as 12 upper-case hex digits without
        /// separators (e.g. "00155D012A3F"). An Ethernet card is preferred; otherwise the first other
        /// card that is not the loopback. No card with an address gives an empty string.
        /// </summary>
        public static string GetMacAddress()
        {
            var cards = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0)
                .ToList();

            NetworkInterface card = cards.FirstOrDefault(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet) ?? cards.FirstOrDefault();

            return card == null ? string.Empty : card.GetPhysicalAddress().ToString();
        }
    }
}
