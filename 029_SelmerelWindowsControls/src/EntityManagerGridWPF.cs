/*
 * A grid that shows the entity-manager context menu and raises an event asking for an entity's
 * relationships to be shown. ShowRelationshipsFromEntityArgs carries the entity's Guid and whether
 * child or parent relationships are wanted.
 */
using Selmerel.IDE;
using System;

namespace Selmerel.WindowsControls
{
    public class EntityManagerGridWPF : AdvancedDataGridViewWPF
    {
        public event EventHandler<ShowRelationshipsFromEntityArgs> ShowRelationshipsFromEntity;

        public EntityManagerGridWPF()
        {
        }

        /// <summary>
        /// The delete entry follows DisplayDeleteCommand and the URL-copy entry is always
        /// requested; the menu is registered with the IDE bar manager before the base class
        /// displays the popup.
        /// </summary>
        public override void ShowPopupMenu()
        {
            var popupMenuBuilder = new EntityManagerPopupMenuBuilder();
            var entityManagerPopupMenu = popupMenuBuilder.BuildGridContextMenu(DisplayDeleteCommand, true);
            IdeManager.Instance.BarManager.PopupMenus.Add(entityManagerPopupMenu);
            base.ShowPopupMenu();
        }

        /// <summary>
        /// When no handler is subscribed, nothing happens; isChild defaults to true.
        /// </summary>
        public void RaiseShowRelationshipsFromEntity(Guid value, bool isChild = true)
        {
            ShowRelationshipsFromEntity?.Invoke(this, new ShowRelationshipsFromEntityArgs(value, isChild));
        }
    }

    public class ShowRelationshipsFromEntityArgs : EventArgs
    {
        public ShowRelationshipsFromEntityArgs(Guid value, bool isChild = true)
        {
            Value = value;
            this.isChild = isChild;
        }

        public Guid Value { get; set; }
        public bool isChild { get; set; }
    }
}
