/*
 * Adapts a WPF Menu to the ISelmerelMenuBar contract, holding its command links, modes, key, texts
 * and docking settings as plain properties. The docking, reset and invalidation methods have empty
 * bodies, so setting Position, DockedRow or the Can* flags changes no layout by itself.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers.Collections;

namespace Selmerel.UserInterface.WPFWrappers.BarControls
{
    public class WPFMenuBar : System.Windows.Controls.Menu, ISelmerelMenuBar
    {
        /// <summary>
        /// Each bar creates its own link collection once, and DefaultCommandLinks hands out this
        /// same object.
        /// </summary>
        public ISelmerelBarCommandLinkCollection CommandLinks { get; } = new WPFBarCommandLinkCollection();
        public ISelmerelBarModeCollection Modes { get; } = new WPFBarModeCollection();

        /// <summary>
        /// The parameterless constructor leaves Key null.
        /// </summary>
        public WPFMenuBar(string key)
        {
            Key = key;
        }

        public WPFMenuBar()
        {
        }

        /// <summary>
        /// Because this returns CommandLinks itself, links added through either property end up in
        /// one collection.
        /// </summary>
        public ISelmerelBarCommandLinkCollection DefaultCommandLinks
        {
            get
            {
                return CommandLinks;
            }
        }

        public SelmerelDefaultableBoolean CanClose { get; set; }
        public SelmerelDefaultableBoolean CanDrag { get; set; }
        public SelmerelDefaultableBoolean CanFloat { get; set; }
        public SelmerelDefaultableBoolean CanDockHostBottom { get; set; }
        public SelmerelDefaultableBoolean CanDockHostLeft { get; set; }
        public SelmerelDefaultableBoolean CanDockHostRight { get; set; }
        public SelmerelDefaultableBoolean CanDockHostTop { get; set; }
        public SelmerelDefaultableBoolean HasOptionsButton { get; set; }
        public SelmerelDockableToolBarPosition Position { get; set; }

        /// <summary>
        /// Has no effect; the position, row and column arguments are not stored.
        /// </summary>
        public void DockTo(SelmerelDockableToolBarPosition position, int dockedRow, int dockedColumn, bool requiresNewRow)
        {
        }

        public void Reset()
        {
        }

        public void Invalidate(SelmerelInvalidationLevels levels, SelmerelInvalidationTypes types)
        {
        }

        public void Invalidate()
        {
        }

        /// <summary>
        /// Forwards to the inherited UIElement.UpdateLayout, which runs any pending measure and
        /// arrange pass synchronously.
        /// </summary>
        void ISelmerelDockableToolBar.UpdateLayout()
        {
            UpdateLayout();
        }

        public ISelmerelDockableToolBar UiDockableToolBar { get; set; }
        public bool Active { get; set; }
        public bool AutoShowForMode { get; set; }
        public int DockedColumn { get; set; }
        public int DockedRow { get; set; }
        public string Key { get; set; }
        public string Text { get; set; }
        public string TitleBarText { get; set; }
    }
}
