/*
 * Places a view in a grid cell, first adding default-sized columns and rows until the given column
 * and row exist.
 */
using System.Diagnostics;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public static class ViewExtensions
{
    public static void Children_Add(this Grid grid, View view, int left = 0, int top = 0)
    {
        // Adds columns until column left exists.
        while (grid.ColumnDefinitions.Count <= left)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition());
        }

        while (grid.RowDefinitions.Count <= top)
        {
            grid.RowDefinitions.Add(new RowDefinition());
        }

        if (top > grid.RowDefinitions.Count || left > grid.ColumnDefinitions.Count)
        {
            Debugger.Break();
        }

        // Negative indexes add no definitions and are passed to Grid as given.
        Grid.SetColumn(view, left);
        Grid.SetRow(view, top);
        grid.Children.Add(view);
    }
}
