/*
 * Defines the data-model editor's menu and toolbar commands. Each one is a subclass of
 * DataModel2CommandBase that sets its descriptor, images and shortcut in its constructor, gates
 * itself through Enabled, PopupEnabled and Checked, and acts in Perform. Most commands read the
 * current selection from DataModelView and pass the work to one view method, such as
 * EditRelationshipType or DeleteRelationship. The display toggles derive from
 * DataModel2CommandChangeProperty, whose Perform takes a subject-area copy, lets the subclass
 * change flags on it, and raises a property change on the diagram document. Alias labels and verb
 * labels exclude each other: switching one on switches the other off.
 */
using System;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Localizable = Selmerel.Localization.Localizable;
using Selmerel.TransferFlowUI;
using System.Windows.Interop;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Opens the bulk entity-change dialog for the current data-model document and reports any
	/// failure in an error box.
	/// </summary>
	public class DataModel2CommandBulkOperations : DataModel2CommandBase
	{
		public DataModel2CommandBulkOperations()
		{
			var image = IconManager.GetImage(Localizable.Images.BulkOperations);
			MenuImage = image;
			ToolbarImage = image;
			this.Descriptor = Localizable.Commands.DatamodelCommandBulkOperations;
			ShortcutKeys.Add(AKeys.T | AKeys.Alt | AKeys.Shift);
		}

		public override bool Enabled 
		{
			get
			{
				// The null-propagated Count() gives a nullable int, so a missing document or
				// entity list compares as false and the command stays disabled; at least one
				// entity is required.
				return base.Enabled && Document?.Entities?.Count() > 0;
			}
		}

		protected override void Perform()
		{
			try
			{
				// The as-cast yields null when the document base is not a DataModelDocument, and
				// the form receives that value as it is.
				var entityBulkForm = new FormEntityBulkChangesWPF(DataModelDocumentBase as DataModelDocument);
				// ShowDialog blocks until the dialog closes, and any exception from building or
				// showing the form ends up in the catch below instead of propagating.
				entityBulkForm.ShowDialog();
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}

	/// <summary>
	/// Toggles data-type display on the diagram through the copy, change and raise cycle of
	/// DataModel2CommandChangeProperty.
	/// </summary>
	public class DataModel2CommandShowDataTypes : DataModel2CommandChangeProperty
	{
		public DataModel2CommandShowDataTypes()
		{
			this.Descriptor = Localizable.Commands.DatamodelCommandShowDataTypes;
			this.IsCheckable = true;
			var image = IconManager.GetImage(Localizable.Images.ShowDataType16);
			MenuImage = image;
			ToolbarImage = image;
			ShortcutKeys.Add(AKeys.T | AKeys.Alt | AKeys.Shift);
		}

		public override bool Checked
		{
			get
			{
				// With no data-model view the item reports unchecked instead of throwing.
				return DataModelView?.ShowDataTypes ?? false;
			}
		}

		public override bool Enabled
		{
			get
			{
				// Virtual data-model documents disable this toggle even when the base would allow
				// it.
				return base.Enabled && !(Document is DataModelDocumentVirtual);
			}
		}

		protected override void ChangeProperties(Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo changedSubjectArea)
		{
			// Only the copy is flipped; the diagram sees the change when the base Perform raises
			// it afterwards.
			changedSubjectArea.ShowDataTypes = !changedSubjectArea.ShowDataTypes;
		}
	}

	public class DataModel2CommandShowAliasLabels : DataModel2CommandChangeProperty
	{
		public DataModel2CommandShowAliasLabels()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandShowAliasLabels;
			this.IsCheckable = true;
			var image = IconManager.GetImage(Localizable.Images.DataModelAliasIcon);
			MenuImage = image;
			ToolbarImage = image;
			ShortcutKeys.Add(AKeys.A | AKeys.Alt | AKeys.Shift);
		}

		public override bool Checked
		{
			get
			{
				// Both the view and the diagram view must exist, and the == true comparison turns
				// a null ShowAliases chain into false.
				return DataModelView != null && DiagramViewDataModel?.ShowAliases == true;
			}
		}

		protected override void ChangeProperties(Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo changedSubjectArea)
		{
			changedSubjectArea.ShowAliases = !changedSubjectArea.ShowAliases;
			// Turning aliases on clears verbs, so both label kinds never show together; turning
			// aliases off leaves verbs as they were, e.g. aliases true and verbs false becomes
			// aliases false and verbs false.
			if (changedSubjectArea.ShowAliases)
				changedSubjectArea.ShowVerbs = false;
		}
	}

	/// <summary>
	/// Base for display toggles: a subclass overrides only ChangeProperties, and Perform supplies
	/// the copy and publishes it.
	/// </summary>
	public abstract class DataModel2CommandChangeProperty : DataModel2CommandBase
	{
		/// <summary>
		/// The default does nothing, so a subclass that does not override it raises a change with
		/// the copy unaltered.
		/// </summary>
		protected virtual void ChangeProperties(Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo changedSubjectArea)
		{
		}

		protected override void Perform()
		{
			// Works on a copy from GetSubjectAreaCopy, not on the live settings, so the order
			// copy, change, raise matters: raising before the change would publish the old values.
			var subjectArea = GetSubjectAreaCopy();
			ChangeProperties(subjectArea);
			// DataModelView is dereferenced directly here, so Perform relies on a view being
			// present.
			DataModelView.DataModelDiagramDocument.RaiseSubjectAreaPropertyChange(subjectArea);
		}
	}

	public class DataModel2CommandShowVerbLabels : DataModel2CommandChangeProperty
	{

		public DataModel2CommandShowVerbLabels()
		{
			this.Descriptor = Localizable.Commands.DatamodelCommandShowVerbLabels;
			this.IsCheckable = true;
			var image = IconManager.GetImage(Localizable.Images.DataModelVerb);
			MenuImage = image;
			ToolbarImage = image;
			ShortcutKeys.Add(AKeys.V | AKeys.Alt | AKeys.Shift);
		}

		public override bool Checked
		{
			get
			{
				return DataModelView != null && DiagramViewDataModel?.ShowVerbs == true;
			}
		}

		protected override void ChangeProperties(Selmerel.Transfer.DataModel.DataModelFlowDiagramInfo changedSubjectArea)
		{
			changedSubjectArea.ShowVerbs = !changedSubjectArea.ShowVerbs;
			// Mirror of the alias toggle: verbs on forces aliases off, and verbs off leaves
			// aliases unchanged.
			if (changedSubjectArea.ShowVerbs)
				changedSubjectArea.ShowAliases = false;
		}
	}

	public class DataModel2CommandEditRelationship : DataModel2CommandBase
	{
		public DataModel2CommandEditRelationship()
		{
			this.Descriptor = Localizable.Commands.DatamodelCommandEditRelationship;
		}

		public override bool Enabled
		{
			get
			{
				// SelectedLink alone does not rule out a multi-selection, so the count check
				// restricts editing to exactly one link.
				return DataModelView.SelectedLink != null 
						&& DataModelView.SelectedLinks.Count == 1;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				// The context-menu entry follows the same single-link rule as the main command.
				return Enabled;
			}
		}

		protected override void Perform()
		{
			DataModelView.EditRelationship();
		}
	}

	public class DataModel2CommandChangeRealtionshipType : DataModel2CommandBase
	{
		public DataModel2CommandChangeRealtionshipType()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandChangeRelationshipType;
		}

		protected override void Perform()
		{
		}
	}

	/// <summary>
	/// Sets the selected relationships to the Parent type; Checked shows whether the primary
	/// selected link already has that type.
	/// </summary>
	public class DataModel2CommandChangeRealtionshipTypeToContainment : DataModel2CommandBase
	{
		public DataModel2CommandChangeRealtionshipTypeToContainment()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandChangeRelationshipTypeToIdentifying;
			this.IsCheckable = true;
		}
		
		public override bool Enabled
		{
			get
			{
				// Needs a selection, and every selected link must join two different entities; a
				// single self-relationship anywhere in the selection disables the command.
				return (DataModelView.SelectedLink != null) 
					? DataModelView.SelectedLinks.All(link => !link.RelationshipConnector.IsSelfRelationship) 
					: false;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				return Enabled;
			}
		}

		public override bool Checked
		{
			get
			{
				// Only SelectedLink is read, so with several links selected the tick reflects that
				// one link alone.
				var link = DataModelView.SelectedLink;
				
				if (link == null)
					return false;

				return link.RelationshipConnector.RelationshipType == Core.RelationshipType.Parent;
			}
		}
		
		protected override void Perform()
		{
			// Passes Parent, the same value Checked compares against, so the item shows ticked
			// once the edit has taken effect.
			DataModelView.EditRelationshipType(RelationshipType.Parent);
		}
	}

	public class DataModel2CommandRelationshipMandatory : DataModel2CommandBase
	{
		public DataModel2CommandRelationshipMandatory()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandChangeRelationshipMandatoryValue;
			this.IsCheckable = true;
		}
		
		public override bool Enabled
		{
			get
			{
				// Same selection rule as the type commands: non-empty selection, no
				// self-relationships.
				return ((DataModelView.SelectedLink != null) 
					? DataModelView.SelectedLinks.All(link => !link.RelationshipConnector.IsSelfRelationship) 
					: false);
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				// Additionally needs the selected link to be of type Referenced; the ?. makes a
				// null link fail that comparison, so the last line is never reached with a null
				// link.
				return Enabled
				       && DataModelView.SelectedLink?.RelationshipConnector.RelationshipType == Core.RelationshipType.Referenced
				       && !DataModelView.SelectedLink.RelationshipConnector.IsSelfRelationship;
			}
		}

		public override bool Checked
		{
			get
			{
				// Gated on PopupEnabled, so a Parent-type link shows no tick even when its
				// connector is mandatory.
				return PopupEnabled && DataModelView.SelectedLink.RelationshipConnector.IsMandatory;
			}
		}

		protected override void Perform()
		{
			DataModelView.ChangeRelationshipMandatoryValue();
		}
	}

	public class DataModel2CommandRelationshipVirtual : DataModel2CommandBase
	{
		public DataModel2CommandRelationshipVirtual()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandChangeRelationshipVirtualValue;
			this.IsCheckable = true;
		}
		
		public override bool Enabled
		{
			get
			{
				// Unlike the type commands, any selected link enables this command,
				// self-relationships included.
				return DataModelView.SelectedLink != null;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				return Enabled;
			}
		}

		public override bool Checked
		{
			get
			{
				return PopupEnabled && false;
			}
		}

		protected override void Perform()
		{
			DataModelView.ChangeRelationshipVirtualValue();
		}
	}

	public class DataModel2CommandChangeRealtionshipTypeToReferenced : DataModel2CommandBase
	{
		public DataModel2CommandChangeRealtionshipTypeToReferenced()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandChangeRelationshipTypeToNonIdentifying;
			this.IsCheckable = true;
		}

		public override bool Enabled
		{
			get
			{
				// Same selection rule as the containment command: a selection with no
				// self-relationships.
				return (DataModelView.SelectedLink != null) 
					? DataModelView.SelectedLinks.All(link => !link.RelationshipConnector.IsSelfRelationship) 
					: false;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				return Enabled;
			}
		}

		public override bool Checked
		{
			get
			{
				var link = DataModelView.SelectedLink;

				if (link == null)
					return false;

				return link.RelationshipConnector.RelationshipType == Core.RelationshipType.Referenced;
			}
		}

		protected override void Perform()
		{
			// Passes Referenced, matching the value Checked compares against.
			DataModelView.EditRelationshipType(RelationshipType.Referenced);
		}
	}

	public class DataModel2CommandDeleteRelationship : DataModel2CommandBase
	{
		public DataModel2CommandDeleteRelationship()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandDeleteRelationship;
		}

		protected override void Perform()
		{
			DataModelView.DeleteRelationship();
		}
	}

	public class DataModel2CommandDeleteAllRelationships : DataModel2CommandBase
	{
		public DataModel2CommandDeleteAllRelationships()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandDeleteAllRelationships;
		}

		protected override void Perform()
		{
			DataModelView.DeleteAllRelationships();
		}
	}

	public class DataModel2CommandResetAllPrimaryKeys : DataModel2CommandBase
	{
		public DataModel2CommandResetAllPrimaryKeys()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandResetAllPrimaryKeys;
		}

		protected override void Perform()
		{
			DataModelView.ResetAllPrimaryKeys();
		}
	}

	public class DataModel2CommandDeleteRelationshipAndForeignKeys : DataModel2CommandBase
	{
		public DataModel2CommandDeleteRelationshipAndForeignKeys()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandDeleteRelationshipAndForeignKeys;
		}

		protected override void Perform()
		{
			DataModelView.DeleteRelationshipWithForeignKeys();
		}
	}

	public class DataModel2CommandCreateMiniDimension : DataModel2CommandBase
	{
		public DataModel2CommandCreateMiniDimension()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandCreateMiniDimension;
		}
		public override bool Enabled
		{
			get
			{
				// Built from base.PopupEnabled rather than base.Enabled, and
				// CanConnectToNextPossibleFact must also return true.
				return base.PopupEnabled && CanConnectToNextPossibleFact();
			}
		}
		protected override void Perform()
		{
			DataModelView.CreateMiniDimension();
		}

		
	}

	public class DataModel2CommandCreateMiniDimensionWithOutrigger : DataModel2CommandBase
	{
		public DataModel2CommandCreateMiniDimensionWithOutrigger()
		{
			this.Descriptor = Localizable.Commands.DataModelCommandCreateMiniDimensionWithOutrigger;
		}

		public override bool Enabled
		{
			get
			{
				// Same gate as the plain mini-dimension command.
				return base.PopupEnabled && CanConnectToNextPossibleFact();
			}
		}

		protected override void Perform()
		{
			DataModelView.CreateMiniDimensionWithOutrigger();
		}
	}

	public class DataModel2CommandVerifyReferentialIntegrity : DataModel2CommandBase
	{
		public DataModel2CommandVerifyReferentialIntegrity()
		{
			this.Descriptor = Localizable.Commands.DatamodelCommandVerifyReferentialIntegrity;
		}

		private DatabaseInfo DbInfo
		{
			get
			{
				// Hard cast: any document base other than a DataModelDocument throws
				// InvalidCastException here.
				return ((DataModelDocument)DataModelDocumentBase).DbInfo;
			}
		}

		protected override void Perform()
		{
			try
			{
				// With no selected link the connector is null, and FindRelationship then compares
				// constraint names against null.
				var currentRelationship = DiagramViewDataModel.SelectedLink?.RelationshipConnector;

				// When no relationship matches, an ArgumentNullException carries the localized
				// message, and the catch below turns it into an error box.
				var relationship = FindRelationship(currentRelationship) 
					?? throw new ArgumentNullException(null, Localizable.Messages.NoSelectedRelationshipFound.Text);

				// IsReferentialIntegrityOK is evaluated against the document's DbInfo and selects
				// one of two localized verdict texts.
				var result = relationship.IsReferentialIntegrityOK(DbInfo)
					? Localizable.Messages.ReferentialIntegrityVerified_NoOrphanRecordsWereFoundInTheChildTable.Text
					: Localizable.Messages.ReferentialIntegrityVerificationFailed_ChildTableContainsValuesThatWereNotFoundInParentTable.Text;
				// The format takes ParentAlias as the first argument and the verdict text as the
				// second.
				InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.RelationshipP0P1.Text, relationship.ParentAlias, result));
			}
			catch (CPException ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
			catch (ArgumentNullException ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		private Selmerel.DataModel.DbRelationship FindRelationship(FlowDocumentItemRelationship currentRelationship)
		{
			// Matches on ConstraintName among the relationships of a freshly extracted data model,
			// and the first match wins; with a null current relationship the comparison is against
			// null.
			return DataModelDocumentBase.ExtractDataModel().Relationships
				.FirstOrDefault(rel => rel.ConstraintName == currentRelationship?.ConstraintName);
		}
	}

	public class DataModel2CommandGetOrphanRecords : DataModel2CommandBase
	{
		public DataModel2CommandGetOrphanRecords()
		{
			this.Descriptor = Localizable.Commands.DatamodelCommandGetOrphanRecords;
		}

		protected override void Perform()
		{
			NotYetImplemented();
		}
	}

	public class DataModel2CommandDeleteObject : DataModel2CommandBase
	{
		public DataModel2CommandDeleteObject()
		{
			this.Descriptor = Localizable.Commands.DatamodelCommandDeleteObject;
		}

		protected override void Perform()
		{
			NotYetImplemented();
		}
	}

	public class DataModel2CommandRefreshObject : DataModel2CommandBase
	{
		public DataModel2CommandRefreshObject()
		{
			this.Descriptor = Localizable.Commands.DatamodelCommandRefreshObject;
		}

		protected override void Perform()
		{
			NotYetImplemented();
		}
	}

	public class DataModel2Find : DataModel2CommandBase
	{
		public DataModel2Find()
		{
			this.Descriptor = Localizable.Commands.DatamodelFind;
			var image = IconManager.GetImage(Localizable.Images.Find16_Image);
			MenuImage = image;
			ToolbarImage = image;
		}
		
		protected override void Perform()
		{
			NotYetImplemented();
		}
	}

    /// <summary>
    /// Perform only sets the view's default link mode to Containment; the image is the
    /// identifying-relationship icon.
    /// </summary>
    public class DatamodelCommandEnableContainmentLinking : DatamodelCommandToggleDrag
    {
        public DatamodelCommandEnableContainmentLinking()
        {
            this.Descriptor = Localizable.Commands.DataModelCommandEnableContainmentLinking;
            var image = IconManager.GetImage(Localizable.Images.DataModelIdentifyingRelationship);

            MenuImage = image;
            ToolbarImage = image;
        }
        protected override void Perform()
        {
            DataModelView.LinkModeDefault = LinkMode.Containment;
           
        }
    }
}
