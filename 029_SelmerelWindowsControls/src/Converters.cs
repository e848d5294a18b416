/*
 * Value converters connect WPF data-grid visuals to ADO.NET rows. Two of them turn a DataRowView's
 * child relations into a Visibility or into a list of non-empty child views. Two read a row's
 * error state to show an error icon and its tooltip, either for the row or for one column. One
 * maps blank text back to zero for integer cells. All but the integer converter throw on
 * ConvertBack. The error converters expect the DataRowView as the bound value and, for a cell, the
 * DataGridColumn as ConverterParameter, matched to a table column through its Header.
 */
using System;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Windows.Data;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Shows child content only when the row has child rows. With relations R1 (0 rows) and R2 (3
    /// rows), the loop stops at R2 and returns Visible. A value that is not a DataRowView, a table
    /// with no relations, or all-empty child views give Collapsed.
    /// </summary>
    public class EmptyListVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var rowView = value as DataRowView;
            var childRelations = rowView?.DataView?.Table?.ChildRelations;
            if (childRelations == null || childRelations.Count <= 0 || rowView == null)
            {
                return Visibility.Collapsed;
            }

            foreach (DataRelation childViewName in childRelations)
            {
                if (rowView.CreateChildView(childViewName).Count > 0)
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Tooltip text for a cell: the column's error message when one is set, otherwise the cell's
    /// value as text.
    /// </summary>
    internal class ErrorToolTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var rowView = value as DataRowView;
            var row = rowView?.Row;
            var column = parameter as DataGridColumn;
            var columnSeparate = parameter as DataColumn;
            // Without a DataGridColumn parameter, as for a row header, there is no cell to
            // describe, so the result is null.
            if (row == null || column == null) return null;
            if (rowView?.DataView?.Table?.Columns == null || row == null) return null;

            if (row.HasErrors)
            {
                // A column error takes priority over the cell text. The match compares ColumnName
                // with the column's Header, so the header must equal the column name for the error
                // to be found.
                foreach (var columnInError in row.GetColumnsInError())
                {
                    if (columnInError.ColumnName == column.Header.ToString())
                    {
                        columnSeparate = columnInError;
                        break;
                    }
                }
                if (columnSeparate != null)
                {
                    var columnError = row.GetColumnError(columnSeparate);

                    if (!string.IsNullOrEmpty(columnError))
                    {
                        return columnError;
                    }
                }
            }

            // With no error, the tooltip falls back to the cell's value, looked up by using the
            // header as a column name. A header with no matching column, or a null value, gives no
            // tooltip.
            if (!rowView.Row.Table.Columns.Contains(column.Header.ToString()))
            {
                return null;
            }

            var content = rowView[column.Header.ToString()];
            if(content == null)
            {
                return null;
            }
            
            // The value is passed to SelmerelDataGridWpfCopyHandler.GetTextFromContent for its
            // text form.
            return SelmerelDataGridWpfCopyHandler.GetTextFromContent(content);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Decides whether an error icon shows: for a cell when the parameter is a DataGridColumn, and
    /// for the row header when the parameter is null.
    /// </summary>
    internal class ErrorVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var rowView = value as DataRowView;
            var row = rowView?.Row;
            // A row without errors hides the icon, whatever the parameter.
            if (row?.HasErrors != true)
            {
                return Visibility.Collapsed;
            }

            var column = parameter as DataGridColumn;
            var columnSeparate = parameter as DataColumn;
            if (rowView?.DataView?.Table?.Columns == null || row == null) return Visibility.Collapsed;

            var columnsinerror = row.GetColumnsInError();

            if (columnsinerror != null)
            {
                if (column != null)
                {
                    foreach (var columnInError in columnsinerror)
                    {
                        if (columnInError != null)
                        {
                            var c = columnInError;
                            // Unlike the tooltip converter, this matches a column by its Caption
                            // against the Header.
                            if (c?.Caption == column.Header.ToString())
                            {
                                columnSeparate = c;
                                break;
                            }
                        }
                        
                    }
                }
            }
            
            if (columnSeparate == null)
            {
                // With no matching column, the icon shows only in the row-level case: no parameter
                // and no column in error, as when the error is set on the row itself. With a null
                // parameter and one column in error, the result is Collapsed, leaving that error
                // to the cell's own icon. A column parameter that matches nothing also gives
                // Collapsed.
                return (columnsinerror == null || columnsinerror.Length == 0) && parameter == null? Visibility.Visible : Visibility.Collapsed;
            }

            if (row != null && row.HasErrors && columnSeparate != null)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    
    /// <summary>
    /// Returns one DataView for each child relation that has rows for this row, in relation order.
    /// Empty relations are left out, and unusable input gives an empty list rather than null, so an
    /// ItemsSource binding always gets a collection.
    /// </summary>
    internal class ViewToChildViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var rowView = value as DataRowView;
            var childRelations = rowView?.DataView?.Table?.ChildRelations;
            var returnValueList = new List<DataView>();
            if (childRelations == null || childRelations.Count <= 0 || rowView == null)
            {
                return returnValueList;
            }

            foreach (DataRelation childViewName in childRelations)
            {
                var childView = rowView.CreateChildView(childViewName);
                if (childView.Count > 0)
                {
                    returnValueList.Add(childView);
                }
            }

            return returnValueList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Int32 cells: empty text is written back as the default integer (0) instead of failing the binding.
    /// </summary>
    internal class NullableStringtoDefaultIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a string also yields 0, because the as-cast leaves text null.
            // Whitespace counts as blank, so "  " becomes 0. Other text is parsed with the binding
            // culture: "42" gives 42, and unparseable text such as "4x" is returned as the
            // original string.
            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
                return default(int);
            return int.TryParse(text, NumberStyles.Integer, culture, out var result) ? result : value;
        }
    }
}
