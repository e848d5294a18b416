/*
 * Builds clipboard text from a grid's selected cells. A single selected cell is scrolled into view
 * first and then copied as bare text. A multi-cell selection is grouped by row item, and rows are
 * ordered by their index in the grid's items. Cells within a row are ordered by column index,
 * joined with tabs, and each row ends with a newline. GetTextFromContent turns each cell's
 * displayed element into text and recurses through GetTextFromVisual for presenters. Any exception
 * is shown to the user, and the text built so far is still returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.BaseControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
  public class SelmerelDataGridWpfCopyHandler
    {
        public static string GetClipboardContent(SelmerelDataGridWpf selmerelDataGridWpf)
        {
            var clipboardContent = new StringBuilder();
          
            try
            {
                var selectedCells = selmerelDataGridWpf.SelectedCells;
                if (selectedCells.Count == 1)
                {
                    // Scrolling first lets GetCellContent return a realized element for an
                    // off-screen cell; the multi-cell path does no scrolling, and a cell with no
                    // element copies as empty text.
                    selmerelDataGridWpf.ScrollIntoView(selectedCells[0].Item, selectedCells[0].Column);

                    PerformSingleCellCopy(clipboardContent, selectedCells);
                }
                else
                {
                    // For a selection of A and B in one row and C and D in the next, the result is
                    // "A\tB" newline "C\tD", whatever order the cells were selected in.
                    var groupedCells =
                        from cell in selectedCells
                        group cell by cell.Item
                        into g
                        orderby selmerelDataGridWpf.Items.IndexOf(g.Key)
                        select g;
                    foreach (var group in groupedCells)
                    {
                        var orderedCells = group.OrderBy(cell => selmerelDataGridWpf.Columns.IndexOf(cell.Column));
                        foreach (var cell in orderedCells)
                        {
                            var content = cell.Column.GetCellContent(cell.Item);
                            clipboardContent.Append(GetTextFromContent(content) + "\t");
                        }
                        // Drops the trailing tab after the row's last cell.
                        clipboardContent.Remove(clipboardContent.Length - 1, 1);
                        clipboardContent.AppendLine();
                    }
                }
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(string.Format(Messages.ErrorOnChangingHeaderSpanInAutoCreateTable.Text , e.Message));
            }

            // Trim removes the newline after the last row, along with any leading or trailing
            // whitespace of the whole text.
            return clipboardContent.ToString().Trim();
        }

        private static void PerformSingleCellCopy(StringBuilder clipboardContent, IList<DataGridCellInfo> selectedCells)
        {
            var selectedCell = selectedCells[0].Column.GetCellContent(selectedCells[0].Item);
            // A cell with no generated element adds nothing, so the result is an empty string.
            if (selectedCell == null)
            {
                    return;
            }

            clipboardContent.Append(GetTextFromContent(selectedCell));
        }
        
        public static string GetTextFromContent(object content)
        {
            // Case order matters: ComboBox, CheckBox, ContentPresenter and DatePicker are all
            // FrameworkElements, so they must come before the general FrameworkElement case.
            switch (content)
            {
                case TextBlock textBlock:
                    return textBlock.Text;
                    
                case ComboBox comboBox:
                    return comboBox.SelectedItem?.ToString() ?? string.Empty;
                    
                case CheckBox checkBox:
                    // An unchecked or indeterminate box (IsChecked false or null) copies as
                    // "False".
                    return checkBox.IsChecked == true ? "True" : "False";
                    
                case ContentPresenter contentPresenter:
                    return GetTextFromVisual(contentPresenter);

                case DatePicker datePicker:
                    // The "d" format gives the current culture's short date; no date copies as an
                    // empty string.
                    return datePicker.SelectedDate?.ToString("d") ?? string.Empty;
                
                // A FrameworkElement with no DataContext falls through to its ToString.
                case FrameworkElement frameworkElement:
                    if (frameworkElement.DataContext is not null)
                    {
                        return ExtractDataFromDataContext(frameworkElement.DataContext);
                    }
                    break;
            }
        
            return content?.ToString() ?? string.Empty;
        }
        
        /// <summary>
        /// Returns the text of the first direct child that gives non-empty text, and an empty
        /// string when none does.
        /// </summary>
        private static string GetTextFromVisual(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var text = GetTextFromContent(child);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Uses the first string-typed public property reflection returns; a null value there gives
        /// an empty string without trying later properties. An object with no string property falls
        /// back to its ToString.
        /// </summary>
        private static string ExtractDataFromDataContext(object dataContext)
        {
            var properties = dataContext.GetType().GetProperties();
            foreach (var property in properties)
            {
                if (property.PropertyType == typeof(string))
                {
                    return property.GetValue(dataContext)?.ToString() ?? string.Empty;
                }
            }
            return dataContext.ToString();
        }
    }
}
