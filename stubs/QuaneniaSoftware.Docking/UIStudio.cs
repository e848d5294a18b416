// Stand-in for QuaneniaSoftware UIStudio (WinForms bars, docking, navigation bar, tab strip), written from the calls this product makes; not the vendor's code.
#pragma warning disable WFO1000
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuaneniaSoftware.Drawing;

namespace QuaneniaSoftware.UIStudio
{
    internal static class UIStudioNamespace { }
}

namespace QuaneniaSoftware.UIStudio.Common
{
    internal static class CommonNamespace { }
}

namespace QuaneniaSoftware.UIStudio.Bars
{
    internal static class BarsNamespace { }
}

namespace QuaneniaSoftware.UIStudio.Bar
{
    public enum BarComboBoxCommandStyle { DropDown, DropDownList }

    public class BarCommandLinkEventArgs : EventArgs
    {
        public BarCommandLinkEventArgs(BarCommandLink commandLink) { CommandLink = commandLink; }
        public BarCommandLink CommandLink { get; }
    }

    public class BarCommand
    {
        public BarCommand() { }
        public BarCommand(string category, string name, string text, int imageIndex) { Category = category; Name = name; Text = text; ImageIndex = imageIndex; }
        public string Category { get; set; }
        public string Name { get; set; }
        public string FullName => Category + "." + Name;
        public string Text { get; set; }
        public int ImageIndex { get; set; }
        public object Image { get; set; }
        public bool Enabled { get; set; } = true;
        public bool ToolTipEnabled { get; set; }
        public string ToolTipText { get; set; }
        public event EventHandler<BarCommandLinkEventArgs> Click;
        public BarCommandLink CreateCommandLink() => new BarCommandLink(this);
    }

    public class BarButtonCommand : BarCommand
    {
        public BarButtonCommand() { }
        public BarButtonCommand(string category, string name, string text, int imageIndex) : base(category, name, text, imageIndex) { }
    }

