/*
 * Reads a serialized XML stream, checked against the given schema, as an XmlDataReader rooted at
 * the top object's path.
 */
using System.IO;
using System.Xml.Schema;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Reads incoming serialized XML streams
	/// </summary>
	internal class WebServiceDataReader : XmlDataReader
	{
		public WebServiceDataReader(Stream stream, XmlSchema schema, XmlMetaObject topObject)
			: base(stream, schema, topObject, new ObjectPath(topObject), false)
		{
		}
	}
}
