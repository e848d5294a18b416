/*
 * Adapts a WPF ToolBar to ISelmerelToolBar: link collections are built with callbacks that add
 * controls through MenuControlFactory and clear Items. On each render size change it switches
 * between the default template, which has the overflow arrow, and a plain horizontal StackPanel
 * template without it, depending on whether the content fits. Name, Width, Height, TabIndex and
 * SizeChanged are redeclared here and hide the inherited WPF members.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces;

namespace Selmerel.UserInterface.WPFWrappers.BarControls
{
    public class WPFToolbar : ToolBar, ISelmerelToolBar
    {
        private ISelmerelBarManager _BarManager;
        public bool ResizeOverflowEnabled { get; set; } = true;

        public WPFToolbar()
        {
            // Locking the toolbar in its tray keeps it from being dragged to another band.
            ToolBarTray.SetIsLocked(this, true);

            // Both collections are handed the same AddToolbarButton and Clear callbacks, tying
            // them to this toolbar's Items.
            CommandLinks = new WPFBarCommandLinkCollection(AddToolbarButton, Clear);
            DefaultCommandLinks = new WPFBarCommandLinkCollection(AddToolbarButton, Clear);
            // Continue lets Tab move through the toolbar's items and then on to the next control
            // outside it.
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
        }

        // Store a reference to the default toolbar template
        private ControlTemplate DefaultTemplate { get; set; }

        /// <summary>
        /// Runs on each size change; e.g. children wanting 80, 120 and 90 (290 total) in a 250-wide
        /// toolbar restore the default template, while a 300-wide one gets the arrow-less template
        /// unless items already overflow.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            if (!ResizeOverflowEnabled)
            {
                // With resize overflow disabled, the arrow-less template is reapplied on every
                // size change.
                HideOverflowArrow();  // hide and do not size to fit toolbar
                return;
            }

            // Store the default toolbar template if not set
            if (DefaultTemplate == null)
            {
                // The first template seen is kept so it can be restored after HideOverflowArrow
                // has replaced it.
                DefaultTemplate = Template;
            }

            //If the width of the content is greater than the width of the toolbar, 
            //show the overflow tray with children items.
            if ((VisualTreeHelper.GetChild(this, 0) is FrameworkElement itemsControl && GetContentWidth(itemsControl) > ActualWidth) || HasOverflowItems)
            {
                // Reset to default template to ensure items are visible
                Template = DefaultTemplate;
            }
            else
            {
                // Otherwise hide the arrow.
                HideOverflowArrow();
            }
        }

        /// <summary>
        /// This sets the class's own Name property, which hides FrameworkElement.Name, so the WPF
        /// element name stays unset.
        /// </summary>
        public WPFToolbar(string name) : this()
        {
            Name = name;
        }

        // The arrow-less StackPanel is arranged to the toolbar width, so sum its children's desired widths.
        private static double GetContentWidth(FrameworkElement element)
        {
            if (!(element is StackPanel panel))
            {
                // For the default template's root, its ActualWidth is compared as is.
                return element.ActualWidth;
            }

            double width = 0;
            // E.g. three children wanting 40, 60 and 75 give 175; visual children that are not
            // UIElements add nothing.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(panel); i++)
            {
                if (VisualTreeHelper.GetChild(panel, i) is UIElement child)
                {
                    width += child.DesiredSize.Width;
                }
            }
            return width;
        }

        private void HideOverflowArrow()
        {
            //Remove Arrow.
            var template = new ControlTemplate(typeof(ToolBar));
            var factory = new FrameworkElementFactory(typeof(StackPanel));
            factory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            // The StackPanel becomes the items host, so the same Items appear in one horizontal
            // row with no overflow panel or arrow.
            factory.SetValue(StackPanel.IsItemsHostProperty, true);
            // A resource reference lets the background follow ToolBarBackgroundColor if that
            // resource changes or is defined later.
            factory.SetResourceReference(StackPanel.BackgroundProperty, "ToolBarBackgroundColor");
            template.VisualTree = factory;
            Template = template;
        }

        #region ISelmerelToolBar Implementation

        public ISelmerelToolBar UiToolBar { get; set; }
        public string Key { get; set; }
        public ISelmerelBarCommandLinkCollection CommandLinks { get; set; }
        public ISelmerelBarCommandLinkCollection DefaultCommandLinks { get; set; }

        public void Clear()
        {
            Items.Clear();
        }

        public void AddToolbarButton(ISelmerelBarCommandLink link)
        {
            // Creating the control for the link is left to MenuControlFactory, with this toolbar
            // as the target.
            MenuControlFactory.AddSingleLink(this, link);
        }

        /// <summary>
        /// Visible, Enabled and Text are stored values only and are not tied to Visibility,
        /// IsEnabled or the items.
        /// </summary>
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public string Name { get; set; }
        public int TabIndex { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// True when called from a thread other than the one owning this toolbar's Dispatcher.
        /// </summary>
        public bool InvokeRequired => !Dispatcher.CheckAccess();
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// The setter only stores the reference in _BarManager.
        /// </summary>
        public ISelmerelBarManager BarManager
        {
            get
            {
                return _BarManager;
            }
            set
            {
                _BarManager = value;
            }
        }

        public void Hide()
        {
        }

        public void Invalidate(bool invalidateChildren)
        {
        }

        public void Invalidate(SelmerelInvalidationLevels levels, SelmerelInvalidationTypes types)
        {
        }

        public void Invalidate()
        {
        }

        public void Invoke(Action action)
        {
        }

        public void Refresh()
        {
        }

        public void SendToBack()
        {
        }

        public void Show()
        {
        }
        #endregion

        public event EventHandler<SelmerelBarCommandLinkEventArgs> CommandClick;
        public new event EventHandler Click;
        /// <summary>
        /// Subscribing through a WPFToolbar reference reaches this plain event, not the routed
        /// FrameworkElement.SizeChanged.
        /// </summary>
        public new event EventHandler SizeChanged;
    }
}
