using System;
using System.Runtime.Serialization;

namespace Sap.Ado.Net
{
    /// <summary>
    /// The settings of one RFC destination: the SAP application server and the logon. Sent to the
    /// connector service inside BapiMetaHelper and turned into connector parameters by SapDestination.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SapRfcConfiguration
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string AppServerHost { get; set; }
        [DataMember]
        public string SystemNumber { get; set; }
        [DataMember]
        public string SystemID { get; set; }
        [DataMember]
        public string User { get; set; }
        [DataMember]
        public string Password { get; set; }
        [DataMember]
        public string Client { get; set; }
        [DataMember]
        public string Language { get; set; }
        [DataMember]
        public string PoolSize { get; set; }
        [DataMember]
        public string DestinationName { get; set; }
    }
}
