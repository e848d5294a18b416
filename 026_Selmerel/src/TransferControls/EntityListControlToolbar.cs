/*
 * Defines toolbar commands that act on an EntityListControl, plus a builder that puts them on its
 * toolbar. Each command holds a reference to the control, and its Perform forwards to SelectAll or
 * DeselectAll. The builder creates one of each command, sets that reference and adds both to the
 * toolbar's command links.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// The base Perform does nothing. EntityListControl must be set before a derived Perform runs,
    /// because those overrides call it without a null check.
    /// </summary>
    public class EntityListControlCommandBase : CommandBase
    {
        #region Constructors

        public EntityListControlCommandBase()
        {
            Category = "Entity List";
        }

        #endregion

        #region Properties

        public EntityListControl EntityListControl { get; set; }

        #endregion

        #region Overridden Methods

        protected override void Perform()
        {
        }

        #endregion
    }

    public class EntityListControlCommandSelectAll : EntityListControlCommandBase
    {
        public EntityListControlCommandSelectAll()
        {
            Descriptor = Localizable.Commands.DataModelEntitySelectAll;
            // The same image serves both the toolbar button and the menu entry.
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.SelectAll16);
        }

        protected override void Perform()
        {
            EntityListControl.SelectAll();
        }
    }

    public class EntityListControlCommandDeselectAll : EntityListControlCommandBase
    {
        public EntityListControlCommandDeselectAll()
        {
            Descriptor = Localizable.Commands.DataModelEntityDeselectAll;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.DeselectAll16);
        }

        protected override void Perform()
        {
            EntityListControl.DeselectAll();
        }
    }

    internal class EntityListControlToolbarBuilder : ToolBarBuilderBase
    {
        /// <summary>
        /// Creates new command instances on each call and binds each one to the given control
        /// through its initializer, select-all before deselect-all.
        /// </summary>
        public void BuildToolbar(ToolBar toolbar, EntityListControl control)
        {
            AddLink(toolbar.CommandLinks, new EntityListControlCommandSelectAll { EntityListControl = control });
            AddLink(toolbar.CommandLinks, new EntityListControlCommandDeselectAll { EntityListControl = control });
        }
    }
}
