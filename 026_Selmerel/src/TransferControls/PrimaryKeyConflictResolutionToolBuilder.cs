/*
 * Fills the primary key conflict toolbar with expand-all, collapse-all and a Filter popup button
 * that holds one filter command for each conflict type, all bound to the same control.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.TransferControls
{
	public class PrimaryKeyConflictResolutionToolBuilder : ToolBarBuilderBase
	{
		public PrimaryKeyConflictResolutionToolBuilder(PrimaryKeyConflictResolutionControlWPF control)
		{
			PrimaryKeyConflictResolutionControl = control;
		}

		public PrimaryKeyConflictResolutionControlWPF PrimaryKeyConflictResolutionControl { get; set; }

		public void Build(ISelmerelBarCommandLinkCollection commands)
		{
			commands.Add(MakeLink(new PrimaryKeyConflictResolutionExpandAll(PrimaryKeyConflictResolutionControl)));
			commands.Add(MakeLink(new PrimaryKeyConflictResolutionCollapseAll(PrimaryKeyConflictResolutionControl)));
			commands.Add(BuildFilterCommand(PrimaryKeyConflictResolutionControl).CreateCommandLink());
		}

		private ToolBarPopupButtonCommand BuildFilterCommand(PrimaryKeyConflictResolutionControlWPF control)
		{
			// The popup's default links become the filter entries, added in the order
			// Enum.GetValues returns the types.
			var cmd = new ToolBarPopupButtonCommand("Filter", "Filter Entities", "Filter Entities")
			{
				Image = IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.FilterIcon), 20, 20)
			};
			var filterCommand = cmd;

			foreach(PrimaryKeyConflictType fieldType in Enum.GetValues(typeof(PrimaryKeyConflictType)))
			{
				// Each filter captures the control's current type in its constructor, so the type
				// is set just before each one is created; after the loop the control is left
				// holding the last value enumerated.
				control.PrimaryKeyConflictType = fieldType;
				AddLink(filterCommand.DefaultCommandLinks, new PrimaryKeyConflictResolutionFilter(control));
			}

			return filterCommand;
		}
	}
}
