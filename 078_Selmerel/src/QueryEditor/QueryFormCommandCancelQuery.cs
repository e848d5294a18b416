/*
 * Cancel query command. Perform asks the selected editor's execution control to cancel its running
 * command, and the Enabled property returns false.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.QueryEditor
{
	public class QueryFormCommandCancelQuery : QueryEditorCommandBase
	{
		
		public QueryFormCommandCancelQuery()
		{
			this.Name = "CancelQuery";
			this.Descriptor = Localizable.Commands.QueryFormCancelQuery;
			
			ImageSource smallImage = IconManager.GetIcon(Localizable.Images.Stop16);
			object largeImage = smallImage;
			ToolbarImage = smallImage;
			MenuImage = largeImage;
		}


		public override bool Enabled
		{
			get
			{
				return false;
			}
		}

		protected override void Perform()
		{
			ExecutionControl.CancelCommand();
		}
	}
}
