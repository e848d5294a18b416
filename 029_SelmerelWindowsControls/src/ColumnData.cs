using System;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Describes one grid column: name, header, bound members, width limits, read-only flag,
    /// visibility and value type. Visible defaults to true; the other members keep their type
    /// defaults until set.
    /// </summary>
    public class ColumnData
    {
        /// <summary>
        /// Gets or sets name of column
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the header text of column
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// Gets or sets the value member of column
        /// </summary>
        public string ValueMember { get; set; }

        /// <summary>
        /// Gets or sets the display member of column
        /// </summary>
        public string DisplayMember { get; set; }

        /// <summary>
        /// Gets or sets if the column is read only
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the width of the column
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Gets or sets the visibility of the column
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Gets or sets the type of the column
        /// </summary>
        public Type ValueType { get; set; }

        /// <summary>
        /// Gets or sets name of the data property
        /// </summary>
        public string DataPropertyName { get; set; }

        /// <summary>
        /// Gets or sets the minimum width of the column
        /// </summary>
        public int MinimumWidth { get; set; }
    }
}
