/*
 * Lets a dataflow item use either a named shared connection from the document or its own
 * connection, edited in the embedded pageDataflowDbInfoBase control. RefreshView passes the action
 * and designer context to that control and sets the radio buttons, and HandleAvailabilityOfOptions
 * shows one mode while disabling the other. The shared-connection combo is filled only when its
 * drop-down opens, from the document's DbConnections narrowed by the action's provider filters.
 * Two flags keep the event handlers from writing back to the action while the code itself changes
 * the controls. CanMoveNext is the exit check: it writes the chosen DbInfo into the action,
 * verifies it and test-opens a connection, and for own connections only it records that connection
 * as default and recent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.Controls
{
    public partial class PageDataflowDbInfoAndSharedConnectionWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Set only inside RefreshView, so that selection changes raised by its own control updates
        /// are not written back to the action.
        /// </summary>
        private bool _ModifiedByRefresh;
        /// <summary>
        /// True while FillCombo clears and refills the combo; clearing drops the selection, and
        /// without this guard that would set the action's SharedConnectionName to null.
        /// </summary>
        private bool _SharedActionComboBoxLoading;
        /// <summary>
        /// Placeholder item shown in the combo until the list of shared connections arrives.
        /// </summary>
        private const string _LOADING = "Loading shared connections...";

        public PageDataflowDbInfoAndSharedConnectionWPF()
        {
            InitializeComponent();
            comboBoxSharedConnections.DropDownOpened += comboBoxSharedConnections_DropDown;
            comboBoxSharedConnections.DropDownClosed += comboBoxSharedConnections_DropDownClosed;
            radioButtonSharedConn.Click += radioButtonSharedConn_CheckedChanged;
            radioButtonDbInfo.Click += radioButtonDbInfo_CheckedChanged;
            comboBoxSharedConnections.SelectionChanged += comboBoxSharedConnections_SelectedIndexChanged;
        }

        /// <summary>
        /// Null when the action does not implement the interface; CanMoveNext checks for that, but
        /// the event handlers assume it is set.
        /// </summary>
        private IContainsReferenceToAction CurrentInstance => Action as IContainsReferenceToAction;

        /// <summary>
        /// Builds a new list on every read; null when the action has no provider filter.
        /// </summary>
        private List<DataProviderType> ProviderFilters => (Action as IHasDbProviderFilter)?.ProviderFilters?.ToList();

        /// <summary>
        /// A getter with side effects: it shows message boxes and overwrites CurrentInstance.DbInfo
        /// before it returns.
        /// </summary>
        public bool CanMoveNext
        {
            get
            {
                if (DesignMode)
                    return false;

                if (CurrentInstance == null)
                    return false;

                if (CurrentInstance.SharingConnection)
                {
                    // An empty selection stops here, such as after the combo was reloaded and
                    // nothing was picked.
                    if (string.IsNullOrEmpty(comboBoxSharedConnections.SelectedItem?.ToString()))
                    {
                        InfoBoxWPF.Show(Localizable.Messages.PleaseSelectASharedConnection.Text);
                        return false;
                    }

                    // Checked before the lookup below; the designer context is loaded here first
                    // if it is still null.
                    if (!(DesignerContext ??= GetDesignerContext()).DocumentContext.DbConnections.ContainsKey(CurrentInstance.SharedConnectionName))
                    {
                        InfoBoxWPF.Show(string.Format(Localizable.Messages.SharedConnectionP0NotFoundOrNotAccessible.Text,
                            CurrentInstance.SharedConnectionName));
                        return false;
                    }

                    var dbConnections = (DesignerContext ??= GetDesignerContext()).DocumentContext.DbConnections;
                    if (dbConnections.ContainsKey(CurrentInstance.SharedConnectionName))
                    {
                        // The copy takes its connection settings from the shared entry but keeps
                        // the action's own table choice and CreateNewTable flag, and it is marked
                        // as using the shared connection.
                        var uiDbInfo = new DatabaseInfo(dbConnections[CurrentInstance.SharedConnectionName].DbInfo)
                        {
                            TableInfo = CurrentInstance.DbInfo.TableInfo,
                            CreateNewTable = CurrentInstance.DbInfo.CreateNewTable,
                            UseSharedConnection = true
                        };
                        CurrentInstance.DbInfo = uiDbInfo;
                    }
                    else
                    {
                        InfoBoxWPF.Show(string.Format(Localizable.Messages.ConnectionIsNotFoundP0.Text, CurrentInstance.SharedConnectionName));
                        return false;
                    }
                }
                else
                {
                    // Narrows the editor's provider filter to a one-element list holding the
                    // provider currently chosen, then hands that same DatabaseInfo object to the
                    // action.
                    var filters = new List<DataProviderType>
                    {
                        pageDataflowDbInfoBase.pageDbConnection.ConnectionInfoCollControl.CurrentInstance.DatabaseInfo.DataProvider
                    };
                    pageDataflowDbInfoBase.pageDbConnection.ConnectionInfoCollControl.CurrentInstance.DatabaseInfo.providerFilter =
                        filters;

                    CurrentInstance.DbInfo = pageDataflowDbInfoBase.pageDbConnection.ConnectionInfoCollControl.CurrentInstance.DatabaseInfo;
                }

                // Both shared and own connections are verified and test-opened at this point.
                if (!VerifyDbInfo(out var dbInfo))
                    return false;

                if (!TryConnection(dbInfo))
                    return false;

                // Shared connections return here, so only own connections are stored as the last
                // import connection, the default and a recent data source.
                if (CurrentInstance.DbInfo.UseSharedConnection)
                    return true;

                DefaultManager.SetLastImportConnection(CurrentInstance.DbInfo);
                DefaultManager.SetDefaultDbInfo(CurrentInstance.DbInfo);
                DefaultManager.SaveDataSourceToMru(CurrentInstance.DbInfo);
                return true;
            }
        }

        /// <summary>
        /// Returns false with a message box when the provider is NullProvider or Verify reports any
        /// message. The messages are joined with no separator, so the two errors "A." and "B." show
        /// as "A.B.".
        /// </summary>
        private bool VerifyDbInfo(out DatabaseInfo dbInfo)
        {
            dbInfo = CurrentInstance.DbInfo;
            if (dbInfo?.DataProvider is DataProviderType.NullProvider)
            {
                InfoBoxWPF.Show(Localizable.Messages.DatabaseInfoNotSet.Text);
                return false;
            }

            var verificationContext = new VerificationContext();
            dbInfo.Verify(verificationContext);

            if (verificationContext.Messages.Count <= 0)
                return true;

            InfoBoxWPF.Show(verificationContext.Messages.Cast<VerificationError>().Aggregate(string.Empty,
                (current, error) => current + error.Message));

            return false;
        }

        /// <summary>
        /// Opens a connection and disposes it at once; any exception is shown to the user and turns
        /// into false.
        /// </summary>
        private static bool TryConnection(DatabaseInfo dbInfo)
        {
            try
            {
                using var _ = dbInfo.CreateAndOpenConnection(HostConnectionUsage.None);
            }
            catch (Exception ex)
            {
                // For errors that mention :memory:, the invalid-path message is formatted with an
                // empty path, its last four characters are cut and a period is added.
                if (ex.Message.Contains(":memory:"))
                {
                    string message = string.Format(Localizable.Messages.InvalidPathP0.Text, "");
                    InfoBoxWPF.ShowError(message.Substring(0, message.Length - 4) + ".");
                }
                else
                {
                    InfoBoxWPF.ShowError(ex);
                }

                return false;
            }
            return true;
        }

        protected override void RefreshView()
        {
            // Does nothing unless the action implements IContainsReferenceToAction.
            if (Action is not IContainsReferenceToAction item)
                return;

            pageDataflowDbInfoBase.Action = Action;
            pageDataflowDbInfoBase.DesignerContext = DesignerContext;

            // Destination items mark the editor's DbInfo as not being a source.
            if (item is DataflowItemDataDestinationDatabase)
                pageDataflowDbInfoBase.pageDbConnection.ConnectionInfoCollControl.DbInfo.IsSource = false;

            // Selecting the saved name in HandleAvailabilityOfOptions raises SelectionChanged, and
            // this flag makes that handler ignore it.
            _ModifiedByRefresh = true;
            radioButtonSharedConn.IsChecked = CurrentInstance.SharingConnection;
            radioButtonDbInfo.IsChecked = !CurrentInstance.SharingConnection;
            HandleAvailabilityOfOptions();
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// The Adm page overrides this to pin the provider before the info reaches the control.
        /// </summary>
        protected virtual void AssignDbInfo(DatabaseInfo dbInfo)
        {
            pageDataflowDbInfoBase.AssignDbInfoToControl(dbInfo);
        }

        private void HandleAvailabilityOfOptions()
        {
            // In own mode the code shows the connection editor, disables the combo and loads the
            // action's DbInfo into the editor. In shared mode it hides the editor and enables the
            // combo.
            if (!CurrentInstance.SharingConnection)
            {
                pageDataflowDbInfoBase.pageDbConnection.ConnectionInfoCollControl.Visibility = Visibility.Visible;
                comboBoxSharedConnections.IsEnabled = false;
                AssignDbInfo(CurrentInstance.DbInfo);

                return;
            }

            pageDataflowDbInfoBase.pageDbConnection.ConnectionInfoCollControl.Visibility = Visibility.Collapsed;
            comboBoxSharedConnections.IsEnabled = true;

            if (!string.IsNullOrEmpty(CurrentInstance.SharedConnectionName))
            {
                // The list is only loaded on drop-down, so the saved name is added by itself to
                // make it selectable.
                if (!comboBoxSharedConnections.Items.Contains(CurrentInstance.SharedConnectionName))
                {
                    comboBoxSharedConnections.Items.Add(CurrentInstance.SharedConnectionName);
                }

                comboBoxSharedConnections.SelectedItem = CurrentInstance.SharedConnectionName;
            }
        }

        private async void comboBoxSharedConnections_DropDown(object sender, EventArgs e)
        {
            await FillCombo();
        }

        private async Task FillCombo()
        {
            // The designer context is fetched on first need; when none is available the combo
            // stays as it is.
            if ((DesignerContext ??= GetDesignerContext()) == null)
                return;
            _SharedActionComboBoxLoading = true;
            try
            {
                comboBoxSharedConnections.Items.Clear();
                comboBoxSharedConnections.Items.Add(_LOADING);

                // Runs the lookup through AsyncHelpers.Start and awaits it, and the placeholder
                // stays visible until then.
                var sharedConnection = await AsyncHelpers.Start(GetShareadConnections);

                // Clears the combo again to drop the placeholder before the names are added.
                comboBoxSharedConnections.Items.Clear();

                sharedConnection.ForEach(e => comboBoxSharedConnections.Items.Add(e));
            }
            catch (Exception ex)
            {
                // Shows the error on the UI thread, going through the dispatcher when called from
                // another thread.
                if (this.Dispatcher.CheckAccess())
                {
                    InfoBoxWPF.ShowError(ex);
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        InfoBoxWPF.ShowError(ex);
                    });
                }
            }
            finally
            {
                _SharedActionComboBoxLoading = false;
            }
        }

        /// <summary>
        /// Reloading in FillCombo empties the selection. If the saved name is among the loaded
        /// items it is selected again; otherwise the combo stays empty and CanMoveNext asks for a
        /// selection.
        /// </summary>
        private void comboBoxSharedConnections_DropDownClosed(object sender, EventArgs e)
        {
            if (comboBoxSharedConnections.SelectedItem == null && !string.IsNullOrEmpty(CurrentInstance.SharedConnectionName))
            {
                if (comboBoxSharedConnections.Items.Contains(CurrentInstance.SharedConnectionName))
                {
                    comboBoxSharedConnections.SelectedIndex = comboBoxSharedConnections.Items.IndexOf(CurrentInstance.SharedConnectionName);
                }
            }
        }

        /// <summary>
        /// With no filter or an empty one, every shared connection name is returned; otherwise only
        /// the names whose provider is in the filter list.
        /// </summary>
        private List<string> GetShareadConnections()
        {
            var actionNames = new List<string>();
            if (ProviderFilters == null || ProviderFilters.Count <= 0)
                actionNames = DesignerContext.DocumentContext.DbConnections.Keys.ToList();
            else
            {
                actionNames = DesignerContext.DocumentContext.DbConnections.Where(action => ProviderFilters.Contains(action.Value.DbInfo.DataProvider)).Select(action => action.Key).ToList();
            }
            return actionNames;
        }

        /// <summary>
        /// Sets SharingConnection from this button's state and updates the view only when the
        /// button ends up checked.
        /// </summary>
        private void radioButtonSharedConn_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.SharingConnection = radioButtonSharedConn.IsChecked == true;

            if (radioButtonSharedConn.IsChecked == true)
                HandleAvailabilityOfOptions();
        }

        /// <summary>
        /// Mirror of the handler above: checking the own-connection button turns sharing off.
        /// </summary>
        private void radioButtonDbInfo_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            CurrentInstance.SharingConnection = radioButtonDbInfo.IsChecked != true;

            if (radioButtonDbInfo.IsChecked == true)
                HandleAvailabilityOfOptions();
        }

        /// <summary>
        /// Stores the selected text as the shared connection name, or null when nothing is
        /// selected. It is skipped during refresh and reload so that the saved name survives the
        /// combo being cleared.
        /// </summary>
        private void comboBoxSharedConnections_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_ModifiedByRefresh || _SharedActionComboBoxLoading)
                return;

            CurrentInstance.SharedConnectionName = comboBoxSharedConnections.SelectedItem?.ToString();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            radioButtonSharedConn.Content = Localizable.Controls.WizardpageDataflowDbInfoAndSharedConnection_radioButtonSharedConn_Text;
            radioButtonDbInfo.Content = Localizable.Controls.WizardpageDataflowDbInfoAndSharedConnection_radioButtonDbInfo_Text;
        }
    }
}
