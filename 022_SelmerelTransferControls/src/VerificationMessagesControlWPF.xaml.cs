using Selmerel.Core;
using Selmerel.IDE;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using static Selmerel.Localization.Localizable;
using Selmerel.Versioning;
using Selmerel.Licensing;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;
/// <summary>
/// Interaction logic for VerificationMessagesControlWPF.xaml
/// </summary>
public partial class VerificationMessagesControlWPF
{
    #region Constructors...
    /// <summary>
    /// The toolbar's enabled state is refreshed on every tick of Timer. The tick handler is
    /// detached again when the IDE raises FormClosing.
    /// </summary>
    public VerificationMessagesControlWPF()
    {
        InitializeComponent();
        Timer.Start();
        FillToolBar();
        Timer.Tick += Instance_TimerTick;
        IdeManager.Instance.FormClosing += Instance_FormClosing;
        BuildGrid();
    }
    /// <summary>
    /// Builds the grid.
    /// </summary>
    private void BuildGrid()
    {
        gridViewMessages.ShowCellToolTip = true;

        // The first argument is the column header and the second the bound property of
        // VerificationMessageViewModel. Severity binds MessageType, the enum, not the Severity
        // string.
        columnSeverity = gridViewMessages.AddTextColumn("Severity", "MessageType");
        columnItemName = gridViewMessages.AddTextColumn("Name", "Name");
        columnIndex = gridViewMessages.AddTextColumn("Index", "ContextIndex");
        columnContext =
            gridViewMessages.AddTextColumn("Context", "ContextType");
        columnMessage =
            gridViewMessages.AddTextColumn("Message", "Message");
        columnFileName = gridViewMessages.AddTextColumn("FileName", "FullPath");

        columnSeverity.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
        columnItemName.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
        columnContext.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
        columnMessage.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);

        // FileName, Name and Index start hidden. SetVerification decides visibility again for each
        // message list.
        columnFileName.Visibility = Visibility.Collapsed;
        columnItemName.Visibility = Visibility.Collapsed;
        columnIndex.Visibility = Visibility.Collapsed;