    public class BarComboBoxCommand : BarCommand
    {
        private int _selectedIndex = -1;
        public BarComboBoxCommand() { }
        public BarComboBoxCommand(string category, string name, string text, int imageIndex) : base(category, name, text, imageIndex) { }
        public BarComboBoxCommandStyle Style { get; set; }
        public List<object> Items { get; } = new List<object>();
        public string ControlValue { get; set; }
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value) return;
                _selectedIndex = value;
                ControlValue = value >= 0 && value < Items.Count ? Items[value]?.ToString() : null;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public event EventHandler SelectedIndexChanged;
    }

    public class BarTextBoxCommand : BarCommand
    {
        private string _controlValue;
        public BarTextBoxCommand(string category, string name, string text) : base(category, name, text, -1) { }
        public BarTextBoxCommand(string category, string name, string text, int imageIndex) : base(category, name, text, imageIndex) { }
        public int Width { get; set; }
        public string ControlValue
        {
            get => _controlValue;
            set { if (_controlValue == value) return; _controlValue = value; ControlValueChanged?.Invoke(this, EventArgs.Empty); }
        }
        public event EventHandler ControlValueChanged;
    }

    public class BarPopupButtonCommand : BarCommand
    {
        public BarPopupButtonCommand(string category, string name, string text, int imageIndex) : base(category, name, text, imageIndex) { }
        public BarCommandLinkCollection DefaultCommandLinks { get; } = new BarCommandLinkCollection();
    }

    public class BarCommandCollection : Collection<BarCommand>
    {
        public BarCommand this[string fullName] => this.FirstOrDefault(c => c.FullName == fullName);
        public bool Contains(string fullName) => this[fullName] != null;
    }

    public class BarCommandLink
    {
        public BarCommandLink(BarCommand command) { CommandCore = command; }
        public BarCommand CommandCore { get; }
        public bool BeginAGroup { get; set; }
        public bool Enabled { get => CommandCore?.Enabled ?? false; set { if (CommandCore != null) CommandCore.Enabled = value; } }
        public string Text { get; set; }
        public BarCommandLink Clone() => (BarCommandLink)MemberwiseClone();
    }

    public class BarCommandLinkCollection : Collection<BarCommandLink>
    {
        public BarCommandLink this[string fullName] => this.FirstOrDefault(l => l.CommandCore?.FullName == fullName);
    }

    public class PopupMenu
    {
        public PopupMenu(string key) { Key = key; }
        public string Key { get; }
        public BarCommandLinkCollection CommandLinks { get; } = new BarCommandLinkCollection();
        public void Show(Point screenLocation) { }
    }

    public class PopupMenuCollection : Collection<PopupMenu>
    {
        public PopupMenu this[string key] => this.FirstOrDefault(m => m.Key == key);
        public bool Contains(string key) => this[key] != null;
    }

    public class ToolBar : Control
    {
        public BarManager BarManager { get; set; }
        public BarCommandLinkCollection CommandLinks { get; } = new BarCommandLinkCollection();
        public BarRenderer Renderer { get; set; }
    }

    public class DockableToolBar : ToolBar
    {
        public bool Active { get; set; }
        public int DockedRow { get; set; }
        public int DockedColumn { get; set; }
    }

    public class DockableToolBarCollection : Collection<DockableToolBar>
    {
        public DockableToolBar this[string text] => this.FirstOrDefault(t => t.Text == text);
    }

    public class BarManager : Component
    {
        public BarManager() { }
        public BarManager(IContainer container) { container?.Add(this); }
        public BarCommandCollection Commands { get; } = new BarCommandCollection();
        public PopupMenuCollection PopupMenus { get; } = new PopupMenuCollection();
        public DockableToolBarCollection DockableToolBars { get; } = new DockableToolBarCollection();
        public ToolBar MenuBar { get; set; }
        public BarRenderer Renderer { get; set; }
        public ContainerControl HostContainerControl { get; set; }
        public bool BuiltInCustomizeDialogEnabled { get; set; } = true;
        public bool CustomizeEnabled { get; set; } = true;
        public bool QuickCustomizeEnabled { get; set; } = true;
        public XmlDocument DifferentialBarLayoutData { get; set; }
        public void ResetDockableToolBarLayout() => DifferentialBarLayoutData = null;
        public void SetAsBaselineLayout() { }
    }

    public class BarDockArea : Control
    {
        public BarManager BarManager { get; set; }
    }

    public class BarRenderer
    {
        public Color BarDefaultAlternateForeColor { get; set; }
        public Color BarDefaultDisabledForeColor { get; set; }
        public Font BarDefaultFont { get; set; }
        public Color BarDefaultForeColor { get; set; }
        public Color DecorationDarkColor { get; set; }
        public Color DecorationLightColor { get; set; }
        public BackgroundFill DockAreaBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public QuaneniaSoftware.Drawing.Padding DockableToolBarDockedPadding { get; set; }
        public QuaneniaSoftware.Drawing.Padding DockableToolBarFloatingPadding { get; set; }
        public QuaneniaSoftware.Drawing.Padding DockableToolBarFloatingTitleBarPadding { get; set; }
        public BackgroundFill MenuDefaultAddRemoveButtonsColumnBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill MenuDefaultBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public SimpleBorder MenuDefaultBorder { get; set; } = new SimpleBorder();
        public BackgroundFill MenuDefaultCommandLinkCheckedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public SimpleBorder MenuDefaultCommandLinkCheckedBorder { get; set; } = new SimpleBorder();
        public BackgroundFill MenuDefaultCommandLinkHotBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public SimpleBorder MenuDefaultCommandLinkHotBorder { get; set; } = new SimpleBorder();
        public BackgroundFill MenuDefaultCommandLinkHotPressedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public SimpleBorder MenuDefaultCommandLinkHotPressedBorder { get; set; } = new SimpleBorder();
        public BackgroundFill MenuDefaultImageColumnBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill MenuDefaultLabelLinkBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill ToolBarDefaultBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill ToolBarDefaultCommandLinkCheckedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public SimpleBorder ToolBarDefaultCommandLinkCheckedBorder { get; set; } = new SimpleBorder();
        public BackgroundFill ToolBarDefaultCommandLinkHotBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public SimpleBorder ToolBarDefaultCommandLinkHotBorder { get; set; } = new SimpleBorder();
        public BackgroundFill ToolBarDefaultCommandLinkHotPressedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public SimpleBorder ToolBarDefaultCommandLinkHotPressedBorder { get; set; } = new SimpleBorder();
        public BackgroundFill ToolBarDefaultCommandLinkSelectedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public SimpleBorder ToolBarDefaultCommandLinkSelectedBorder { get; set; } = new SimpleBorder();
        public Color ToolBarDefaultFloatingBackColor { get; set; }
        public SimpleBorder ToolBarDefaultFloatingBorder { get; set; } = new SimpleBorder();
        public BackgroundFill ToolBarDefaultFloatingTitleBarBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Font ToolBarDefaultFloatingTitleBarFont { get; set; }
        public BackgroundFill ToolBarDefaultOptionsButtonBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill ToolBarDefaultOptionsButtonHotBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill ToolBarDefaultOptionsButtonPressedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public int ToolBarImageMargin { get; set; }
    }

    public class VisualStudio2002BarRenderer : BarRenderer { }
    public class MetroLightBarRenderer : VisualStudio2002BarRenderer { }
}

