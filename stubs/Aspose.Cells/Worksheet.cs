// Stand-in for the Aspose.Cells library (which no registry serves): worksheets, rows and the
// workbook's worksheet list, handing the work to ClosedXML. Rows and cells are indexed from 0.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace Aspose.Cells
{
    public class Worksheet
    {
        internal IXLWorksheet Sheet { get; }

        internal Worksheet(IXLWorksheet sheet)
        {
            Sheet = sheet;
            Cells = new Cells(sheet);
        }

        public string Name
        {
            get => Sheet.Name;
            set => Sheet.Name = value;
        }

        public Cells Cells { get; }
    }

    /// <summary>The worksheets of a workbook, in their order; a name that is not there gives null.</summary>
    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly Workbook _workbook;

        internal WorksheetCollection(Workbook workbook)
        {
            _workbook = workbook;
        }

        public int Count => _workbook.Book.Worksheets.Count;

        public Worksheet this[int index] => new Worksheet(_workbook.Book.Worksheet(index + 1));

        public Worksheet this[string name] =>
            _workbook.Book.TryGetWorksheet(name, out var sheet) ? new Worksheet(sheet) : null;

        public IEnumerator<Worksheet> GetEnumerator()
        {
            return _workbook.Book.Worksheets.Select(sheet => new Worksheet(sheet)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The cells of a worksheet.</summary>
    public class Cells
    {
        internal Cells(IXLWorksheet sheet)
        {
            Rows = new RowCollection(sheet);
        }

        public RowCollection Rows { get; }
    }

    public class RowCollection
    {
        private readonly IXLWorksheet _sheet;

        internal RowCollection(IXLWorksheet sheet)
        {
            _sheet = sheet;
        }

        public Row this[int index] => new Row(_sheet, index);
    }

    public class Row
    {
        private readonly IXLWorksheet _sheet;
        private readonly int _index;

        internal Row(IXLWorksheet sheet, int index)
        {
            _sheet = sheet;
            _index = index;
        }

        public Cell this[int column] => new Cell(_sheet.Cell(_index + 1, column + 1));
    }
}
