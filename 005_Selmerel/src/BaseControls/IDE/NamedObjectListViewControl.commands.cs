/*
 * List view commands that forward Add, Edit and Delete to a NamedObjectListViewControl held in
 * their Context property. The base class sets the category, and where a subclass doesn't override
 * Perform it calls NotYetImplemented. Edit and Delete are enabled only while the control has a
 * selected item.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Selmerel.IDE;
using static Selmerel.Localization.Localizable;

namespace Selmerel.BaseControls.IDE
{
    public class NamedObjectListViewCommandBase : CommandBase
    {
        /// <summary>
        /// Must be assigned before Perform or the Enabled overrides run, since both dereference it.
        /// </summary>
        public NamedObjectListViewControl Context { get; set; }

        public NamedObjectListViewCommandBase()
        {
            Category = "List View";
        }

        protected override void Perform()
        {
            NotYetImplemented();
        }
    }

    public class NamedObjectListViewCommandAdd : NamedObjectListViewCommandBase
    {
        public NamedObjectListViewCommandAdd()
            : base()
        {
            Descriptor = Commands.DatamodelBrowserAddNewSyncSetting;
            // Menu and toolbar share one image, looked up by name from the icon manager.
            MenuImage = ToolbarImage = WindowsControls.IconManager.GetImage( "NameValueParser");
        }
        protected override void Perform()
        {
            Context.Add();
        }
    }

    public class NamedObjectListViewCommandEdit : NamedObjectListViewCommandBase
    {
        public NamedObjectListViewCommandEdit()
            : base()
        {
            Descriptor = Commands.DatamodelBrowserEditSyncSetting;
            MenuImage = ToolbarImage = WindowsControls.IconManager.GetImage( Images.Edit16 );
        }

        /// <summary>
        /// Editing needs a current item, so the command is disabled while Selected is null.
        /// </summary>
        public override bool Enabled { get { return Context.Selected != null; } }

        protected override void Perform()
        {
            Context.Edit();
        }
    }

    public class NamedObjectListViewCommandDelete : NamedObjectListViewCommandBase
    {
        public NamedObjectListViewCommandDelete()
            : base()
        {
            Descriptor = Commands.DatamodelBrowserDeleteSyncSetting;
            MenuImage = ToolbarImage = WindowsControls.IconManager.GetImage(Images.DeleteIcon);
        }
        /// <summary>
        /// Deleting likewise needs a selected item.
        /// </summary>
        public override bool Enabled { get { return Context.Selected != null; } }

        protected override void Perform()
        {
            Context.Delete();
        }
    }
}