namespace QuaneniaSoftware.UIStudio.Dock
{
    public enum DocumentMdiStyle { Standard, TabbedMdi }

    public class TabbedMdiWindowEventArgs : EventArgs { }
    public class TabbedMdiWindowClosingEventArgs : CancelEventArgs { }

    public class DocumentWindow : ContainerControl
    {
        public string FileName { get; set; }
        public string ToolTipText { get; set; }

        public event EventHandler<TabbedMdiWindowEventArgs> Initializing;
        public event EventHandler<TabbedMdiWindowEventArgs> Closed;

        /// <summary>Raised when the window is first shown in its tab.</summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            Initializing?.Invoke(this, new TabbedMdiWindowEventArgs());
        }

        /// <summary>Takes the window out of its tab and raises Closed.</summary>
        public void Close()
        {
            Parent?.Controls.Remove(this);
            OnClosed(new TabbedMdiWindowEventArgs());
        }

        /// <summary>Raised by the host's tabbed MDI when the window's tab closes.</summary>
        protected virtual void OnClosed(TabbedMdiWindowEventArgs e) { Closed?.Invoke(this, e); }
    }

    public class DockRenderer
    {
        public BackgroundFill AutoHideTabSelectedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Color AutoHideTabSelectedBorderColor { get; set; }
        public Font AutoHideTabSelectedFont { get; set; }
        public Color AutoHideTabSelectedForeColor { get; set; }
        public BackgroundFill AutoHideTabStripPanelBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill AutoHideTabUnselectedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Font AutoHideTabUnselectedFont { get; set; }
        public Color AutoHideTabUnselectedForeColor { get; set; }
        public BackgroundFill DockContainerBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Color DockContainerTitleBarActiveButtonHotGlyphColor { get; set; }
        public Color DockContainerTitleBarActiveButtonHotPressedGlyphColor { get; set; }
        public Color DockContainerTitleBarActiveButtonNormalGlyphColor { get; set; }
        public Color DockContainerTitleBarActiveForeColor { get; set; }
        public Color DockContainerTitleBarActiveGripperColor { get; set; }
        public Border DockContainerTitleBarButtonHotBorder { get; set; } = new SimpleBorder();
        public BackgroundFill DockContainerTitleBarButtonHotPressedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Border DockContainerTitleBarButtonHotPressedBorder { get; set; } = new SimpleBorder();
        public Font DockContainerTitleBarFont { get; set; }
        public Color DockContainerTitleBarInactiveForeColor { get; set; }
        public Color DockContainerTitleBarInactiveGripperColor { get; set; }
        public BackgroundFill DockObjectSplitterBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public int SplitterExtent { get; set; }
        public BackgroundFill TabbedMdiRootContainerBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Color TabbedMdiRootContainerInnerBorderColor { get; set; }
        public Color AutoHideSplitterBorderBaseColor { get; set; }
        public BackgroundFill DockContainerTitleBarActiveBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Border DockContainerTitleBarActiveBorder { get; set; } = new SimpleBorder();
        public BackgroundFill DockContainerTitleBarButtonHotBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Border DockContainerTitleBarButtonNormalBorder { get; set; } = new SimpleBorder();
        public BackgroundFill DockContainerTitleBarInactiveBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Border DockContainerTitleBarInactiveBorder { get; set; } = new SimpleBorder();
        public Color DockContainerTitleBarInactiveButtonHotGlyphColor { get; set; }
        public Color DockContainerTitleBarInactiveButtonHotPressedGlyphColor { get; set; }
        public Color DockContainerTitleBarInactiveButtonNormalGlyphColor { get; set; }
        public int DockContainerTitleBarPadding { get; set; }
        public Color TabbedMdiRootContainerOuterBorderColor { get; set; }
        public BackgroundFill TabbedMdiWindowBackgroundFill { get; set; } = new SolidColorBackgroundFill();
    }

    public class VisualStudio2002DockRenderer : DockRenderer { }
    public class MetroLightDockRenderer : VisualStudio2002DockRenderer { }
    public class VisualStudio2005ToolWindowTabStripRenderer : QuaneniaSoftware.UIStudio.TabStrip.TabStripRenderer { }
    public class MetroLightToolWindowTabStripRenderer : VisualStudio2005ToolWindowTabStripRenderer { }

    public class DockManager : Component
    {
        public DockManager() { }
        public DockManager(IContainer container) { container?.Add(this); }
        public DockRenderer DockRenderer { get; set; }
        public DocumentMdiStyle DocumentMdiStyle { get; set; }
        public ContainerControl HostContainerControl { get; set; }
        public QuaneniaSoftware.UIStudio.TabStrip.TabStripRenderer TabbedMdiContainerTabStripRenderer { get; set; }
        public QuaneniaSoftware.UIStudio.TabStrip.TabStripRenderer ToolWindowContainerTabStripRenderer { get; set; }
        public XmlDocument ToolWindowLayoutData { get; set; }
    }

    public class AutoHideTabStripPanel : Control
    {
        public DockManager DockManager { get; set; }
    }

    public class AutoHideContainer : Control
    {
        public DockManager DockManager { get; set; }
        public AutoHideTabStripPanel AutoHideTabStripPanel { get; set; }
    }
}

