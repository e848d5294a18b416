/*
 * Gathers who and where a licence is used (serial, user, organization, machine name and local IP)
 * for activation requests, built from a License or a client tracker context.
 */
using System.Linq;
using System.Net;
using Selmerel.Core;

namespace Selmerel.Licensing
{
    public class LicenseContext
    {
        public string SerialNumber { get; set; }
		public string Name { get; set; }
		public string Organization { get; set; }
		public string MachineName { get; set; } = System.Environment.MachineName;

		public string UsageId { get; set; }
		/// <summary>
		/// Property initializers run before every constructor body, so this DNS lookup happens even
		/// when copying from a License.
		/// </summary>
		public string UserIp { get; set; } = GetLocalIP();

		private static string GetLocalIP()
		{
			// Resolves this host's own name and takes the first address, which may be IPv6 or
			// loopback; an empty list gives null, and a DNS failure throws out of whichever
			// constructor is running.
			var host = Dns.GetHostEntry(Dns.GetHostName());
			var result = host.AddressList.FirstOrDefault();
			return result?.ToString();
		}

		public LicenseContext()
        {
        }

        public LicenseContext(License lic)
        {
            Name = lic.Username;
			Organization = lic.Organization;
			SerialNumber = lic.Key;
			// Replaces the Environment.MachineName default with the machine name stored in the
			// licence.
			MachineName = lic.MachineName;
        }

        public LicenseContext(LicenseTrackerClientContext licenseTrackerClientContext)
        {
            this.SerialNumber = licenseTrackerClientContext.SerialNumber;
            this.MachineName = licenseTrackerClientContext.ClientMachineName;
        }
    }
}
