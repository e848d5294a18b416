/*
 * Defines the add, remove and edit commands for the database connection map toolbar, each with a
 * localized descriptor and a shared toolbar and menu icon. All three read only the first item of
 * the control's grid: Add is enabled while that map has no NewInfo, while Remove and Edit are
 * enabled only once it has one, so Add is never enabled together with the other two. Perform hands
 * the same first map to the matching method on Control.
 */
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    class DbConnectionMapsCommandAdd : DbConnectionMapsCommandsBase
    {
        public DbConnectionMapsCommandAdd() : base()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.DbConnectionMapsCommandAdd;

            var image = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Add);

            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled
        {
            get
            {
                // Items.Count is checked first so an empty grid disables the command before
                // Items[0] is read.
                return Control.dataGridView.Items.Count > 0 && (Control.dataGridView.Items[0] as Selmerel.Core.DatabaseInfoMap).NewInfo == null;
            }
        }

        protected override void Perform()
        {
            // Perform acts on the first grid row, the same item Enabled checked.
            Control.AddMap(Control.dataGridView.Items[0] as Selmerel.Core.DatabaseInfoMap);
        }
    }

    class DbConnectionMapsCommandRemove : DbConnectionMapsCommandsBase
    {
        public DbConnectionMapsCommandRemove() : base()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.DbConnectionMapsCommandRemove;

            var image = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Remove);

            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled
        {
            get
            {
                // Same test as Edit, so Remove and Edit are always enabled and disabled together.
                return Control.dataGridView.Items.Count > 0 && (Control.dataGridView.Items[0] as Selmerel.Core.DatabaseInfoMap).NewInfo != null;
            }
        }

        protected override void Perform()
        {
            // Delegates to Control, which decides how the map's new connection is cleared.
            Control.RemoveMap(Control.dataGridView.Items[0] as Selmerel.Core.DatabaseInfoMap);
        }
    }

    class DbConnectionMapsCommandEdit : DbConnectionMapsCommandsBase
    {
        public DbConnectionMapsCommandEdit() : base()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.DbConnectionMapsCommandEdit;

            var image = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Edit);

            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled
        {
            get
            {
                return Control.dataGridView.Items.Count > 0 && (Control.dataGridView.Items[0] as Selmerel.Core.DatabaseInfoMap).NewInfo != null;
            }
        }

        protected override void Perform()
        {
            // The map is passed unchanged; Control opens the edit for it.
            Control.EditMap(Control.dataGridView.Items[0] as Selmerel.Core.DatabaseInfoMap);
        }
    }
}