namespace QuaneniaSoftware.UIStudio.NavigationBar
{
    public enum NavigationBarPanelStyle { Button, Content, Document, Dropdown, Explorer, Flat, Header, Metro, NavigationBar, Office2003, Office2007, OfficeXP, Outlook2007, OutlookProfessional2007, VisualStudio2012, Win2K }

    public interface INavigationBarRenderer { }

    public class NavigationBarRenderer : INavigationBarRenderer
    {
        public Border NavigationBarBorder { get; set; } = new SimpleBorder();
        public BackgroundFill NavigationBarHeaderBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Font NavigationBarHeaderFont { get; set; }
        public Color NavigationBarHeaderForeColor { get; set; }
        public int NavigationBarHeaderPadding { get; set; }
        public BackgroundFill NavigationBarPanelBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill NavigationBarSplitterBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill NavigationBarSplitterDecorationBackBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill NavigationBarSplitterDecorationForeBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill NavigationBarSubHeaderBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Font NavigationBarSubHeaderFont { get; set; }
        public Color NavigationBarSubHeaderForeColor { get; set; }
        public BackgroundFill NavigationPaneDefaultBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill NavigationPaneDefaultButtonBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Color NavigationPaneDefaultButtonDisabledForeColor { get; set; }
        public Font NavigationPaneDefaultButtonFont { get; set; }
        public Color NavigationPaneDefaultButtonForeColor { get; set; }
    }

