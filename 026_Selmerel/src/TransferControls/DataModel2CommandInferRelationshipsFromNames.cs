/*
 * Infers relationships for the open data-model diagram from names and then redraws the diagram;
 * virtual documents are skipped, and any exception is shown in an error box.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
	public class DataModel2CommandInferRelationshipsFromNames : DataModel2CommandBase
	{
		public DataModel2CommandInferRelationshipsFromNames()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandInferRelationshipsFromNames;
			var image = IconManager.GetImage(Localizable.Images.InferRelationships);
			MenuImage = image;
			ToolbarImage = image;
			ShortcutKeys.Add(Selmerel.Core.AKeys.L | Selmerel.Core.AKeys.Alt | Selmerel.Core.AKeys.Shift);
		}

		protected override void Perform()
		{
			try
			{  
				// Virtual documents return without a message and without a refresh.
				if (Document is DataModelDocumentVirtual)
					return ; 
				DataModelView.DataModelDiagramDocument.FlowDocument.InferRelationshipsFromNames();
				// The redraw runs only after inference completes without an exception, so the new
				// links appear on the diagram.
				DataModelView.DiagramDocument.RefreshDiagram(false);
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
