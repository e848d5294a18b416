// Stand-in for QuaneniaSoftware docking (WPF dock site, tool/document windows, advanced tab control), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/docking", "QuaneniaSoftware.Windows.Controls.Docking")]

namespace QuaneniaSoftware.Windows.Controls.Docking
{
    public enum DockingWindowState { Docked, Document, AutoHide, Floating }
    public enum SizeToContentModes { None = 0, Width = 1, Height = 2, Both = 3 }
    public enum DockingMenuKind { TabContextMenu, AutoHidden }

    public class DockingWindowCollection<T> : ObservableCollection<T> where T : DockingWindow
    {
        public T this[string serializationId] => this.FirstOrDefault(w => w.SerializationId == serializationId);
        public bool Contains(string serializationId) => this.Any(w => w.SerializationId == serializationId);
    }

    public class DockingWindow : ContentControl
    {
        protected DockingWindow() { }
        protected DockingWindow(DockSite dockSite, string serializationId, string title, ImageSource imageSource, object content)
        {
            SerializationId = serializationId; Title = title; ImageSource = imageSource; Content = content;
            dockSite?.Register(this);
        }
        public DockSite DockSite { get; internal set; }
        public string SerializationId { get; set; }
        public string Title { get; set; }
        public string FileName { get; set; }
        public string WindowGroupName { get; set; }
        public ImageSource ImageSource { get; set; }
        public DockingWindowState State { get; set; }
        public SizeToContentModes SizeToContentModes { get; set; }
        public bool IsOpen { get; private set; }
        public bool IsActive { get; private set; }
        public bool CanCloseResolved => true;
        public void Open() { if (IsOpen) return; IsOpen = true; DockSite?.OnWindowsOpened(this); }
        public void Activate() => Activate(true);
        public void Activate(bool focus)
        {
            Open();
            DockSite?.SetActive(this);
            if (focus) Focus();
        }
        public bool Close()
        {
            if (DockSite == null) { IsOpen = false; return true; }
            return DockSite.CloseWindow(this);
        }
        internal void SetActive(bool active) => IsActive = active;