    public class MetroLightNavigationBarRenderer : NavigationBarRenderer { }

    public class NavigationPane : Panel
    {
        public NavigationPane() { }
        public NavigationPane(string key, string text, int imageIndex) { Key = key; Text = text; ImageIndex = imageIndex; }
        public string Key { get; set; }
        public int ImageIndex { get; set; }
        public object LargeImage { get; set; }
        public object SmallImage { get; set; }
    }

    public class NavigationPaneCancelEventArgs : CancelEventArgs
    {
        public NavigationPaneCancelEventArgs(NavigationPane pane) { NavigationPane = pane; }
        public NavigationPane NavigationPane { get; }
    }

    public class NavigationBar : Control
    {
        public Collection<NavigationPane> Panes { get; } = new Collection<NavigationPane>();
        public INavigationBarRenderer Renderer { get; set; }
    }

    public class NavigationBarPanel : Panel
    {
        public new NavigationBarPanelStyle Style { get; set; }
        public INavigationBarRenderer Renderer { get; set; }
    }
}

namespace QuaneniaSoftware.UIStudio.TabStrip
{
    public enum TabStripTabOverflowStyle { None, DropDownMenu, ShrinkToFit }
    public enum TabStripTabAlignment { Top, Bottom }

    public class TabStripRenderer
    {
        public Color TabStripButtonGlyphColor { get; set; }
        public Color TabStripTabDisabledForeColor { get; set; }
        public BackgroundFill TabStripTabHotBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Font TabStripTabSelectedFont { get; set; }
        public Color TabStripTabSelectedForeColor { get; set; }
        public BackgroundFill TabStripTabSelectedUnfocusedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Font TabStripTabUnselectedFont { get; set; }
        public Color TabStripTabUnselectedForeColor { get; set; }
        public BackgroundFill TabStripBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill TabStripButtonHotBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill TabStripButtonHotPressedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill TabStripButtonNormalBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Border TabStripButtonNormalBorder { get; set; } = new SimpleBorder();
        public BackgroundFill TabStripPageDefaultBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public BackgroundFill TabStripTabContainerBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public bool TabStripTabContainerBorderVisible { get; set; }
        public BackgroundFill TabStripTabSelectedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Color TabStripTabSelectedBorderColor { get; set; }
        public BackgroundFill TabStripTabUnselectedBackgroundFill { get; set; } = new SolidColorBackgroundFill();
        public Color TabStripTabUnselectedBorderColor { get; set; }
    }

    public class TabStripPage : Panel
    {
        public TabStripPage() { }
        public TabStripPage(string key, string text, object image) { Key = key; Text = text; Image = image; }
        public string Key { get; set; }
        public object Image { get; set; }
        public string ToolTipText { get; set; }
        public BackgroundFill BackgroundFill { get; set; }
        public TabStrip TabStrip => Parent as TabStrip;
        public bool IsSelected => TabStrip?.SelectedPage == this;
    }

    public class TabStripTab
    {
        public TabStripTab(TabStrip tabStrip, TabStripPage page, Rectangle bounds) { TabStrip = tabStrip; Page = page; Bounds = bounds; }
        public TabStrip TabStrip { get; }
        public TabStripPage Page { get; }
        public Rectangle Bounds { get; }
    }

    public class TabStripPageEventArgs : EventArgs
    {
        public TabStripPageEventArgs(TabStripPage page) { TabStripPage = page; }
        public TabStripPage TabStripPage { get; }
    }

