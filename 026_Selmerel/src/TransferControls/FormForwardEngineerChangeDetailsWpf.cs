/*
 * Confirmation dialog shown before forward-engineering changes are applied. It lists one grid row
 * per changed table from a schema diff, shows the target connection, and lets the user switch
 * primary key, foreign key and index generation. The checkbox handlers write straight into the
 * ForwardEngineerContext's target options, so the caller's context already holds the choices when
 * the dialog closes. Callers set Document, Diff and IsAllEntitiesSelected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel.Schema;
using Selmerel.UserInterface.WPFWrappers.Helper;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// One row of the change grid, filled from the words of a table's first change detail.
    /// </summary>
    internal class LogGridRowChanges
    {
        public string Operation { get; set; }
        public string ObjectName { get; set; }
        public string Type { get; set; }        
    }
    
    public partial class FormForwardEngineerChangeDetailsWpf : OKCancelDialogFormWPF
    {
        private DataModelDocument _document;
        private ForwardEngineerContext _context;
        
        private readonly ObservableCollection<LogGridRowChanges> logGridRowChanges = new ObservableCollection<LogGridRowChanges>();

        public FormForwardEngineerChangeDetailsWpf(ForwardEngineerContext context)
        {
            InitializeComponent();

            _context = context;
            pictureBox1.Source = TransferFlowUI.Properties.Resources.alert.ToWpfImage().Source;
            _context = context;
            primaryKeyCheckBox.Checked += PrimaryKeyCheckBox_CheckedChanged;
            primaryKeyCheckBox.Unchecked += PrimaryKeyCheckBox_CheckedChanged;

            foreignKeyCheckBox.Checked += ForeignKeyCheckBox_CheckedChanged;
            foreignKeyCheckBox.Unchecked += ForeignKeyCheckBox_CheckedChanged;

            indexCheckBox.Checked += IndexCheckBox_CheckedChanged;
            indexCheckBox.Unchecked += IndexCheckBox_CheckedChanged;
            UseScrollViewer = false;
        }

        /// <summary>
        /// Read only in LocalizeStringsAfterLoading to pick the title, so a value set after that
        /// runs does not change it.
        /// </summary>
        public bool IsAllEntitiesSelected { get; set; }

        public DataModelDocument Document
        {
            set
            {
                _document = value;
                // Requires DbInfo to be non-null; the connection detail is shown as soon as the
                // document is assigned.
                lblConnection.Content = _document.DbInfo.GetDetail(true);
            }
        }

        public DbSchemaDiff Diff
        {
            set => SetDiff(value);
        }

        public string[] SelectedActionNames { get; set; }

        protected override void LocalizeStringsAfterLoading()
        {
            base.LocalizeStringsAfterLoading();
            Title = IsAllEntitiesSelected ? Localizable.Strings.ApplyScriptsAll : Localizable.Strings.ApplyScriptsSelected;
            Icon = IconManager.GetImage(Localizable.Images.ForwardEngineer);
            lblConfirm.Content = Localizable.Strings.SureApplyChanges;
            OKButtonText = Localizable.Strings.Execute;
        }

        /// <summary>
        /// Each table's first change detail is split on spaces, the first word becoming Type and
        /// the last Operation: "Table Orders created" gives Type "Table" and Operation "created". A
        /// table with no details makes First() throw; the error is shown and ItemsSource is not
        /// assigned, even for rows already added. Rows are appended, so a second diff adds to the
        /// first.
        /// </summary>
        private void SetDiff(DbSchemaDiff schemaDiff)
        {
            try
            {
                foreach (TableDiff table in schemaDiff.Tables)
                {
                    var changeDetail = table.ChangeDetails.First();
                    var test = changeDetail.Split(' ');
                    logGridRowChanges.Add(new LogGridRowChanges
                    {
                        Operation = test.Last(),
                        ObjectName = $"[{table.Name}]",
                        Type = test[0]
                    });
                }

                gridLogs.ItemsSource = logGridRowChanges;
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception.Message);
            }
        }

        private void PrimaryKeyCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            _context.ForwardEngineerTargetOptions.GeneratePrimaryKeys = primaryKeyCheckBox.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Checking foreign keys disables the primary key box and forces it on, which raises its
        /// Checked event and sets GeneratePrimaryKeys; unchecking re-enables the box and keeps its
        /// current state.
        /// </summary>
        private void ForeignKeyCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            primaryKeyCheckBox.IsEnabled = !foreignKeyCheckBox.IsChecked.GetValueOrDefault();
            primaryKeyCheckBox.IsChecked = primaryKeyCheckBox.IsEnabled ? primaryKeyCheckBox.IsChecked : true;
            _context.ForwardEngineerTargetOptions.GenerateForeignKeys = foreignKeyCheckBox.IsChecked.GetValueOrDefault();
        }

        private void IndexCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            _context.ForwardEngineerTargetOptions.GenerateIndexes = indexCheckBox.IsChecked.GetValueOrDefault();
        }
    }
}