        // A right-click on the window itself offers the site's window menu; the site's MenuOpening handlers fill it.
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            if (!e.Handled && e.Source == this && DockSite != null)
            {
                var menu = new ContextMenu();
                DockSite.OnMenuOpening(new DockingMenuEventArgs(this, State == DockingWindowState.AutoHide ? DockingMenuKind.AutoHidden : DockingMenuKind.TabContextMenu, menu));
                if (menu.Items.Count > 0) { menu.PlacementTarget = this; menu.IsOpen = true; e.Handled = true; }
            }
            base.OnContextMenuOpening(e);
        }
        internal void SetClosed() { IsOpen = false; IsActive = false; }
    }

    public class ToolWindow : DockingWindow
    {
        public ToolWindow() { }
        public ToolWindow(DockSite dockSite) : base(dockSite, null, null, null, null) { }
        public ToolWindow(DockSite dockSite, string serializationId, string title, ImageSource imageSource, object content) : base(dockSite, serializationId, title, imageSource, content) { }
        public Side DefaultDockSide { get; set; }
        public void Attach(ToolWindow target) { State = target?.State ?? State; Open(); }
        public void AutoHide() { State = DockingWindowState.AutoHide; Open(); }
        public void AutoHide(Side side) { DefaultDockSide = side; AutoHide(); }
        public bool CanBecomeDocument { get; set; } = true;
    }

    public class DocumentWindow : DockingWindow
    {
        public DocumentWindow() { }
        public DocumentWindow(DockSite dockSite) : base(dockSite, null, null, null, null) { }
        public DocumentWindow(DockSite dockSite, string serializationId, string title, ImageSource imageSource, object content) : base(dockSite, serializationId, title, imageSource, content) { }
    }

    public class Workspace : ContentControl { }

    // The site's main host: the Workspace that the site's content holds (found in its logical tree).
    public class DockHost
    {
        private readonly DockSite _site;
        internal DockHost(DockSite site) { _site = site; }
        public Workspace Workspace => Find(_site.Child);
        private static Workspace Find(object node) =>
            node as Workspace ?? (node is DependencyObject d ? LogicalTreeHelper.GetChildren(d).Cast<object>().Select(Find).FirstOrDefault(w => w != null) : null);
    }
    public class TabbedMdiHost : Control { }

    public class DockSite : Decorator
    {
        public DockingWindowCollection<ToolWindow> ToolWindows { get; } = new DockingWindowCollection<ToolWindow>();
        public DockingWindowCollection<DocumentWindow> DocumentWindows { get; } = new DockingWindowCollection<DocumentWindow>();
        public List<DockingWindow> Documents => DocumentWindows.Where(w => w.IsOpen).Cast<DockingWindow>().ToList();
        public DocumentWindow PrimaryDocument { get; private set; }
        public DockHost PrimaryDockHost => new DockHost(this);
        public bool AreNewTabsInsertedBeforeExistingTabs { get; set; }
        public double FloatingWindowSnapToScreenThreshold { get; set; }
        public bool IsFloatingWindowSnapToScreenEnabled { get; set; }
        public bool UseHostedFloatingWindows { get; set; }
        public bool UseHostedPopups { get; set; }
        public FrameworkElement HostedFloatingWindowContainer { get; set; }

        public event EventHandler<DockingMenuEventArgs> MenuOpening;
        public event EventHandler<DockingWindowEventArgs> PrimaryDocumentChanged;
        public event EventHandler<DockingWindowsEventArgs> WindowsOpened;
        public event EventHandler<DockingWindowsEventArgs> WindowsClosing;
        public event EventHandler<DockingWindowsEventArgs> WindowsClosed;

        internal void Register(DockingWindow window)
        {
            window.DockSite = this;
            if (window is ToolWindow tool && !ToolWindows.Contains(tool)) ToolWindows.Add(tool);
            if (window is DocumentWindow doc && !DocumentWindows.Contains(doc)) DocumentWindows.Add(doc);
        }

        internal void OnWindowsOpened(DockingWindow window) => WindowsOpened?.Invoke(this, new DockingWindowsEventArgs(new[] { window }));

        internal void SetActive(DockingWindow window)
        {
            foreach (var w in ToolWindows.Cast<DockingWindow>().Concat(DocumentWindows)) w.SetActive(w == window);
            if (window is DocumentWindow doc && doc != PrimaryDocument)
            {
                PrimaryDocument = doc;
                PrimaryDocumentChanged?.Invoke(this, new DockingWindowEventArgs(doc));
            }
        }

        private DockingWindow _closing;

        internal bool CloseWindow(DockingWindow window)
        {
            if (_closing == window) return true;
            var args = new DockingWindowsEventArgs(new[] { window });
            WindowsClosing?.Invoke(this, args);
            if (args.Cancel) return false;
            _closing = window;
            try { CloseCore(window); } finally { _closing = null; }
            return true;
        }

        private void CloseCore(DockingWindow window)
        {
            window.SetClosed();
            if (window is DocumentWindow doc) DocumentWindows.Remove(doc);
            WindowsClosed?.Invoke(this, new DockingWindowsEventArgs(new[] { window }));
            if (window == PrimaryDocument)
            {
                PrimaryDocument = DocumentWindows.LastOrDefault(w => w.IsOpen);
                PrimaryDocumentChanged?.Invoke(this, new DockingWindowEventArgs(PrimaryDocument));
            }
        }

        internal void OnMenuOpening(DockingMenuEventArgs e) => MenuOpening?.Invoke(this, e);
    }

    public class DockingWindowEventArgs : RoutedEventArgs
    {
        public DockingWindowEventArgs(DockingWindow window) { Window = window; }
        public DockingWindow Window { get; }
    }

    public class DockingWindowsEventArgs : RoutedEventArgs
    {
        public DockingWindowsEventArgs(IList<DockingWindow> windows) { Windows = new ReadOnlyCollection<DockingWindow>(windows); }
        public ReadOnlyCollection<DockingWindow> Windows { get; }
        public bool Cancel { get; set; }
    }

    public class DockingMenuEventArgs : RoutedEventArgs
    {
        public DockingMenuEventArgs(DockingWindow window, DockingMenuKind kind, ContextMenu menu) { Window = window; Kind = kind; Menu = menu; }
        public DockingWindow Window { get; }
        public DockingMenuKind Kind { get; }
        public ContextMenu Menu { get; }
    }

    public enum TabOverflowBehavior { None, ShowOverflowMenu, ShowScrollButtons, ShowOverflowMenuAndScrollButtons }

    public class AdvancedTabItem : TabItem
    {
        public ImageSource ImageSource { get; set; }
    }

    public class AdvancedTabItemEventArgs : EventArgs
    {
        public AdvancedTabItemEventArgs(AdvancedTabItem item) { Item = item; }
        public AdvancedTabItem Item { get; }
        public bool Cancel { get; set; }
    }

    public class AdvancedTabControlMenuEventArgs : EventArgs
    {
        public ContextMenu Menu { get; set; }
    }

    public class AdvancedTabControl : TabControl
    {
        public bool HasTabImages { get; set; }
        public bool HasNewTabButton { get; set; }
        public bool HasTabCloseButtons { get; set; }
        public Style NewTabButtonStyle { get; set; }
        public Brush TabBackgroundActiveSelected { get; set; }
        public Thickness TabPadding { get; set; }
        public TabOverflowBehavior TabOverflowBehavior { get; set; }
        public event EventHandler NewTabRequested;
        public event EventHandler<AdvancedTabControlMenuEventArgs> MenuOpening;
        public event EventHandler<AdvancedTabItemEventArgs> TabClosing;

        public void RequestNewTab() => NewTabRequested?.Invoke(this, EventArgs.Empty);

        public void CloseTab(AdvancedTabItem item)
        {
            var e = new AdvancedTabItemEventArgs(item);
            TabClosing?.Invoke(this, e);
            if (!e.Cancel) Items.Remove(item);
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            var args = new AdvancedTabControlMenuEventArgs();
            MenuOpening?.Invoke(this, args);
            if (args.Menu != null) { args.Menu.PlacementTarget = this; args.Menu.IsOpen = true; e.Handled = true; }
            base.OnContextMenuOpening(e);
        }
    }
}

