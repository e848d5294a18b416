/*
 * Deserializes a T from a stream with XmlSerializer, ignoring any DTD and with no resolver for
 * external resources. Any exception, including one from malformed XML, returns the supplied
 * default instead.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace JaldaLin
{
	public static class XmlTools
	{
        public static T Deserialize<T>(Stream stream, T def = null)
            where T : class
        {
			try
			{
				var s = new XmlSerializer(typeof(T));
				var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
				using (var reader = XmlReader.Create(stream, settings))
				{
					return s.Deserialize(reader) as T;
				}
			}
			catch {
				return def;
			}
        }
	}
}
