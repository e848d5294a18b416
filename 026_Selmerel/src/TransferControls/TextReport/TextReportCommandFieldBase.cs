/*
 * Abstract base for field commands, enabled on toolbar and popup only while ShowingField is true.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport
{
	public abstract class TextReportCommandFieldBase : ReportMiningCommandBase
	{
		public override bool Enabled => ShowingField;
		
		public override bool PopupEnabled => Enabled;

		protected TextReportCommandFieldBase()
		{
		}
	}
}
