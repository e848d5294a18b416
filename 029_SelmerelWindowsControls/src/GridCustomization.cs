/*
 * Plain data classes describe a grid layout: a display layout holds bands, each band holds its
 * columns, and each column carries a cell appearance with brushes and font flags. The column
 * collection adds lookups by header text.
 */
namespace Selmerel.WindowsControls;

public class FontData
{
    public bool Underline { get; set; }

    public bool Bold { get; set; }

    public bool Italic { get; set; }

    public FontData()
    {
        Underline = false;
        Bold = false;
        Italic = false;
    }
}

public class CellAppearance
{
    public System.Windows.Media.Brush ForeColor { get; set; }

    public System.Windows.Media.Brush BackColor { get; set; }

    public FontData FontData { get; set; }

    public CellAppearance()
    {
        // New cells default to black text on a white background with no font styling.
        ForeColor = System.Windows.Media.Brushes.Black;
        BackColor = System.Windows.Media.Brushes.White;
        FontData = new FontData();
    }
}

public class DisplayLayout
{
    public ViewStyle ViewStyle { get; set; }

    public System.Collections.ObjectModel.ObservableCollection<Band> Bands { get; set; } =
        new System.Collections.ObjectModel.ObservableCollection<Band>();
}

public class Columns : System.Collections.ObjectModel.ObservableCollection<Column>
{
    public Column GetColumnByHeader(string header)
    {
        // Compares headers exactly and case-sensitively; with duplicate headers the first match
        // wins, and a missing header yields null.
        return this.FirstOrDefault(c => c.Header == header);
    }

    public bool Exists(string v)
    {
        // Relies on the string indexer returning null when no header matches.
        return this[v] != null;
    }

    public Column this[string header]
    {
        get { return GetColumnByHeader(header); }
    }

    public Column this[int index]
    {
        // Forwards to the underlying collection, so an out-of-range index throws there.
        get { return base[index]; }
    }
}

public class Band
{
    public string TableName { get; set; }

    public Columns Columns { get; set; } = new Columns();
}


public class Column
{
    public string Header { get; set; }

    public bool Hidden { get; set; }

    public int Index { get; set; }

    public CellAppearance CellAppearance { get; set; }

    public Column()
    {
        CellAppearance = new CellAppearance();
    }
}
