/*
 * Supplies the record kind of layout. Its factory overrides make generic layout code create
 * RecordLayout and RecordField instances. The debug view adds nothing beyond the base view.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	[DebuggerTypeProxy(typeof(RecordLayoutDebugView))]
	public class RecordLayout : BaseLayout
	{
		public RecordLayout() : base()
		{
		}

		public RecordLayout(IMetaObject meta) : base(meta)
		{
		}
		
		public override RecordType RecordType => RecordType.Record;
	
	    public override BaseLayout CreateLayout()
	    {
		    return new RecordLayout();
	    }

		public override BaseField CreateField()
		{
			return new RecordField();
		}
	}

	public class RecordLayoutDebugView : BaseLayoutDebugView
	{
		public RecordLayoutDebugView(RecordLayout layout) : base(layout)
		{
		}
	}
}
