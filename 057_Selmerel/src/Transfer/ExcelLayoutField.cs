/*
 * Field type for Excel layouts that adds a sort order and a hide flag to FileField and is marked
 * as an aggregate field.
 */
using Selmerel.Core;
using System.Diagnostics;

namespace Selmerel.Transfer
{
	[DebuggerTypeProxy(typeof(BaseFieldDebugView))]
	public class ExcelLayoutField : FileField, IAggregateField
	{
		public ExcelLayoutField() { }

		public ExcelLayoutField(ExcelLayoutField source) : base(source) { }

		public ExcelLayoutField(BaseField source) : base(source) { }

		public ExcelLayoutField(IMetaElement element) : base(element)	{ }

		public SortOrder SortOrder { get; set; }

		public bool Hide { get; set; }
	}
}
