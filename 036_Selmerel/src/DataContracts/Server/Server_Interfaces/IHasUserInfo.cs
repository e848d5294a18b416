/*
 * Exposes a read-only User for types that carry user information.
 */
using System.Text.Json;
using Selmerel.Core;
using Newtonsoft.Json;
using S3 = Amazon.S3;

namespace Selmerel.DataContracts.Server.Server_Interfaces
{
    public interface IHasUserInfo
    {
        public User User    { get; }
        
    }
}
