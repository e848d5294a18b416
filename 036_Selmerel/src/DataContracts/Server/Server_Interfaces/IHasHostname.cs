/*
 * Exposes a read-only tenant name string to whatever implements it.
 */
using System.Text.Json;
using Selmerel.Core;
using Newtonsoft.Json;
using S3 = Amazon.S3;

namespace Selmerel.DataContracts.Server.Server_Interfaces
{
    public interface IHasHostname
    {
        public string TenantName    { get; }
        
    }
}
