/*
 * Collects recorded LogEvents in order, skipping any that IsInvalidLog flags, and converts the
 * whole list to and from an XmlNode with XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Linq;

namespace Selmerel.UIRegression
{
    [Serializable]
    public class LogEventsList
    {
        /// <summary>
        /// XmlSerializer writes this list under the property's own name. Renaming it changes the
        /// XML, and XML in the old shape would then no longer fill the list.
        /// </summary>
        public List<LogEvent> logEvents { get; set; } = new List<LogEvent>();

        public void AddLogEvent(LogEvent logEvent)
        {
            if (!logEvent.IsInvalidLog())
            {
                logEvents.Add(logEvent);
            }
        }

        public void ClearAllLogEvents()
        {
            logEvents.Clear();
        }

        /// <summary>
        /// Serializes methods to Xml
        /// </summary>
        /// <returns></returns>
        public XmlNode Serialize()
        {
            var ser = new System.Xml.Serialization.XmlSerializer(typeof(LogEventsList));
            using (var ms = new MemoryStream())
            {
                ser.Serialize(ms, this);
                ms.Position = 0;
                XmlDocument doc = new XmlDocument();
                // The returned element belongs to this new XmlDocument. It must be imported before
                // it can be inserted into another document.
                doc.Load(ms);
                return doc.DocumentElement;
            }
        }

        /// <summary>
        /// Deserializes methods from Xml
        /// </summary>
        /// <returns></returns>
        public static LogEventsList DeserializeFromXmlNode(XmlNode xmlNode)
        {
            var ser = new XmlSerializer(typeof(LogEventsList));
            using (var ms = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(ms))
                {
                    xmlNode.WriteTo(writer);
                    // Flushing before the rewind puts the written node into the stream before
                    // Deserialize reads it.
                    writer.Flush();
                    ms.Position = 0; // Reset stream position for deserialization
                    return (LogEventsList)ser.Deserialize(ms);
                }
            }
        }

        public bool IsEmpty()
        {
            return logEvents.Count == 0;
        }
    }
}
