/*
 * Shows one editor for a FlowDocumentItemAction in a window and re-raises the editor's OK, cancel,
 * save and title events as this window's own events. Setting TaskItem builds a new
 * TaskActionContainerWPF, using the diagram view if one was given, and wires its events. It then
 * applies FixedTemplate, hands the container the item and places it in ActionContainerHolder.
 * After that it records the container's size, raises ControlAdded and copies the container's title
 * onto the window. The Escape key and the window's CancelButton both lead to the container's
 * cancel button once an item is set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using QuaneniaSoftware.Windows.Themes;
using FlowDocumentItemAction = global::Selmerel.Transfer.FlowDocumentItemAction;
using FlowDocumentRelationshipList = global::Selmerel.Transfer.FlowDocumentRelationshipList;
using IFlowActionTemplate = global::Selmerel.Transfer.IFlowActionTemplate;
namespace Selmerel.TransferControls;

public partial class ActionEditorFormWPF : BaseWindowWpf
{
    private TaskActionContainerWPF _itemDataContainer;
    private QuaneniaSoftware.Windows.Themes.WindowChrome _chrome;

    /// <summary>
    /// Keeps the diagram view so that every container the TaskItem setter builds later receives it.
    /// _chrome is fetched only on Windows, so the minimize button is hidden only there.
    /// </summary>
    public ActionEditorFormWPF(DiagramViewFlowBaseWpf view)
    {
        View = view;
        InitializeComponent();
        if (JaldaLinContext.IsWindows)
        {
            _chrome = WindowChrome.GetChrome(this);
            ModifyChromeProps();
        }
        KeyDown += ActionEditorFormWPF_KeyDown;
    }

    /// <summary>
    /// Leaves View null, so the TaskItem setter builds containers with their parameterless
    /// constructor.
    /// </summary>
    public ActionEditorFormWPF()
    {
        InitializeComponent();
        if (JaldaLinContext.IsWindows)
        {
            _chrome = WindowChrome.GetChrome(this);
            ModifyChromeProps();
        }
            
        KeyDown += ActionEditorFormWPF_KeyDown;
    }

    /// <summary>
    /// Escape raises the Click event on the cancel button, so the same handlers run as for a mouse
    /// click. It does nothing while that button is hidden, and marking the key as handled stops it
    /// from being processed further.
    /// </summary>
    void ActionEditorFormWPF_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (e.Key == Key.Escape && this.CancelButton.Visibility == Visibility.Visible)
        {
            this.CancelButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            e.Handled = true;
        }
    }

    void ModifyChromeProps()
    {
        _chrome.HasMinimizeButton = false;
    }

    public event EventHandler TitleChanged;
    public event EventHandler ControlAdded;
    public event EventHandler OKClicked;
    public event EventHandler CancelClicked;
    public event EventHandler ItemChangedSaveOkClicked;

    private DiagramViewFlowBaseWpf View { get; }

    /// <summary>
    /// The getter reads from the container built by the most recent set, so TaskItem must be set
    /// before it is read. Each set replaces the container rather than updating the current one.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public FlowDocumentItemAction TaskItem
    {
        get { return _itemDataContainer.TaskItem; }
        set { CreateTaskActionContainerControl(value); }
    }
        
    public FlowDocumentRelationshipList Relationships { get; set; }
    public Size ContainerSize { get; set; }

    public IFlowActionTemplate FixedTemplate { get; set; }

    /// <summary>
    /// Keeps at least 100 units of the window's top-left corner inside bounds, reading only Width
    /// and Height, so bounds are treated as starting at the origin. For example, with bounds 800
    /// wide and Left at 750, Left becomes 700. The clamps to zero run last, so they win when bounds
    /// are smaller than 100.
    /// </summary>
    public void SetEditorBounds(Rect bounds)
    {
        if (Left + 100 > bounds.Width)
        {
            Left = bounds.Width - 100;
        }

        if (Top + 100 > bounds.Height)
        {
            Top = bounds.Height - 100;
        }
        if (Top < 0)
        {
            Top = 0;
        }
        if (Left < 0)
        {
            Left = 0;
        }
    }

    private void ItemDataContainerCancelClicked(object sender, EventArgs e)
    {
        CancelClicked?.Invoke(this, EventArgs.Empty);
    }

    private void ItemDataContainerOkClicked(object sender, EventArgs e)
    {
        OKClicked?.Invoke(this, EventArgs.Empty);
    }
        
    private void ItemDataContainerItemChangedSaveOkClicked(object sender, EventArgs e)
    {
        ItemChangedSaveOkClicked?.Invoke(this, EventArgs.Empty);
    }

    private void ItemDataContainerTitleChanged(object sender, EventArgs e)
    {
        OnTitleChanged(e);
    }

    /// <summary>
    /// Events are wired before TaskItem is assigned, so events the container raises while loading
    /// the item already reach this window.
    /// </summary>
    private void CreateTaskActionContainerControl(FlowDocumentItemAction item)
    {
        _itemDataContainer = View != null 
            ? new TaskActionContainerWPF(View) 
            : new TaskActionContainerWPF();
        _itemDataContainer.TitleChanged += ItemDataContainerTitleChanged;
        _itemDataContainer.OkClicked += ItemDataContainerOkClicked;
        _itemDataContainer.ItemChangedSaveOkClicked += ItemDataContainerItemChangedSaveOkClicked;
        _itemDataContainer.CancelClicked += ItemDataContainerCancelClicked;
        _itemDataContainer.CancelledButtonClick += ItemDataContainerCancelledButtonClick;

        // The template is copied only at build time, so FixedTemplate must be set on this window
        // before TaskItem to take effect.
        if (FixedTemplate != null)
        {
            _itemDataContainer.FixedTemplate = FixedTemplate;
        }

        _itemDataContainer.TaskItem = item;

        // Runs after the item is assigned, so the recorded size and the copied title reflect the
        // loaded item.
        OnControlCreated(EventArgs.Empty);

        ActionContainerHolder.Children.Clear();

        // Points CancelButton at the container's own button, which the Escape handler then clicks.
        CancelButton = _itemDataContainer.ButtonCancel;

        this.ActionContainerHolder.Children.Clear();
        this.ActionContainerHolder.Children.Add(_itemDataContainer);

        this.CancelButton.Visibility = Visibility.Visible;

    }
        
    /// <summary>
    /// WPF throws InvalidOperationException when DialogResult is set on a window that was not
    /// opened with ShowDialog. Swallowing it lets this handler serve both modal and modeless
    /// editors.
    /// </summary>
    private void ItemDataContainerCancelledButtonClick(object sender, EventArgs e)
    {
        try
        {
            DialogResult = null;
        }
        catch (InvalidOperationException)
        {

        }
    }
        
    /// <summary>
    /// A Width or Height of NaN, as with Auto sizing, is recorded as 0. Other values are truncated,
    /// so 412.7 becomes 412. ControlAdded is raised before the title is copied.
    /// </summary>
    protected virtual void OnControlCreated(EventArgs e)
    {
        ContainerSize = new Size
        {
            Width = double.IsNaN(_itemDataContainer.Width) ? 0 : (int)_itemDataContainer.Width,
            Height = double.IsNaN(_itemDataContainer.Height) ? 0 : (int)_itemDataContainer.Height,
        };
        ControlAdded?.Invoke(this, e);
        OnTitleChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Gives a null Title while no container has been built.
    /// </summary>
    protected virtual void OnTitleChanged(EventArgs e)
    {
        Title = _itemDataContainer?.Title;
    }

    /// <summary>
    /// Closes the window without setting DialogResult.
    /// </summary>
    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
