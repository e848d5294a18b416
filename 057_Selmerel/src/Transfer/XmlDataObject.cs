/*
 * Record object for XML data whose XmlMeta property returns the base Meta cast to XmlMetaObject.
 */
using System.Diagnostics;
using System.Xml.Schema;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	[DebuggerDisplay("{GetType().Name} {Meta.Name}")]
	internal class XmlDataObject : RecordObject
	{
		public XmlDataObject(XmlMetaObject meta, IFlowRuntimeContext context)
			: base(meta, context)
		{
		}

		public XmlDataObject(IDataObject obj)
			: base(obj)
		{
		}

		public XmlMetaObject XmlMeta => (XmlMetaObject)Meta;
	}
}
