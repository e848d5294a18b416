/*
 * Holds one data model's deployment settings and keeps the allowed-user list as XML text in
 * AllowUsers, so the list can be stored as a single string. SetUsers serializes an array into that
 * text, and GetUsers parses it back.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using System.Xml.Serialization;
using System.IO;

namespace Selmerel.DataContracts
{
    public class DataModelConfigInfo
    {
        public DataModelConfigInfo() { }

        public string DatabaseName { get; set; }
        public string ClusterArchiveFilePath { get; set; }
        public long TraceSessionId { get; set; }
        public long DeploymentConfigId { get; set; }
        public bool Active { get; set; }

        public FilePath FlowPath { get; set; }

        public string AllowUsers{ get; set; }

        /// <summary>
        /// Builds a fresh array on every call. A null, empty or whitespace AllowUsers gives an
        /// empty array rather than null, and malformed XML makes Deserialize throw.
        /// </summary>
        public string[] GetUsers()
        {
            if (string.IsNullOrWhiteSpace(AllowUsers))
            {
                return new List<string>().ToArray();
            }

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(string[]));
            using (StringReader textReader = new StringReader(AllowUsers))
            {
                return (string[])xmlSerializer.Deserialize(textReader);
            }

        }

        public void SetUsers(string[] users)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(string[]));
            using (StringWriter textWriter = new StringWriter())
            {
                xmlSerializer.Serialize(textWriter, users);
                AllowUsers = textWriter.ToString();
            }
        }
    }
}