    public class TabStripPageCancelEventArgs : CancelEventArgs
    {
        public TabStripPageCancelEventArgs(TabStripPage page) { TabStripPage = page; }
        public TabStripPage TabStripPage { get; }
    }

    public class TabStripPageContextMenuEventArgs : EventArgs
    {
        public TabStripPageContextMenuEventArgs(TabStripPage page) { TabStripPage = page; }
        public TabStripPage TabStripPage { get; }
    }

    public delegate void TabStripPageEventHandler(object sender, TabStripPageEventArgs e);
    public delegate void TabStripPageCancelEventHandler(object sender, TabStripPageCancelEventArgs e);

    public class TabStrip : Control
    {
        private TabStripPage _selected;
        public Collection<TabStripPage> Pages { get; } = new Collection<TabStripPage>();
        public TabStripRenderer Renderer { get; set; }
        public TabStripTabOverflowStyle TabOverflowStyle { get; set; }
        public TabStripTabAlignment TabAlignment { get; set; }
        public TabStripPage SelectedPage
        {
            get => _selected;
            set
            {
                if (_selected == value) return;
                var e = new TabStripPageCancelEventArgs(value);
                SelectionChanging?.Invoke(this, e);
                if (e.Cancel) return;
                _selected = value;
                SelectionChanged?.Invoke(this, new TabStripPageEventArgs(value));
            }
        }
        public event TabStripPageCancelEventHandler SelectionChanging;
        public event TabStripPageEventHandler SelectionChanged;
    }
}

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
    public class BarManager : Component { }
    public class BarCommand
    {
        public bool Enabled { get; set; } = true;
        public object Image { get; set; }
        public string Text { get; set; }
        public string ToolTipText { get; set; }
    }
    public class BarCommandLink
    {
        public BarCommandLink(BarCommand command) { CommandCore = command; }
        public BarCommand CommandCore { get; }
    }
    public class BarCommandLinkCollection : Collection<BarCommandLink> { }
    public class BarCustomControlCommand : BarCommand
    {
        public string ControlValue { get; set; }
    }
    public class BarRenderer : QuaneniaSoftware.UIStudio.Bar.BarRenderer { }
    public class VisualStudio2002BarRenderer : BarRenderer { }
    public class ToolBar : Control
    {
        public BarManager BarManager { get; set; }
        public BarCommandLinkCollection CommandLinks { get; } = new BarCommandLinkCollection();
        public BarRenderer Renderer { get; set; }
    }
    public class Element { }
}

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
    public class TabbedMdiWindowEventArgs : EventArgs { }
    public class TabbedMdiWindowClosingEventArgs : CancelEventArgs { }
}

namespace QuaneniaSoftware.UI.WinForms.Controls.Navigation
{
    public enum NavigationBarPanelStyle { ListMouseOver, MicrosoftOffice2003, OfficeMobile, VisualStudio2012 }
    public class NavigationBarPanel : Panel
    {
        public new NavigationBarPanelStyle Style { get; set; }
    }
    public class Office2003NavigationBarRenderer : QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarRenderer { }
    public class MetroLightNavigationBarRenderer : Office2003NavigationBarRenderer { }
}

namespace QuaneniaSoftware.Docking.WinForms
{
    internal static class DockingWinFormsNamespace { }
}

namespace QuaneniaSoftware.Bars.WinForms
{
    internal static class BarsWinFormsNamespace { }
}

namespace QuaneniaSoftware.Docking
{
    internal static class DockingNamespace { }
}

namespace QuaneniaSoftware.Products.Docking
{
    public enum SRName { DocumentWindowCloseButtonDescription }

    // The docking product's replaceable UI strings.
    public static class SR
    {
        private static readonly Dictionary<string, string> _custom = new Dictionary<string, string>();
        public static void SetCustomString(string name, string value) => _custom[name] = value;
    }
}
