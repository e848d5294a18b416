/*
 * Defines a layout whose record type is Dataprep; it has no options of its own, and it creates
 * plain base fields and new empty layouts of the same kind.
 */
using Selmerel.Core;
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	[Serializable]
	[DebuggerTypeProxy(typeof(BaseLayoutDebugView))]
	public class DataprepLayout : BaseLayout, ISourceLayout
	{
		public DataprepLayout() { }

		public DataprepLayout(Selmerel.Core.IMetaObject meta) : base(meta) { }


		public override RecordType RecordType
		{
			get { return RecordType.Dataprep; }
		}


		public override BaseLayout CreateLayout()
		{
			return new DataprepLayout();
		}

		public override BaseField CreateField()
		{
			return new BaseField();
		}
	}
}
