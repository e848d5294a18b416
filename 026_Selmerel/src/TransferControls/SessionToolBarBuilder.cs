/*
 * Supplies the session category and localized caption for the diagram toolbar builder's popup menu
 * and returns that menu from BuildSessionMenu.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    public class SessionToolbarBuilder : DiagramToolbarBuilder
    {
        /// <summary>
        /// Null whenever the IDE's selected document is not a session window.
        /// </summary>
        private DocumentWindowSession DocumentWindow => IdeManager.Instance.SelectedDocument as DocumentWindowSession;

        protected override string PopupCategory => "Session";

        protected override string PopupText => Localizable.Strings.Session;

        public ToolBarPopupButtonCommand BuildSessionMenu()
        {
            var coreMenu = BuildMenu();
            var links = coreMenu.DefaultCommandLinks;

            return coreMenu;
        }

        private void AddDataflowCommands(BarCommandLinkCollection links)
        {
            AddLink(links, "Session.RunSession", true);

        }

        /// <summary>
        /// Overrides the base toolbar construction without calling it, so no toolbar items are
        /// added here.
        /// </summary>
        public override void BuildToolbar(Selmerel.UserInterface.Interfaces.BarControls.ISelmerelToolBar toolBar, DiagramViewBaseWPF diagram)
        {
        }
    }

}
