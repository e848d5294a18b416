/*
 * Shows a record's detail data set in a tree data grid, with the message list attached. SetData
 * may be called from any thread: it marshals to the UI thread and waits, then drops every empty
 * table along with its relations before binding what remains. When nothing remains, the grid's
 * source and message list are cleared and the previous binding is not kept.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControlsWPF;

namespace Selmerel.TransferControls;

public partial class RecordLevelDetailDataView : BaseControl_WPF
{
    public MessageItemList MessageList { get; set; }

    public RecordLevelDetailDataView()
    {
        InitializeComponent();

        treeDataGrid.OverrideLocalRestriction = false;
    }

    public string HeaderText
    {
        get => headerPanelLabel.Content as string;
        set => headerPanelLabel.Content =  value;
    }

    public void SetData(DataSet dataTable)
    {
        if (!Dispatcher.CheckAccess())
        {
            // Dispatcher.Invoke runs PerformSetData on the UI thread and blocks the caller until
            // it has finished.
            Dispatcher.Invoke(new SetDataDelegate(PerformSetData), new object[] { dataTable });
            return;
        }

        PerformSetData(dataTable);
    }

    private void PerformSetData(DataSet dataSet)
    {
        if (dataSet != null)
        {
            RemoveEmptyTables(dataSet);
        }

        // A null set, or one whose tables were all empty, only clears the grid; its visibility is
        // left as it was.
        if (dataSet == null || dataSet.Tables.Count == 0)
        {
            Clear();
            return;
        }

        Clear();

        treeDataGrid.Visibility = Visibility.Visible;
        treeDataGrid.MessageList = MessageList;
        treeDataGrid.DataSource = dataSet;
    }

    private void RemoveEmptyTables(DataSet dataSet)
    {
        var emptyTables = new List<DataTable>();

        var relationsToRemove = new List<DataRelation>();

        // Empty tables are gathered first because removing a table while enumerating Tables would
        // throw.
        foreach (DataTable dtRow in dataSet.Tables)
        {
            if (dtRow.Rows.Count == 0) emptyTables.Add(dtRow);
        }

        foreach (DataTable dtTables in emptyTables)
        {
            relationsToRemove.Clear();

            foreach (DataRelation relation in dtTables.ChildRelations)
            {
                relationsToRemove.Add(relation);
            }
            foreach (DataRelation relation in dtTables.ParentRelations)
            {
                relationsToRemove.Add(relation);
            }
            
            // A table that still takes part in a relation cannot be removed from the set, so its
            // parent and child relations are removed first, each checked by name in case an
            // earlier table already removed it.
            foreach (DataRelation dataRelation in relationsToRemove)
            {
                if (dataSet.Relations.Contains(dataRelation.RelationName))
                    dataSet.Relations.Remove(dataRelation);
            }

            dataSet.Tables.Remove(dtTables);
        }
    }

    private void Clear()
    {
        treeDataGrid.DataSource = null;
        treeDataGrid.MessageList = null;
    }

    private delegate void SetDataDelegate(DataSet dataTable);
}
