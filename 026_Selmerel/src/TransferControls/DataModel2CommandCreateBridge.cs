using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;


namespace Selmerel.TransferControls;

/// <summary>
/// Create Bridge Command
/// </summary>
internal class DataModel2CommandCreateBridge : DataModel2CommandBase
{
	/// <summary>
	/// Set by Perform from the dialog; subclasses read them after calling base.Perform.
	/// </summary>
	protected string SelectedEntityName;
	protected string UnSelectedEntityName;
    public DataModel2CommandCreateBridge()
    {
        Descriptor = Localizable.Commands.DatamodelCreateBridge;
        ToolbarImage = MenuImage = null;
    }

    /// <summary>
    /// Returns true if command is enabled for current context (selected actions)
    /// </summary>
    public override bool PopupEnabled => base.PopupEnabled && IsManyToManyRelationshipAndIdentifying();

    /// <summary>
    /// Implements logic for creating bridge table for selected many to many relationship
    /// </summary>
    protected override void Perform()
    {
        // The selected action's parent entities; the enable check makes sure there are exactly
        // two, First and Last.
        var relatedEntities = GetRelatedEntityName().ToArray();
        var choosePopUpFrom = new FormChooseBridgeGroupingOptionWpf()
        {
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
        };
        choosePopUpFrom.SetRadioButtonText(relatedEntities.First(),
            relatedEntities.Last());

        choosePopUpFrom.ShowDialog();

        // Cancelling leaves both names unchanged, so they may still hold values from an earlier
        // run.
        if (choosePopUpFrom.DialogResult.Value == false) return;

		SelectedEntityName = choosePopUpFrom.SelectedEntityName;
		UnSelectedEntityName = choosePopUpFrom.UnSelectedEntityName;

    }

    /// <summary>
    /// Determines whether selected action is many to many relationship and is identifying
    /// </summary>
    /// <returns>True if the selected action is many to many relationship and is identifying otherwise returns false</returns>
    private bool IsManyToManyRelationshipAndIdentifying()
    {
        // Relationships where the selected action is the child; only the first selected name is
        // used.
        var relationships = DataModelDocumentBase.Relationships
                             .FindAll(e => e.ChildActionName == SelectedActionNames[0]);

        // Exactly two parents are required, as for a many-to-many middle entity.
        if (relationships.Count != 2) return false;

        // Neither relationship may be one-to-one; the identifying flag itself is not checked.
        return relationships.All(r => r.RelationshipType != RelationshipType.OneToOne);
    }

    /// <summary>
    /// Get related entities of selected action
    /// </summary>
    /// <returns>Array containing information about entities related to selected actions</returns>
    private IEnumerable<string> GetRelatedEntityName() =>
        DataModelDocumentBase.Relationships.FindAll
            (e => e.ChildActionName == SelectedActionNames[0])
            .Select(rel => rel.ParentActionName);
}