namespace QuaneniaSoftware.Windows.Controls.Docking.Events
{
    internal static class DockingEventsNamespace { }
}

namespace QuaneniaSoftware.Windows.Controls.Docking.Serialization
{
    public enum DockSiteSerializationBehavior { All, UseCodeSerialization }
    public enum DockingWindowDeserializationBehavior { Discard, UseCodeDeserialization }

    // Saves which windows are open, their state and order, as text; loading reapplies it to windows the site already has.
    public class DockSiteLayoutSerializer
    {
        public DockSiteSerializationBehavior SerializationBehavior { get; set; }
        public DockingWindowDeserializationBehavior DocumentWindowDeserializationBehavior { get; set; }
        public DockingWindowDeserializationBehavior ToolWindowDeserializationBehavior { get; set; }

        public string SaveToString(DockSite dockSite)
        {
            var lines = dockSite.ToolWindows.Cast<DockingWindow>().Concat(dockSite.DocumentWindows)
                .Where(w => !string.IsNullOrEmpty(w.SerializationId))
                .Select(w => $"{w.SerializationId}\t{w.State}\t{w.IsOpen}");
            return string.Join("\n", lines);
        }

        public void LoadFromString(string layout, DockSite dockSite)
        {
            foreach (var line in (layout ?? "").Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = line.Split('\t');
                if (parts.Length < 3) continue;
                DockingWindow w = (DockingWindow)dockSite.ToolWindows[parts[0]] ?? dockSite.DocumentWindows[parts[0]];
                if (w == null) continue;
                if (Enum.TryParse(parts[1], out DockingWindowState state)) w.State = state;
                if (parts[2] == bool.TrueString) w.Open();
            }
        }
    }
}
