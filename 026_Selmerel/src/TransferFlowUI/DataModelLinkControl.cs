/*
 * Control for data-model relationship links. It reaches the relationship through the GoXam part
 * binding of its DataContext. A right-click on a ghost link only selects the link, while other
 * links get the base handling. The control supplies the data-model toolbar and appends edit and
 * change-type commands to the base context commands.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using Northwoods.GoXam.Model;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.TransferFlowUI
{
	public class DataModelLinkControl : FlowLinkControl
	{
		#region	DataContext Properties

		public FlowDocumentItemRelationship RelationshipConnector
		{
			// DataContext must be a PartBinding whose Data is DataModelLinkData, or the casts
			// throw. Setting the relationship goes through the data's setter, which recomputes
			// ends and ports and refreshes.
			get { return ((DataModelLinkData)((PartManager.PartBinding)DataContext).Data).RelationshipConnector; }
			set { ((DataModelLinkData)((PartManager.PartBinding)DataContext).Data).RelationshipConnector = value; }
		}

		protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
		{
			// Marking the event handled and returning skips the base right-button handling for
			// ghost links.
			if ((Data as DataModelLinkData).IsGhostLink)
			{
				SelectLink();
				e.Handled = true;
				return;
			}
			base.OnMouseRightButtonUp(e);
		}


		#endregion

		protected override DiagramToolbarBuilder GetToolbarBuilder()
		{
			return new DataModelToolbarBuilder();
		}

		public override List<ICommand> GetContextSpecificCommands()
		{
			List<ICommand> cs = base.GetContextSpecificCommands();

			DataModel2CommandEditRelationship editRelationship = new DataModel2CommandEditRelationship();
			cs.Add(editRelationship);

			// The change-type command carries its two targets, containment and referenced, as
			// sub-commands rather than as top-level entries.
			var commandChangeType = new DataModel2CommandChangeRealtionshipType();
			var commandChangeTypeToContainment = new DataModel2CommandChangeRealtionshipTypeToContainment();
			var commandChangeTypeToReferenced = new DataModel2CommandChangeRealtionshipTypeToReferenced();
			commandChangeType.SubCommands.Add(commandChangeTypeToContainment);
			commandChangeType.SubCommands.Add(commandChangeTypeToReferenced);
			cs.Add(commandChangeType);


			return cs;
		}

		public DataModelLinkControl() : base()
		{
		}
	}
}
