/*
 * Builds a drop panel that places four command cells in a two-by-two grid. Any drop on the panel
 * itself or on one of its cells is forwarded through a single SourceDropped event. The constructor
 * loads the markup first because the cells are added to CommandGrid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.Atl;

/// <summary>
/// Interaction logic for AtlCommandsDragDropPanelWPF.xaml
/// </summary>
public partial class AtlCommandsDragDropPanelWPF
{
    public EventHandler SourceDropped;

    public readonly List<AtlCommandCellWPF> CellsList = new()
    {
        new AtlReadCommandCellWPF(),
        new AtlJoinCommandCellWPF(),
        new AtlUnionCommandCellWPF(),
        new AtlLookupCommandCellWPF(),
    };

    public AtlCommandsDragDropPanelWPF()
    {
        InitializeComponent();
        InitializeCells();
        InitializeEventHandlers();
    }

    private void InitializeEventHandlers()
    {
        Drop += OnDragDrop;
        DragEnter += OnDragEnter;
    }

    /// <summary>
    /// Entering the panel only sets the cursor effect to Scroll; this handler does not look at the
    /// dragged data.
    /// </summary>
    private void OnDragEnter(object sender, DragEventArgs dragEventArgs)
    {
        dragEventArgs.Effects = DragDropEffects.Scroll;
    }

    private void OnDragDrop(object sender, DragEventArgs dragEventArgs)
    {
        SourceDropped?.Invoke(this, dragEventArgs);
    }

    private void InitializeCells()
    {
        (int Row, int Column)[] positions = [(0,0), (0,1), (1,0), (1,1)];

        // Positions are matched to CellsList by index, so a fifth cell without a fifth position
        // would throw IndexOutOfRangeException.
        for (int i = 0; i < CellsList.Count; i++)
        {
            var cell = CellsList[i];
            var (row, column) = positions[i];

            AddControl(cell, row, column);
        }
    }

    private void AddControl(AtlCommandCellWPF cell, int row, int column)
    {
        Grid.SetRow(cell, row);
        Grid.SetColumn(cell, column);
        // Each cell's drop goes to the same OnDragDrop, so SourceDropped subscribers receive the
        // panel, not the cell, as sender.
        cell.SourceDroppedOnCell += OnDragDrop;

        CommandGrid.Children.Add(cell);
    }
}
