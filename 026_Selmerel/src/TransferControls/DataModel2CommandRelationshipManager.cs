/*
 * Opens the relationship manager for all entities in the data-model diagram. The command is
 * enabled only when the document has at least one relationship and the base class also enables it.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModel2CommandRelationshipManager : DataModel2CommandBase
    {
        public DataModel2CommandRelationshipManager()
        {
            Descriptor = Commands.DataModelCommandRelationshipManager;
            MenuImage = ToolbarImage = IconManager.GetImage(Images.RelationshipManager);
        }

        /// <summary>
        /// A null Document or Relationships makes the lifted comparison false, which disables the
        /// command.
        /// </summary>
        public override bool Enabled => Document?.Relationships?.Count > 0 && base.Enabled;

        protected override void Perform()
        {
            DiagramViewDataModel.ManageAllEntities();
        }
    }
}
