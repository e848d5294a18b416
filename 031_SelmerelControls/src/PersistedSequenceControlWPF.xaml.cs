/*
 * Lets the user pick a database connection and a persisted sequence by name for a sequence
 * generator, and set its batch size, step and memory-preview option. Values flow from the
 * generator into the editors in RefreshDetails and back through the change handlers, and the
 * inherited Suspended flag blocks echo and re-entry. The sequence-name list is loaded lazily:
 * _ComboNeedsFilling is set on load and after a new connection, and the database is read only when
 * the drop-down opens. Choosing a connection replaces DbInfo, may offer sequence maintenance, and
 * then resets the list and which controls are enabled.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Editors;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using ComboBox = System.Windows.Controls.ComboBox;
using UserControl = System.Windows.Controls.UserControl;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for PersistedSequenceControlWPF.xaml
    /// </summary>
    public partial class PersistedSequenceControlWPF : SequenceControlBaseWPF
    {
        #region Properties

        public string TextBoxBatchSizeValue => textBoxBatchSize.Value?.ToString();
        public string TextBoxStepValue => textBoxStep.Value?.ToString();
        #endregion

        #region Construction

        public PersistedSequenceControlWPF()
        {
            InitializeComponent();
            
            this.Loaded += PersistedSequenceControlWPF_Loaded;

            textBoxBatchSize.ValueChanged += textBoxBatchSize_TextChanged;
            buttonDbConnection.Click += buttonDbConnection_Click;
            comboBoxSequenceName.SelectionChanged += comboBoxSequenceName_SelectedIndexChanged;
            comboBoxSequenceName.DropDownOpened += comboBoxSequenceName_DropDown;
            checkboxUseMemPreview.Checked += checkboxUseMemPreview_CheckedChanged;
            checkboxUseMemPreview.Unchecked += checkboxUseMemPreview_CheckedChanged;
            textBoxStep.ValueChanged += textBoxStep_TextChanged;
        }

        /// <summary>
        /// Outside design mode, shows the stored connection, marks the sequence list to be loaded
        /// on the next drop-down and sets which controls are enabled.
        /// </summary>
        private void PersistedSequenceControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignMode)
                return;

            SetConnectionDetails(SequenceGenerator.DbInfo);
            _ComboNeedsFilling = true;
            SetControlState();
        }

        #endregion

        #region Control Events

        private void comboBoxSequenceName_DropDown(object sender, EventArgs e)
        {
            if (Suspended)
                return;

            // The flag is cleared only after FillSequenceCombo succeeds, so a failed load is
            // retried the next time the list opens.
            if (_ComboNeedsFilling)
            {
                try
                {
                    Suspended = true;
                    FillSequenceCombo();
                    _ComboNeedsFilling = false;
                }
                catch (Transfer.TransferException te)
                {
                    _ComboNeedsFilling = true;
                    // When the localized connection-failure text contains the exception message, a
                    // message saying the connection details are missing is shown instead of the
                    // raw exception.
                    if (Localizable.Messages.UnableToConnectToDatabase_P0.Text.Contains(te.Message))
                    {
                        InfoBoxWPF.ShowError(Localizable.Messages.DatabaseConnectionDetailIsNotProvided.Text);
                    }
                    else
                    {
                        InfoBoxWPF.ShowError(te);
                    }
                    // After an error the combo is focused and Send raises a synthesized key event
                    // through the input manager.
                    comboBoxSequenceName.Focus();
                    Send(Key.Escape);
                    
                }
                finally
                {
                    Suspended = false;
                }
            }


        }

        private void checkboxUseMemPreview_CheckedChanged(object sender, EventArgs e)
        {
            if (Suspended)
                return;

            SequenceGenerator.UseMemoryGeneratorForPreview = checkboxUseMemPreview.IsChecked.Value;
        }

     
        

        /// <summary>
        /// Replaces the combo items with the names of the sequences stored on the generator's
        /// connection. The list is cleared first, so when either check below throws a
        /// TransferException, which the drop-down handler catches, the combo is left empty.
        /// </summary>
        private void FillSequenceCombo()
        {
            comboBoxSequenceName.Items.Clear();

            if (SequenceGenerator.DbInfo.DataProvider == DataProviderType.NullProvider)
            {
                throw new Transfer.TransferException(Localizable.Messages.DatabaseInfoNotSet.Text);
            }

            var persister = new DatabaseSequencePersister { DbInfo = SequenceGenerator.DbInfo };
            if (!persister.DoesPeristedSequenceTableExist())
            {
                throw new Transfer.TransferException(Localizable.Messages.TheSpecifiedDatabaseConnectionDoesNotContainTheNecessaryTableToPersistASequence_CreateOneViaTheSequenceMaintenanceWindow.Text);
            }

            // Only each sequence's Name is added, so the selected item is later read back as a
            // string.
            foreach (PersistedSequence sequence in (System.Collections.Generic.List<PersistedSequence>)persister.GetList())
            {
                comboBoxSequenceName.Items.Add(sequence.Name);
            }


        }

        private void comboBoxSequenceName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Suspended)
                return;

            Suspended = true;
            SequenceGenerator.SequenceName = comboBoxSequenceName.SelectedItem as string;
            Suspended = false;
        }

        /// <summary>
        /// Suspended stays raised across the await, so the other handlers ignore events while the
        /// connection dialog and any maintenance command run. A DbException clears the connection,
        /// empties the connection text and disables the dependent controls before the error is
        /// shown.
        /// </summary>
        private async void buttonDbConnection_Click(object sender, EventArgs e)
        {
            if (Suspended)
                return;

            try
            {
                Suspended = true;
                await GetDbInfo();
            }
            catch (System.Data.Common.DbException exc)
            {
                SequenceGenerator.DbInfo = null;
                SetConnectionDetails(SequenceGenerator.DbInfo);
                SetControlState();
                InfoBoxWPF.ShowError(exc);
            }
            finally
            {
                Suspended = false;
            }
        }

        /// <summary>
        /// An empty input is ignored and the last BatchSize is kept; otherwise the editor value is
        /// cast to int.
        /// </summary>
        private void textBoxBatchSize_TextChanged(object sender, EventArgs e)
        {
            if (Suspended)
                return;

            if (!textBoxBatchSize.Value.HasValue)
                return;

            Suspended = true;
            int nrowsPerBatch = (int)textBoxBatchSize.Value.Value;
            SequenceGenerator.BatchSize = nrowsPerBatch;
            Suspended = false;
        }

        private void textBoxStep_TextChanged(object sender, EventArgs e)
        {
            if (Suspended)
                return;

            if (!textBoxStep.Value.HasValue)
                return;

            Suspended = true;
            SequenceGenerator.Step = (int)textBoxStep.Value.Value;
            Suspended = false;
        }

        #endregion

        #region Methods 

        /// <summary>
        /// Suspended is raised for the whole refresh, so the editor, combo and checkbox assignments
        /// below do not write back into the generator.
        /// </summary>
        protected override void RefreshDetails()
        {
            base.RefreshDetails();

            Suspended = true;
          
            textBoxBatchSize.Value = SequenceGenerator.BatchSize;
            textBoxStep.Value = SequenceGenerator.Step;
            textBoxDbConnectionInfo.Text = SequenceGenerator.DbInfo != null ? SequenceGenerator.DbInfo.ToString() : string.Empty;
            // When the list has not been loaded yet, the stored name is added as the only item so
            // it can be shown as selected without a database query. _ComboNeedsFilling stays set,
            // so the first drop-down replaces it with the full list.
            if (comboBoxSequenceName.Items.Count == 0 && !string.IsNullOrEmpty(SequenceGenerator.SequenceName))
            {
                comboBoxSequenceName.Items.Add(SequenceGenerator.SequenceName ?? null);
                comboBoxSequenceName.SelectedIndex = 0;
            }
            else
            {
                comboBoxSequenceName.SelectedItem = SequenceGenerator.SequenceName;
            }
            checkboxUseMemPreview.IsChecked = SequenceGenerator.UseMemoryGeneratorForPreview;
            SetControlState();

            Suspended = false;
        }

        /// <summary>
        /// Returns early when the connection dialog yields null, which leaves DbInfo and the combo
        /// untouched. Otherwise the new connection is stored before its sequence table is checked,
        /// and declining the maintenance offer still keeps the connection.
        /// </summary>
        private async Task GetDbInfo()
        {
            var databaseInfo = SequenceGenerator.DbInfo;
            databaseInfo = GetDbInfo("RecentSequenceConnection", databaseInfo, true);

            if (databaseInfo != null)
            {
                SequenceGenerator.DbInfo = databaseInfo;
            }
            else return;
           
            
            var persister = new DatabaseSequencePersister { DbInfo = databaseInfo };
            if (!persister.DoesPeristedSequenceTableExist())
            {
                var result = InfoBoxWPF.ShowYesNo(Localizable.Messages.ThedatabaseyouhavespecifieddoesnotcontainasequencetableWouldyouliketomanagesequencesnow.Text);
                if (result == MessageBoxResult.Yes)
                {
                    var command = new SequenceMaintenanceCommand();
                    if (command.IsAsync)
                    {
                        await command.RunCommandAsync();
                    }
                    else
                    {
                        command.RunCommand();
                    }
                }
            }

            SetConnectionDetails(SequenceGenerator.DbInfo);
            // Names loaded for the previous connection are discarded and the flag is set, so the
            // next drop-down reads the list from the new database.
            comboBoxSequenceName.Items.Clear();
            _ComboNeedsFilling = true;
            SetControlState();
            
        }
        
        protected override void SetControlState()
        {
            base.SetControlState();

            // The combo and the details group both depend on a connection, so both are enabled
            // exactly when DbInfo is non-null.
            comboBoxSequenceName.IsEnabled = groupBoxDetails.IsEnabled = SequenceGenerator.DbInfo != null;
        }

        private void SetConnectionDetails(DatabaseInfo databaseInfo)
        {
            if (databaseInfo == null)
            {
                textBoxDbConnectionInfo.Text = string.Empty;
            }
            else
            {
                textBoxDbConnectionInfo.Text = databaseInfo.ToString();
            }
        }

        
        /// <summary>
        /// Opens the connection dialog with the given info as its starting point. It always asks
        /// for a schema and asks for a database name only when includeDatabaseName is true, and
        /// offers only the providers returned by GetSequenceDbProviders. Callers treat a null
        /// result as no new connection.
        /// </summary>
        protected DatabaseInfo GetDbInfo(string defaultTag, DatabaseInfo dbInfo, bool includeDatabaseName)
        {
            var connectionUi = new ConnectionInfoUIWPF
            {
                FileContextProvider = DesignerContext,
                AskForDatabaseName = includeDatabaseName,
                AskForSchema = true
            };

           return connectionUi.GetDbInfo(dbInfo, defaultTag, false, JaldaLinContext.Client.DbProviders.GetSequenceDbProviders());
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            groupBoxDetails.Header = Localizable.Controls.SequenceControlBase_groupBoxDetails_Text;
            label4.Content = Localizable.Controls.PersistedSequenceControl_label4_Text;
            buttonDbConnection.Content = Localizable.Controls.PersistedSequenceControl_buttonDbConnection_Text;
            labelSeqName.Content = Localizable.Controls.PersistedSequenceControl_labelSeqName_Text;
            label1.Content = Localizable.Controls.PersistedSequenceControl_label1_Text;
            checkboxUseMemPreview.Content = Localizable.Controls.PersistedSequenceControl_checkboxUseMemPreview_Text;
            label2.Content = Localizable.Controls.PersistedSequenceControl_label2_Text;
        }



        #endregion

        /// <summary>
        /// True while the sequence list must be read from the database on the next drop-down
        /// opening.
        /// </summary>
        private bool _ComboNeedsFilling = true;


        /// <summary>
        /// Builds a KeyDown routed event for the primary keyboard's active input source and feeds
        /// it to the input manager. Nothing is sent when there is no primary device or no active
        /// source.
        /// </summary>
        public static void Send(Key key)
        {
            if (Keyboard.PrimaryDevice != null)
            {
                if (Keyboard.PrimaryDevice.ActiveSource != null)
                {
                    var e = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Down) { RoutedEvent = Keyboard.KeyDownEvent };
                    InputManager.Current.ProcessInput(e);
                }
            }
        }
    }
}
