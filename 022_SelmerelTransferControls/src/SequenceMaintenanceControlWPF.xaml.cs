/*
 * Lets the user choose a database connection and maintain the sequences stored there. On load, or
 * after a connection is chosen, SetControlState checks for the sequence table, offers to create
 * it, and loads the list through the persister; the SequenceList setter then refills the grid and
 * selects the first entry. Selecting a row loads that saved sequence by Id into the details
 * editor, after asking whether to drop unsaved changes, and an abandoned new sequence with Id 0 is
 * removed. The Suspend flag stops selection changes made by the control itself from re-entering
 * that handler, and a timer refreshes the toolbar's enabled state.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.TransferControls
{
    public partial class SequenceMaintenanceControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// GetNextId scans names that begin with this prefix to number new sequences.
        /// </summary>
        private const string _DefaultSequenceNamePrefix = "Sequence";
        private readonly string _CurrentValue = Localizable.Strings.CurrentValue;
        private readonly string _SequenceName = "Name";

        /// <summary>
        /// The DbInfo setter copies the connection onto this persister, so saving, loading,
        /// deleting and listing all use the chosen database.
        /// </summary>
        public DatabaseSequencePersister Persister { get; set; } = new DatabaseSequencePersister();
        private PersistedSequence _CurrentSequence;

        private DatabaseInfo _DbInfo;

        private PersistedSequenceList _SequenceList;

        private SequenceGridWPF sequencesGrid;
        private ObservableCollection<PersistedSequence> observableSequenceList;
        /// <summary>
        /// Set by SetControlState once the sequence table exists or has been created;
        /// CanAddSequence requires it.
        /// </summary>
        private bool HasValidDbInfo;

        public SequenceMaintenanceControlWPF()
        {
            this.InitializeComponent();
            Timer.Start();
            Timer.Tick += Instance_TimerTick;

            // OnLoad runs after the constructor has built the grid and toolbars, so they exist
            // when the default connection fills them.
            Loaded += (_, _) => OnLoad();

            BuildGrid();
            BuildToolbars();
        }

        public PersistedSequence CurrentSequence
        {
            get => _CurrentSequence;
            set
            {
                _CurrentSequence = value;
                sequenceDetailsControl.ValidationRule = value;
            }
        }

        public PersistedSequenceList SequenceList
        {
            get => _SequenceList;
            set
            {
                // In the designer the assignment is ignored entirely.
                if (DesignMode)
                    return;

                _SequenceList = value;
                // A null value clears the field but leaves the grid rows as they were, which is
                // why SetControlState clears the collection itself.
                if (_SequenceList != null)
                {
                    FillGrid();
                    SetDefaultSequenceAsCurrent();
                }
            }
        }

        public bool CanMoveToPreviousSequence
        {
            get
            {
                if (sequencesGrid.SelectedItem == null)
                    return false;
                return sequencesGrid.SelectedIndex > 0;
            }
        }

        public bool CanDeleteSequence => sequencesGrid.SelectedItem != null;
        public bool CanSaveSequence => CurrentSequence?.IsDirty == true;
        /// <summary>
        /// A new sequence can be added only when nothing is current or the current one has been
        /// saved, so an unsaved new sequence must be saved before another is added.
        /// </summary>
        public bool CanAddSequence => HasValidDbInfo && (CurrentSequence == null || CurrentSequence.Id > 0);

        public bool CanMoveToNextSequence
        {
            get
            {
                if (sequencesGrid?.SelectedItem == null)
                    return false;
                // True unless the selection is the last row. With 3 rows, index 1 allows moving
                // and index 2 does not.
                return sequencesGrid.SelectedIndex < observableSequenceList.Count - 1;
            }
        }

        private bool Suspend { get; set; }

        public DatabaseInfo DbInfo
        {
            get => _DbInfo;
            set
            {
                _DbInfo = value;
                Persister.DbInfo = value;
            }
        }

        /// <summary>
        /// Runs on each tick, so the toolbar buttons follow the Can properties without explicit
        /// refresh calls.
        /// </summary>
        private void Instance_TimerTick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(sequenceDetailsControl.ToolBar.CommandLinks);
        }

        private void BuildToolbars()
        {
            SequencesToolbarBuilder builder = new SequencesToolbarBuilder(this);
            builder.BuildRulesEditorToolbar(sequenceDetailsControl.ToolBar, sequencesGrid);
        }

        internal void AddRule()
        {
            PersistedSequence validationRule = new PersistedSequence();
            // With existing Sequence2 and Sequence7, GetNextId returns 8 and the new entry is
            // named Sequence8.
            validationRule.Name = string.Format(_DefaultSequenceNamePrefix + GetNextId());
            SequenceList.Add(validationRule);

            AddSequenceToGrid(validationRule);
            // Changing the selection may run the selection handler, which checks the previous
            // sequence for unsaved changes before the new one becomes current.
            SetSelectedRow(observableSequenceList.Count - 1);
            CurrentSequence = validationRule;
        }

        private long GetNextId()
        {
            long id = 0;
            foreach (PersistedSequence di in SequenceList)
            {
                // A name like "Sequence12" counts, while "SequenceA" or a name without the prefix
                // is skipped; if none match, the result is 1.
                if (di.Name.StartsWith(_DefaultSequenceNamePrefix))
                {
                    var nameBreak = di.Name.Substring(_DefaultSequenceNamePrefix.Length);
                    long val;
                    if (long.TryParse(nameBreak, out val))
                    {
                        if (val > id)
                            id = val;
                    }
                }
            }

            return ++id;
        }

        internal void SaveSequence()
        {
            try
            {
                Persister.Save(CurrentSequence);
                RefreshRow(sequencesGrid.SelectedItem as PersistedSequence, CurrentSequence);
            }
            catch (CPObjectPersistenceException ex)
            {
                InfoBoxWPF.ShowError(ex, Localizable.Messages.ErrorSavingSequenceToDatabase.Text);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex, ex.Message);
            }
        }

        internal void RemoveSequence()
        {
            if (CurrentSequence == null)
                return;

            try
            {
                // Only a saved sequence (Id above 0) is deleted from the database; a new one is
                // only dropped from the lists.
                if (CurrentSequence.Id > 0)
                {
                    Persister.Delete(CurrentSequence.Id);
                }

                SequenceList.Remove(CurrentSequence.Id);
                observableSequenceList.Remove(sequencesGrid.SelectedItem as PersistedSequence);
                // Suspend keeps the selection handler from prompting about or reloading the
                // removed sequence while the first row is reselected.
                Suspend = true;
                try
                {
                    SetDefaultSequenceAsCurrent();
                }
                finally
                {
                    Suspend = false;
                }
            }
            catch (TransferException tex)
            {
                InfoBoxWPF.ShowError(tex);
            }
            catch (CPException ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void MoveToPreviousRule()
        {
            // With no selection or the first row selected, the index becomes 0; otherwise it drops
            // by one, so 3 becomes 2.
            var index = 1;
            if (sequencesGrid.SelectedIndex > 0)
                index = sequencesGrid.SelectedIndex;

            sequencesGrid.SelectedIndex = --index;
        }

        public void MoveToNextSequence()
        {
            // With no selection (-1) this selects row 0; otherwise it selects the next row.
            int index = -1;
            if (sequencesGrid.SelectedIndex >= 0)
                index = sequencesGrid.SelectedIndex;

            sequencesGrid.SelectedIndex = ++index;
        }

        private void FillGrid()
        {
            // A new collection is made on each fill, so the grid is rebound instead of being
            // updated item by item.
            observableSequenceList = new ObservableCollection<PersistedSequence>();
            foreach (PersistedSequence validationRule in SequenceList)
            {
                AddSequenceToGrid(validationRule);
            }

            sequencesGrid.ItemsSource = observableSequenceList;

            if (observableSequenceList.Count == 0)
                return;

            // This selection change reaches the selection handler unless Suspend is set.
            sequencesGrid.SelectedItem = observableSequenceList[0];
        }

        private void SetDefaultSequenceAsCurrent()
        {
            if (SequenceList.Count == 0)
            {
                sequenceDetailsControl.Clear();
                CurrentSequence = null;
                return;
            }

            SetSelectedRow(0);
            // The list's own first object becomes current, replacing any copy the selection
            // handler loaded, and its dirty flag is cleared both through the persister and
            // directly.
            CurrentSequence = SequenceList[0];

            Persister.ResetDirtyFlag(CurrentSequence);
            CurrentSequence.IsDirty = false;
        }

        private void AddSequenceToGrid(PersistedSequence rule)
        {
            observableSequenceList.Add(rule);
        }

        private void RefreshRow(PersistedSequence row, PersistedSequence rule)
        {
            // Rows are matched by Id rather than by reference, because the saved object may differ
            // from the grid's. If no row matches, IndexOf of null gives -1 and the saved object is
            // appended.
            var tempRow = observableSequenceList.FirstOrDefault(i => i.Id == row.Id);
            var rowIndex = observableSequenceList.IndexOf(tempRow);
            if (rowIndex >= 0)
                observableSequenceList[rowIndex] = rule;
            else
                observableSequenceList.Add(rule);
            sequencesGrid.SelectedItem = rule;
            CurrentSequence = rule;
        }

        private void SetSelectedRow(int index)
        {
            // Out-of-range indexes, including -1 from GetIndex, are ignored.
            if (index < 0 || index >= observableSequenceList.Count)
                return;
            sequencesGrid.SelectedIndex = index;
        }

        private void RemoveRow(int index)
        {
            if (index < 0 || index >= observableSequenceList.Count)
                return;

            observableSequenceList.RemoveAt(index);
        }

        private void BuildGrid()
        {
            sequencesGrid = new SequenceGridWPF(this);
            sequencesGrid.SelectionChanged += sequencesGrid_SelectionChanged;
            sequencesGrid.AddTextColumn(_SequenceName, "Name", true, DataType.String, System.Windows.Data.UpdateSourceTrigger.PropertyChanged);
            sequencesGrid.AddTextColumn(_CurrentValue, "CurrentValue", true, DataType.String, System.Windows.Data.UpdateSourceTrigger.PropertyChanged);

            panel1.Content = sequencesGrid;
        }

        protected void OnLoad()
        {
            if (DesignMode)
                return;

            // Uses the same tag that GetDbInfo passes to the connection dialog.
            var dbInfo = DefaultManager.GetDefaultDbInfo("RecentSequenceConnection");
            if (dbInfo != null)
            {
                DbInfo = dbInfo;
                SetControlState();
            }
        }

        private void sequencesGrid_SelectionChanged(object sender, EventArgs e)
        {
            // Re-entry guard, so selection changes made by this handler or by RemoveSequence do
            // not run it again.
            if (Suspend) return;

            try
            {
                Suspend = true;

                if (sequencesGrid.SelectedItem != null &&
                    !ReferenceEquals(this.CurrentSequence, sequencesGrid.SelectedItem as PersistedSequence))
                {
                    var curRule = CurrentSequence;

                    // Only an edited current sequence triggers the prompt; answering No puts the
                    // selection back on its row.
                    if (curRule?.IsDirty == true)
                    {
                        if (InfoBoxWPF.ShowYesNo(System.Windows.Application.Current.MainWindow, Localizable.Messages.UnsavedchangesdetectedDiscardchanges.Text) == System.Windows.MessageBoxResult.No)
                        {
                            // GetIndex gives a position in SequenceList, which is used as the grid
                            // row, so this relies on the grid collection following SequenceList's
                            // order.
                            SetSelectedRow(GetIndex());
                            return;
                        }

                        // A discarded sequence that was never saved is dropped from both the grid
                        // and the list.
                        if (CurrentSequence.Id == 0)
                        {
                            RemoveRow(GetIndex());
                            SequenceList.Remove(CurrentSequence);
                        }
                    }

                    var newRule = sequencesGrid.SelectedItem as PersistedSequence;
                    try
                    {
                        // A saved sequence is reloaded from the database by Id, while a new one is
                        // edited as it is.
                        if (newRule != null && newRule.Id > 0)
                        {
                            CurrentSequence = Persister.Load(newRule.Id);
                        }
                        else
                        {
                            CurrentSequence = newRule;
                        }
                    }
                    catch
                    {
                        // Any load failure leaves no current sequence instead of passing the
                        // exception on.
                        CurrentSequence = null;
                    }
                }
            }
            finally
            {
                Suspend = false;
            }
        }

        private int GetIndex()
        {
            // Falls back to matching by Id when the current object is not the list's instance, for
            // example one returned by Persister.Load; it returns -1 if neither matches.
            var index = SequenceList.IndexOf(CurrentSequence);

            if (index < 0)
            {
                foreach (var rule in SequenceList)
                {
                    if (rule.Id == CurrentSequence.Id)
                    {
                        return SequenceList.IndexOf(rule);
                    }
                }
            }

            return index;
        }

        private void buttonDbConnection_Click(object sender, EventArgs e)
        {
            GetDbInfo();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label4.Content = Localizable.Controls.SequenceMaintenanceControl_label4_Text;
            buttonDbConnection.Content = Localizable.Controls.SequenceMaintenanceControl_buttonDbConnection_Text;
        }

        private void GetDbInfo()
        {
            DatabaseInfo dbInfo = DbInfo;
            // Opens the connection dialog with the current connection, asking for the database
            // name; a null result leaves the connection unchanged.
            dbInfo = GetDbInfo("RecentSequenceConnection", dbInfo, true);
            if (dbInfo != null)
            {
                DbInfo = dbInfo;
                SetControlState();
            }
        }

        private void SetControlState()
        {
            SetConnectionDetails(DbInfo);
            try
            {
                // The details editor is enabled only when a connection is set and the sequence
                // table exists there.
                sequenceDetailsControl.IsEnabled = DbInfo != null && Persister.DoesPeristedSequenceTableExist();
                if (!sequenceDetailsControl.IsEnabled)
                {
                    HasValidDbInfo = false;
                    if (InfoBoxWPF.ShowYesNo(Localizable.Messages.SequencetabledoesnotexistinspecifieddatasourceDoyouwishtocreateit.Text) == System.Windows.MessageBoxResult.Yes)
                    {
                        Persister.CreatePeristedSequenceTable();
                        HasValidDbInfo = true;
                    }
                    else
                    {
                        // Declining to create the table leads to the catch below, which clears the
                        // list, grid and editor and disables the editor.
                        throw new TransferException(Localizable.Messages.YouMustProvideAValidSequenceDataSource_PleaseChooseAnother.Text);
                    }
                }
                else
                {
                    HasValidDbInfo = true;
                }

                // Assigning the list refills the grid and selects the first sequence.
                SequenceList = Persister.GetList();

                sequenceDetailsControl.IsEnabled = true;
            }
            catch (TransferException tex)
            {
                InfoBoxWPF.ShowError(tex);

                SequenceList = null;
                // Cleared here because the null assignment above leaves the grid rows in place.
                observableSequenceList?.Clear();
                sequenceDetailsControl.Clear();
                CurrentSequence = null;
                sequenceDetailsControl.IsEnabled = false;
            }
        }

        private void SetConnectionDetails(DatabaseInfo databaseInfo)
        {
            if (databaseInfo == null)
            {
                textBoxDbConnectionInfo.Text = string.Empty;
                return;
            }

            textBoxDbConnectionInfo.Text = databaseInfo.ToString();
        }

        protected DatabaseInfo GetDbInfo(string defaultTag, DatabaseInfo dbInfo, bool includeDatabaseName)
        {
            // The dialog always asks for a schema, and asks for the database name only when
            // includeDatabaseName is true.
            return new ConnectionInfoUIWPF
            {
                AskForDatabaseName = includeDatabaseName,
                AskForSchema = true,
            }.GetDbInfo(dbInfo, defaultTag, false);
        }
    }
}
