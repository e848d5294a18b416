/*
 * Expands every node in the data model browser tree and then calls EnsureVisible on the tree.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModelBrowserExpandAll : DataModelBrowserCommandBase
    {
        public DataModelBrowserExpandAll()
        {
            Descriptor = Localizable.Commands.DiagramCommandExpandAll;
            var image = IconManager.GetImage(Localizable.Images.ExpandAll16);
            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Uses the inherited check (browser control and view exist) rather than this
                // class's Enabled.
                return base.Enabled;
            }
        }

        public override bool Enabled
        {
            get
            {
                // True as soon as the tree has a node collection, even an empty one.
                return BrowserBaseControl?.Tree?.Nodes is not null;
            }
        }

        protected override void Perform()
        {
            BrowserBaseControl.Tree.ExpandAll();
            BrowserBaseControl.Tree.EnsureVisible();
        }
    }
}
