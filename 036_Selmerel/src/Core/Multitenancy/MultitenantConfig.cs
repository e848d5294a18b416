/*
 * Holds a tenant's database info, worker settings and server keys. The change callback is kept out
 * of JSON, XML and persistence, while the worker members and server keys are kept out of JSON
 * only.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System;

namespace Selmerel.Core.Multitenancy
{
    [Serializable]
    public class MultitenantConfig
    {
        [JsonIgnore]
        [PersistableColumnIgnore]
        [XmlIgnore]
        public MultitenantConfigPersistableItemChanged OnPersistableItemChanged { get; set; }

        public DatabaseInfo TenantDbInfo { get; set; }

        [JsonIgnore]
        public WorkerInfo WorkerInfo { get; set; } = new WorkerInfo();

        [JsonIgnore]
        public List<XElement> ServerKeys { get; set; } = new List<XElement>();

        /// <summary>
        /// Independent of WorkerInfo.WorkerTenantLimit: both start at the shared limit, but setting
        /// one leaves the other unchanged.
        /// </summary>
        [JsonIgnore]
        public int WorkerTenantLimit { get; set; } = MultiTenancyConstants.TenantLimit;
    }

    public class RabbitMqConfig
    {
        public string Host { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class WorkerInfo { public int WorkerTenantLimit { get; set; } = MultiTenancyConstants.TenantLimit; }
}
