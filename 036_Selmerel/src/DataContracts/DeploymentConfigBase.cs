/*
 * Shared base for the four deployment configuration kinds, holding identity, description, activity
 * and trace fields. The XmlInclude attributes let XmlSerializer write and read any of the four
 * subclasses through a member typed as this base. JsonSubtypes registers the same subclasses for
 * Newtonsoft.Json, keyed on the Active property. Subclasses supply ConfigType and their own
 * display object.
 */
using Selmerel.Core;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;
using JsonSubTypes;
using Selmerel.DataContracts;


namespace Selmerel.DataContracts
{
    [XmlInclude(typeof(DeploymentConfigSchedules))]
    [XmlInclude(typeof(DeploymentConfigRestApi))]
    [XmlInclude(typeof(DeploymentConfigDataModels))]
    [XmlInclude(typeof(DeploymentConfigSharedConnections))]


    [JsonConverter(typeof(JsonSubTypes.JsonSubtypes), "Active")]

    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(DeploymentConfigSchedules), true)]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(DeploymentConfigRestApi), true)]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(DeploymentConfigDataModels), true)]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(DeploymentConfigSharedConnections), true)]



    public abstract class DeploymentConfigBase : NamedBase,IDeploymentConfig, IVerifiable
    {
        public abstract DeploymentConfigType ConfigType { get; }
        public string ConfigFilePath { get; set; }
        /// <summary>
        /// DeploymentId, ClusterArchiveFilePath and CurrentServerUriResolved are left out of XML,
        /// so after deserialization they hold their defaults until code sets them.
        /// </summary>
        [XmlIgnore]
        public long DeploymentId { get; set; }
        [XmlIgnore]
        public string ClusterArchiveFilePath { get; set; }
        [XmlIgnore]
        public string CurrentServerUriResolved { get; set; }
        public string Description { get; set; }

        public bool Active { get; set; } = true;
        /// <summary>
        /// The four included subclasses override this, and any subclass that does not throws
        /// NotImplementedException.
        /// </summary>
        public virtual DeploymentConfigDisplayObjectBase CreateDisplayObject()
        {
            throw new NotImplementedException();
        }

        public long TraceSessionId { get; set; }
        public long Id { get; set; }
        public DateTime LastUpdated { get; set; }

        public virtual void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
        }
    }
}
