/*
 * Compare command for the history view. It is shown and enabled only when the history control
 * reports CanComapre, and running it asks that control to compare.
 */
using Selmerel.Localization;


namespace Selmerel.TransferControls
{
	internal class HistoryCommandCompare : HistoryCommandBase
	{
		public HistoryCommandCompare()
		{
			Descriptor = Localizable.Commands.HistoryCommandCompare;
		}

		public override bool PopupEnabled
		{
			get 
			{
				return HistoryControl.CanComapre();
			}
		}
		
		protected override void Perform()
		{
			HistoryControl.Compare();
		}
		
	}
}
