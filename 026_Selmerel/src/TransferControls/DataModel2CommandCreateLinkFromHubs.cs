/*
 * Creates a link entity that joins the selected hub entities. The link is added to a raw vault
 * entity creator and the change is applied to the data model document.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.DataVault;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Linq;

namespace Selmerel.TransferControls
{
    class DataModel2CommandCreateLinkFromHubs : DataModelGeneralCommandBase
    {
        public DataModel2CommandCreateLinkFromHubs()
        {
            Descriptor = Localizable.Commands.DataModelCommandCreateLinkFromHubs;
            var icon = IconManager.GetImage(Localizable.Images.LinkStraight16);
            ToolbarImage = MenuImage = icon;
        }

        protected override void Perform()
        {
            var creator = new RawVaultEntityCreator(DataModelDocument, "Create Link from Hubs");

            var selectedActions = SelectedActions.ToList();

            // The link name comes from the last selected action's name, with the hub name addition
            // replaced by the link name addition. For example, "Customer_Hub" with additions "Hub"
            // and "Link" becomes "Customer_Link".
            string entityName = selectedActions.Last().Name.Replace(
                $"{creator.Options.HubNameAddition}", 
                $"{creator.Options.LinkNameAddition}");
            
            creator.AddLink(selectedActions, entityName);
            // Apply runs after AddLink and commits the queued link.
            creator.Apply();
        }
    }
}
