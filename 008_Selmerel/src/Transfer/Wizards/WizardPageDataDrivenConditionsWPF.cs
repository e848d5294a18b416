/*
 * Exposes the DataDrivenControlWPF editor's commands as page toolbar links by wrapping each one
 * through ToolBarBuilderBase.MakeLink.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using Selmerel.IDE;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "Rules16", Title = "Data Driven Write Strategy Conditions", Tooltip = "Data Driven Write Strategy Conditions")]
    public class WizardPageDataDrivenConditionsWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataDrivenControlWPF);

		public override List<ISelmerelBarCommandLink> GetPageCommands()
		{
			var dataDrivenControl = editorControl as DataDrivenControlWPF;
			var links = new List<ISelmerelBarCommandLink>();

			// Produces one link per command, in the editor's order; an empty Commands collection
			// gives an empty list.
			foreach (var command in dataDrivenControl.Commands)
			{
				links.Add(CreateCommandLink(command));
			}

			return links;
		}

		/// <summary>
		/// Derived pages can call this to wrap any further commands the same way.
		/// </summary>
		protected ISelmerelBarCommandLink CreateCommandLink(ICommand command)
		{
			return ToolBarBuilderBase.MakeLink(command);
		}
	}
}
