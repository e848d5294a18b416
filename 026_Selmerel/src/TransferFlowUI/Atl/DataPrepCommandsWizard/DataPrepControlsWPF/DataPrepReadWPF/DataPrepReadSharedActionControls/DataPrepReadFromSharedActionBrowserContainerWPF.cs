/*
 * Carries a changed select query in an event argument. Also hosts a browser that shows a report
 * layout, when the metadata it is given is one. Any other metadata hides the browser, and because
 * Visibility.Hidden is used the browser still keeps its space in the layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.RulesEngine;
using Selmerel.Parsers.Atl;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using WpfControls = System.Windows.Controls;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls
{
    /// <summary>
    /// This event arg is used on select query change event to store the new select query
    /// </summary>
    public class SelectQueryChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the query unchanged for handlers to read.
        /// </summary>
        public SelectQueryChangedEventArgs(AtlAqlQuery newSelectQuery)
        {
            NewSelectQuery = newSelectQuery;
        }

        public AtlAqlQuery NewSelectQuery { get; }
    }

    /// <summary>
    /// Interaction logic for DataPrepReadFromSharedActionBrowserContainerWPF.xaml
    /// </summary>
    public partial class DataPrepReadFromSharedActionBrowserContainerWPF : BaseUserControlWPF
    {
        /// <summary>
        /// These are public, assignable heights for field selection. They are not read anywhere in
        /// this class.
        /// </summary>
        public int FieldSelectionHeight100WithVariable = 500;
        public int FieldSelectionHeight100WithOutVariable = 550;
        public int FieldSelectionHeight125WithOutVariable = 335;
        public int FieldSelectionHeight125WithVariable = 280;
        
        public DataPrepReadFromSharedActionBrowserContainerWPF()
        {
            InitializeComponent();
        }

        public DataPrepReadFromSharedActionBrowserContainerWPF(
            DataPrepReadControlBaseWPF sharedActionControl,
            IMetaObject layout)
        {
            // The passed read control is not kept. Only the layout is used, right after the XAML
            // content is created.
            InitializeComponent();
            SetLayout(layout);
        }

        private void SetLayout(IMetaObject layout)
        {
            if (layout is ReportLayout reportMiningLayout)
            {
                DPxRMDBrowser.SetLayout(reportMiningLayout);
                return;
            }

            // Hidden rather than Collapsed, so the browser's area stays reserved while it is
            // empty.
            DPxRMDBrowser.Visibility = Visibility.Hidden;
        }
    }
}
