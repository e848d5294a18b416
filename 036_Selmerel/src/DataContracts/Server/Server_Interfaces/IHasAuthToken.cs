/*
 * Exposes a read-only authentication token string to whatever implements it.
 */
using System.Text.Json;
using Selmerel.Core;
using Newtonsoft.Json;
using S3 = Amazon.S3;

namespace Selmerel.DataContracts.Server.Server_Interfaces
{
    public interface IHasAuthToken
    {
        public string AuthToken    { get; }
        
    }
}
