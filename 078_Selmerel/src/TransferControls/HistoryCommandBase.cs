/*
 * Base for history-view commands. Each one reaches the HistoryControl through the controller, and
 * its Enabled value always equals its PopupEnabled value.
 */
using Selmerel.IDE;
using Selmerel.QueryEditor;

namespace Selmerel.TransferControls
{
	
	internal abstract class HistoryCommandBase : ProjectCommandBase
	{
		public HistoryControl HistoryControl
		{
			get
			{
				return Controller.HistoryControl;
			}
		}

		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}
		
		public override bool PopupEnabled
		{
			get
			{
				return true;
			}
		}
	}
}
