/*
 * Field type created by DelimitedLayout; its constructors only pass the source field or meta
 * element on to FileField and add no members of their own.
 */
using Selmerel.Core;
using System;
using System.Diagnostics;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	[Serializable]
	[DebuggerTypeProxy(typeof(BaseFieldDebugView))]
	public class DelimitedLayoutField : FileField
	{
		public DelimitedLayoutField() {}

		public DelimitedLayoutField(DelimitedLayoutField other)	: base(other) {}

		internal DelimitedLayoutField(IMetaElement element)	: base(element) {}

		public DelimitedLayoutField(BaseField source) : base(source) {}
	}
}
