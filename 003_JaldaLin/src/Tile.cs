/*
 * Tile-grid contracts: pages have an id, position, name and restore switch. Items have settable
 * Position, TilePosition and PageOld but read-only Page and PagePosition. IOrderable moves an
 * entry from one index to another.
 */
using System.Xml.Serialization;

namespace JaldaLin
{
    public interface ITileGridPage
    {
        int Id { get; set; }

        int Position { get; set; }

        string Name { get; set; }

        bool RestoreEnabled { get; set; }
    }

    public interface ITileItem
    {
        int Position { get; set; }

        int TilePosition { get; set; }

        int PagePosition { get; }

        int Page { get; }

        int PageOld { get; set; }

        int Id { get; set; }

        string Name { get; set; }

        bool IsSelected { get; set; }

        bool IsLatched { get; set; }    // target has latched program
        bool IsFlash { get; }           // tap sync enabled + program has flash value
    }

    public interface IOrderable
    {
        void ChangeOrdinal(int oldIndex, int newIndex);
    }
}
