/*
 * Base record for server-side objects; every instance receives a fresh Guid Id when constructed.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    public class AdmServerObject
    {

        public AdmServerObject()
        {
            Id = Guid.NewGuid();
        }
        public ErrorInfo ErrorInfo { get; set; }

        public Guid Id { get; set; }

        /// <summary>
        /// Host is skipped by both XML and JSON serialization, so it travels with no serialized
        /// copy and must be assigned separately.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public IServerComponentHost Host { get; set; }
    }
}
