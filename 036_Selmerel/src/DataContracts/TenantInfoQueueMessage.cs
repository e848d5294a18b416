/*
 * Queue message announcing that a tenant was added or deleted.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    [Serializable]
    public class TenantInfoQueueMessage
    {
        private TenantInfo _tenantInfo;

        public string? TenantName { get; set; }

        public TenantInfo? TenantInfo
        {
            get
            {
                return _tenantInfo;
            }
            set
            {
                // Assigning TenantInfo also overwrites TenantName with its Name, or with null. A
                // later direct TenantName set can make the two differ.
                _tenantInfo = value;
                TenantName = value?.Name;
            }
        }
        public bool Added { get; set; }
        /// <summary>
        /// Deleted is the inverse of Added and is hidden from Newtonsoft, so only Added gets
        /// serialized.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool Deleted
        {
            get { return !Added; }
            set { Added = !value; }
        }
    }
}