        // The grid is bound to the observable collection, so Clear and Add show up without
        // rebinding.
        gridViewMessages.ItemsSource = VerificationMessagesList;
        gridViewMessages.ColumnSizingType = ColumnInitialSizing.SizeToFit;
    }
    #endregion

    #region Properties...
    /// <summary>
    /// Gets or sets the _ context type.
    /// </summary>
    /// <value>The _ context type.</value>
    private object _ContextType;
    /// <summary>
    /// Gets or sets the _ project items.
    /// </summary>
    /// <value>The _ project items.</value>
    private ProjectItem[] _ProjectItems;
    /// <summary>
    /// Gets or sets the _ transfer object.
    /// </summary>
    /// <value>The _ transfer object.</value>
    private object _TransferObject;
    /// <summary>
    /// Gets or sets the name of the action.
    /// </summary>
    /// <value>The name of the action.</value>
    private string ActionName;
    /// <summary>
    /// The cancellation
    /// </summary>
    private CancellationTokenSource Cancellation;
    /// <summary>
    /// Get or set Grid Column Index Value
    /// </summary>
    public DataGridTextColumn columnIndex;
    /// <summary>
    /// Get or set Grid Column FileName Value
    /// </summary>
    public DataGridTextColumn columnFileName;
    /// <summary>
    /// Gets or sets the column severity.
    /// </summary>
    /// <value>The column severity.</value>
    public DataGridTextColumn columnSeverity;
    /// <summary>
    /// Gets or sets the context of the column.
    /// </summary>
    /// <value>The context of the column.</value>
    public DataGridTextColumn columnContext;
    /// <summary>
    /// Gets or sets the column message.
    /// </summary>
    /// <value>The column message.</value>
    public DataGridTextColumn columnMessage;
    /// <summary>
    /// Gets or sets the name of the column item.
    /// </summary>
    /// <value>The name of the column item.</value>
    public DataGridTextColumn columnItemName;
    /// <summary>
    /// Gets a value indicating whether [is verification running].
    /// </summary>
    /// <value><c>true</c> if [is verification running]; otherwise, <c>false</c>.</value>
    public bool IsVerificationRunning { get; private set; } = false;

    /// <summary>
    /// Gets or sets a value indicating whether this instance is pushdown verify.
    /// </summary>
    /// <value><c>true</c> if this instance is pushdown verify; otherwise, <c>false</c>.</value>
    private bool IsPushdownVerify;

    /// <summary>
    /// Gets the verification messages list.
    /// </summary>
    /// <value>The verification messages list.</value>
    public ObservableCollection<VerificationMessageViewModel>
        VerificationMessagesList =
        new ObservableCollection<VerificationMessageViewModel>();
    #endregion

    #region Event handlers...
    /// <summary>
    /// Handles the FormClosing event of the Instance control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
    private void Instance_FormClosing(object sender, CancelEventArgs e)
    {
        // Cancellation stays null until Verify has run once.
        Cancellation?.Cancel();
        Timer.Tick -= Instance_TimerTick;
    }
    /// <summary>
    /// Handles the TimerTick event of the Instance control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void Instance_TimerTick(object sender, EventArgs e)
    {
        IdeManager.Instance.RefreshEnabledDisabled(_toolBar.CommandLinks);
    }
    #endregion

    #region Methods...
    /// <summary>
    /// Sets the verification.
    /// </summary>
    /// <param name="messageList">The verification message list.</param>
    /// <param name="multipleFileVerification">Indicates whether it is Multiple Fiels Verification</param>
    public void SetVerification(VerificationMessageList messageList, bool multipleFileVerification)
    {
        // An empty list adds a single Information row and returns. The column layout and any rows
        // already in the list stay as they are, because only Verify clears the list when a run
        // starts.
        if (VerificationSuccessful(messageList))
            return;

        ClearGrid();

        // Each column's visibility is decided only by its header text.
        foreach (var c in gridViewMessages?.Columns)
        {
            SetupColumns(multipleFileVerification, c);
        }

        messageList.ForEach(FillRow);
    }

    /// <summary>
    /// Checks the Verification successful
    /// </summary>
    /// <param name="messageList"></param>
    /// <returns>returns true the Verification successful</returns>
    private bool VerificationSuccessful(VerificationMessageList messageList)
    {
        if (messageList.Count == 0)
        {
            VerificationMessagesList.Add(
                new VerificationMessageViewModel
                {
                    Message = Strings.VerificationSuccessful_NoErrorsFound,
                    MessageType = MessageType.Information
                }
            );
            return true;
        }

        return false;
    }

    /// <summary>
    /// Check if columns is Api verification Column
    /// </summary>
    /// <param name="multipleFileVerification"></param>
    /// <param name="column"></param>
    /// <returns>return true for Api Verification columns</returns>
    private static bool IsColumnApiVerificationColumn(bool multipleFileVerification, DataGridColumn column)
    {
        // The header is compared with the Strings values, so a column whose header matches none of
        // them is collapsed. FileName counts only for multiple-file verification.
        return column?.Header.ToString() == Strings.ApiVerificationColumnSeverity
               || column?.Header.ToString() == Strings.ApiVerificationColumnItemName
               || column?.Header.ToString() == Strings.ApiVerificationColumnMessage
               || column?.Header.ToString() == Strings.ApiVerificationColumnContext
               || (multipleFileVerification && column?.Header.ToString() == Strings.ApiVerificationColumnFileName);
    }

    /// <summary>
    /// Hide/show columns based on Api Verification
    /// </summary>
    /// <param name="multipleFileVerification"></param>
    /// <param name="column"></param>
    private static void SetupColumns(bool multipleFileVerification, DataGridColumn column)
    {
        if (IsColumnApiVerificationColumn(multipleFileVerification, column))
        {
            column.Visibility = Visibility.Visible;
            return;
        }
        column.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Severity holds the enum name as text, and ContextIndex is converted to text for the grid.
    /// </summary>
    private void FillRow(VerificationMessage bucket)
    {
        var row = new VerificationMessageViewModel
        {
            Severity = bucket.MessageType.ToString(),
            Name = bucket.Name,
            ContextIndex = bucket.ContextIndex.ToString(),
            ContextType = bucket.ContextType,
            Message = bucket.Message,
            FullPath = bucket.FullPath,
            MessageType = bucket.MessageType
        };

        VerificationMessagesList.Add(row);
    }

    /// <summary>
    /// Creates the tool bar.
    /// </summary>
    private void FillToolBar()
    {
        var links = new ToolBarBuilderBase();

        ISelmerelBarManager barManager = IdeManager.Instance.BarManager;
        links.AddLink(_toolBar.CommandLinks, typeof(CommandVerifyStart), barManager);


        // The pushdown start command is added only when the current package licenses "Pushdown".
        // The order of the links gives the toolbar order: start, pushdown start, stop.
        if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Pushdown"))
        {
            links.AddLink(_toolBar.CommandLinks, typeof(CommandVerifyPushdownStart), barManager);
        }

        links.AddLink(_toolBar.CommandLinks, typeof(CommandVerifyStop), barManager);
        // BarManager is assigned after all links are added.
        _toolBar.BarManager = barManager;
    }

    /// <summary>
    /// Sets the panel text.
    /// </summary>
    /// <param name="text">The text.</param>
    public void SetPanelText(string text)
    {
        // Null or empty text is ignored, and the label keeps its previous content.
        if (!string.IsNullOrEmpty(text))
        {
            // Callers may be on a worker thread. Invoke blocks until the label is set.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => labelText.Content = text);
                return;
            }
            labelText.Content = text;
        }
    }

    /// <summary>
    /// Clears the grid.
    /// </summary>
    public void ClearGrid()
    {
        VerificationMessagesList?.Clear();
    }

    /// <summary>
    /// Verifies the specified object.
    /// </summary>
    /// <param name="obj">The object.</param>
    /// <param name="title">The title.</param>
    /// <param name="actionName"></param>
    /// <param name="isPushdownVerify"></param>
    /// <param name="contextType"></param>
    /// <param name="projectItems"></param>
    public void Verify(object obj, string title, string actionName = null, bool isPushdownVerify = false,
                       object contextType = null, ProjectItem[] projectItems = null)
    {
        // These fields are set before the task starts because the background Verify reads them.
        IsPushdownVerify = isPushdownVerify;
        var persistable = obj as PersistableBase;
        // An unnamed persistable gets the title as its name, which changes the object the caller
        // passed in.
        if (persistable != null && string.IsNullOrWhiteSpace(persistable.Name))
            persistable.Name = title;

        IsVerificationRunning = true;
        ActionName = actionName;
        _TransferObject = obj;
        _ProjectItems = projectItems;
        _ContextType = contextType;
        Cancellation = JaldaLinContext.CreateTaskTokenSource();

        // The clear is queued on the dispatcher, so this method can be called from any thread.
        Dispatcher.BeginInvoke(() => VerificationMessagesList.Clear());

        // The token passed here only stops the task from starting if it is already cancelled. The
        // running work receives the same token through Verifier.Verify.
        Task.Factory.StartNew(Verify, Cancellation.Token);
    }

    /// <summary>
    /// Verify Document
    /// </summary>
    private void Verify()
    {
        try
        {
            // A null contextType becomes the default ContextType. A value of any other type than
            // ContextType makes the unboxing throw InvalidCastException, which is caught below.
            var verifier = Verifier.Create(_TransferObject, ActionName, IsPushdownVerify,
                                           (ContextType?)_ContextType ?? default,
                                           _ProjectItems);
            verifier.Verify(gridViewMessages, this, Cancellation.Token);
        }
        catch (Exception ex)
        {
            // Any exception from creating or running the verifier is shown as an error, including
            // one the verifier throws on cancellation.
            InfoBoxWPF.ShowError(ex);
        }
        finally
        {
            // Resetting the flag in finally keeps it from staying true after a failed run.
            IsVerificationRunning = false;
        }
    }

    #endregion

    #region Actions...
    /// <summary>
    /// Stops this instance.
    /// </summary>
    public void Stop()
    {
        // This only signals the token. IsVerificationRunning stays true until the background run
        // returns.
        Cancellation?.Cancel();
    }
    #endregion
}
