/*
 * Shows ToolboxItems in ToolboxGroups that are keyed by name. AddItem puts an item into the
 * matching group and subgroup, and RefreshItems, also run on Loaded, rebinds GroupContainer to a
 * snapshot of the Groups values. Items reach the IDE's selected document in two ways. Dragging
 * passes the item's TypeInfo with a Copy effect; double-click or Enter calls AcceptItem when the
 * document implements IAcceptItem. Each item's info icon appears only when its help map has a long
 * description, and hovering it shows one shared tooltip placed under the icon and kept inside the
 * work area.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.BaseControls.InfoIconWPF;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public partial class ToolboxWPF : BaseUserControlWPF, IToolbox, INotifyPropertyChanged
{
    public ToolboxWPF()
    {
        InitializeComponent();
        Groups = new Dictionary<string, ToolboxGroup>();
        SubGroups = new Dictionary<string, ToolboxGroup>();
        ImageList = new ImageListWPF(new Size(16, 16));
        GroupColor = Brushes.BlueViolet;
        SubgroupColor = Brushes.LightGray;
        GroupBorderColor = Brushes.BlueViolet;
        MouseOverColor = SystemColors.GradientActiveCaptionBrush;
        ItemBorderColor = SystemColors.HotTrackBrush;
        nothighlighted = IconManager.GetImage("Info_icon");
        highlighted = IconManager.GetImage(Localization.Localizable.Images.Info_icon_highlighted);
        expand = IconManager.GetIcon(Localization.Localizable.Images.ExpandSmall);
        collapse = IconManager.GetIcon(Localization.Localizable.Images.CollapseSmall);
        // Maps is static, so every new toolbox reassigns the same HelpTagManager instance for all
        // instances.
        Maps = HelpTagManager.Instance;
        Loaded += ToolboxWPF_Loaded;
    }
    

    [Browsable(false)]
    public Dictionary<string, ToolboxGroup> Groups { get; }

    /// <summary>
    /// Raises PropertyChanged on assignment. RefreshItems does not use this collection and sets
    /// GroupContainer.ItemsSource directly.
    /// </summary>
    public System.Collections.ObjectModel.ObservableCollection<ToolboxGroup> Items
    {
        get => items;
        set
        {
            items = value;
            OnPropertyChanged(nameof(Items));
        }
    }

    private System.Collections.ObjectModel.ObservableCollection<ToolboxGroup> items = new();

    [Browsable(false)]
    public Dictionary<string, ToolboxGroup> SubGroups { get; }

    [Category("Behavior")]
    public ImageListWPF ImageList { get; set; }

    [Browsable(false)]
    public ToolboxItem SelectedItem { get; private set; }

    [Category("Brushes")]
    public System.Windows.Media.Brush ItemBorderColor { get; set; }

    [Category("Brushes")]
    public System.Windows.Media.Brush SelectedMouseOverColor { get; set; }

    [Category("Brushes")]
    public System.Windows.Media.Brush MouseOverColor { get; set; }

    [Category("Brushes")]
    public System.Windows.Media.Brush GroupColor { get; set; }

    [Category("Brushes")]
    public System.Windows.Media.Brush SubgroupColor { get; set; }

    [Category("Brushes")]
    public System.Windows.Media.Brush GroupBorderColor { get; set; }

    [Category("Brushes")]
    public System.Windows.Media.Brush SelectedItemColor { get; set; }

    public System.Windows.Media.ImageSource expand { get; set; }
    public System.Windows.Media.ImageSource collapse { get; set; }

    private void ToolboxWPF_Loaded(object sender, RoutedEventArgs e)
    {
        RefreshItems();
    }

    /// <summary>
    /// Enter on a focused item follows the same path as a double-click. Items whose DataContext is
    /// not a ToolboxItem are ignored.
    /// </summary>
    private void TreeViewItem_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            ToolboxItem TreeviewItem = (sender as System.Windows.Controls.TreeViewItem)?.DataContext as ToolboxItem;

            if (TreeviewItem != null)
            {
                var allowedItem = TreeviewItem;

                var doc = IdeManager.Instance.SelectedDocument;
                if (doc is IAcceptItem acceptItem)
                {

                    acceptItem.AcceptItem(allowedItem);

                    if (ControlEventLog.IsRecording)
                    {
                        ControlEventLog.LogDragDrop(allowedItem.Caption, "FlowToolBoxWPF");
                    }
                }


            }
        }
    }

    public event EventHandler OnSelectedItemChanged;

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// An unknown group name is ignored. A name present in both dictionaries adds the item to both
    /// the group and the subgroup.
    /// </summary>
    public void AddItem(string groupName, ToolboxItem item)
    {
        if (Groups.TryGetValue(groupName, out var g))
            g.Add(item);

        if (SubGroups.TryGetValue(groupName, out var subGroup))
            subGroup.Add(item);
    }

    /// <summary>
    /// Builds a new collection on each call, so groups added later appear only after another call.
    /// The order follows dictionary enumeration.
    /// </summary>
    public void RefreshItems()
    {
        GroupContainer.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<ToolboxGroup>(Groups.Values.ToList());
    }

    private readonly ToolboxTooltipWPF toolTip = new ToolboxTooltipWPF();
    private Point _startPoint;
    /// <summary>
    /// A value of 1 means nearly any movement of the held button starts a drag.
    /// </summary>
    private const double DragThreshold = 1; // Minimum distance before drag starts

    private void TreeViewItem_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // Recorded relative to the window so that MouseMove can measure movement from the press
        // point.
        _startPoint = e.GetPosition(null);
    }

    private void TreeViewItem_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
    {
        // DoDragDrop blocks until the drop ends while mouse events can still arrive, so this flag
        // stops a second drag from starting inside the first.
        if (_IsDragging) return;

        Point currentPosition = e.GetPosition(null);
        Vector diff = _startPoint - currentPosition;

        // Check if we've moved far enough to call it a drag
        if (Math.Abs(diff.X) >= DragThreshold || Math.Abs(diff.Y) >= DragThreshold)
        {
            TreeViewItem treeViewItem = sender as TreeViewItem;
            ToolboxItem item = treeViewItem.DataContext as ToolboxItem;

            // Movement without the left button held never starts a drag, even when it crosses the
            // threshold from an old press point.
            if (e.LeftButton == MouseButtonState.Pressed && item != null)
            {
                _IsDragging = true;

                // Start the drag
                DragDrop.DoDragDrop(treeViewItem, item.TypeInfo, DragDropEffects.Copy);

                // Logs after DoDragDrop returns, whether or not the item was dropped.
                if (ControlEventLog.IsRecording)
                {
                    ControlEventLog.LogDragDrop(item.Caption, "FlowToolBoxWPF");
                }

                _IsDragging = false;
            }
        }
    }

    private void TreeViewItem_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        ToolboxItem TreeviewItem = (sender as System.Windows.Controls.TreeViewItem).DataContext as ToolboxItem;

        if (e.ChangedButton == System.Windows.Input.MouseButton.Left && TreeviewItem != null)
        {
            var allowedItem = TreeviewItem;

            var doc = IdeManager.Instance.SelectedDocument;
            if (doc is IAcceptItem acceptItem)
            {

                acceptItem.AcceptItem(allowedItem);

                if (ControlEventLog.IsRecording)
                {
                    ControlEventLog.LogDragDrop(allowedItem.Caption, "FlowToolBoxWPF");
                }
            }
        }
    }

    /// <summary>
    /// Attached on every Loaded and detached on Unloaded, so an icon that is reloaded does not
    /// stack handlers. The null-conditional keeps the icon collapsed when no help map is found.
    /// </summary>
    private void InfoIconWPF_Loaded(object sender, RoutedEventArgs e)
    {
        if (sender is not InfoIconWPF img)
            return;

        var attribute = img.DataContext as ToolboxItem;
        if (attribute == null)
            return;

        HelpTagMap map = Maps.HelpTagMaps[attribute.Name];


        // Set properties and attach tooltip
        img.Width = 16;
        img.Height = 16;
        img.Visibility = string.IsNullOrWhiteSpace(map?.LongDescription) ? Visibility.Collapsed : Visibility.Visible;
        img.MouseEnter += Icon_MouseEnter;
        img.MouseLeave += Icon_MouseLeave;
    }

    /// <summary>
    /// PointToScreen returns device pixels, and dividing by the DPI scale gives device-independent
    /// units. For example, at 150% a screen point of (300,150) becomes (200,100). With a tooltip
    /// 240 wide and a 16-unit icon, the tooltip is centred under the icon at (88,116) before
    /// clamping.
    /// </summary>
    private void Icon_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is not InfoIconWPF img)
            return;

        var attribute = img.DataContext as ToolboxItem;
        if (attribute == null)
            return;

        HelpTagMap map = Maps.HelpTagMaps[attribute.Name];

        toolTip.ReInitialize(attribute.Caption, map.LongDescription, map.ReadMoreUrl, map.VideoUrl);
        var dpi = VisualTreeHelper.GetDpi(this);

        var relativePoint = img.PointToScreen(new Point(0, 0));
        var scaledPoint = new Point(relativePoint.X / dpi.DpiScaleX, relativePoint.Y / dpi.DpiScaleY);
        var img_pos = new Point(scaledPoint.X - toolTip.Width / 2 + img.Width / 2, scaledPoint.Y + img.Height);
        img_pos = HandleTooltipOutofScreenBounds(img_pos);

        toolTip.Show(img_pos);
    }

    /// <summary>
    /// Only the right and bottom edges are clamped, measured from the origin of the work area's
    /// size. For example, X 1800 with a tooltip 240 wide in a 1920-wide area becomes 1680.
    /// </summary>
    private Point HandleTooltipOutofScreenBounds(Point position)
    {
        var screenWidth = SystemParameters.WorkArea.Width;
        var screenHeight = SystemParameters.WorkArea.Height;

        if (position.X + toolTip.Width > screenWidth)
        {
            position.X = screenWidth - toolTip.Width;
        }

        if (position.Y + toolTip.Height > screenHeight)
        {
            position.Y = screenHeight - toolTip.Height;
        }

        return position;
    }

    /// <summary>
    /// The shared tooltip is hidden by a timer rather than at once, and only when the cursor is
    /// judged to have left the icon.
    /// </summary>
    private void Icon_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is not InfoIconWPF img)
            return;

        if (!IsCursorInsideWindow(img))
        {
            toolTip.StartHideTimer();
        }
    }

    /// <summary>
    /// Counts the cursor as inside only if all four conditions hold: it is within a 2-unit margin
    /// around the icon, the mouse is directly over the icon, and mouse capture is within it.
    /// </summary>
    private bool IsCursorInsideWindow(InfoIconWPF icon)
    {
        Point position = Mouse.GetPosition(icon);
        return position.X >= -2 && position.Y >= -2 && position.X <= (icon.ActualWidth + 2) &&
               position.Y <= (icon.ActualHeight + 2)
               && icon.IsMouseDirectlyOver && icon.IsMouseCaptureWithin;
    }

    private void InfoIconWPF_Unloaded(object sender, RoutedEventArgs e)
    {
        if (sender is not InfoIconWPF img)
            return;
        var attribute = img.DataContext as ToolboxItem;
        if (attribute == null)
            return;
        img.MouseEnter -= Icon_MouseEnter;
        img.MouseLeave -= Icon_MouseLeave;
    }

    /// <summary>
    /// Shared by all toolbox instances and looked up by item Name in the icon handlers.
    /// </summary>
    private static HelpTagManager Maps;
    bool _IsDragging;
    private readonly ImageSource nothighlighted;
    private readonly ImageSource highlighted;
}
