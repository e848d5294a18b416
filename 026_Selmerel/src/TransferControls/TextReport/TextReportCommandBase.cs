/*
 * Abstract base for text report commands that adds no members to ReportMiningCommandBase.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport
{
	public abstract class TextReportCommandBase : ReportMiningCommandBase
	{
		protected TextReportCommandBase()
		{
		}
	}
}
