/*
 * Maps EDI dictionary items to tables through persistence attributes. EdiDbBase adds created and
 * updated timestamp columns. Dialect and Version rows are keyed by their names. EdiDbItem rows
 * share dialect, version, name and description columns and a computed FullPath key, and each
 * subclass exposes the shared EdiItem as a typed Item stored as XML.
 */
using Selmerel.Core;
using System;
using System.Xml.Serialization;

namespace Selmerel.Edi
{
    public class EdiDbBase
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public DateTime UpdateDtTm { get; set; }
    }

    [PersistableTable(TableName = "Dialect")]
    public class EdiDialectDb : EdiDbBase
    {
        [PersistableColumn(Length = 50, ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull)]
        public string Dialect { get; set; }

        [PersistableColumn(Length = 256)]
        public string Description { get; set; }
    }

    [PersistableTable(TableName = "Version")]
    public class EdiVersionDb : EdiDialectDb
    {
        [PersistableColumn(Length = 50, ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull)]
        public string Version { get; set; }
    }
    
    public class EdiDbItem : EdiDbBase
    {
        /// <summary>
        /// Excluded from XML serialization; the typed Item property of each subclass exposes the
        /// same object.
        /// </summary>
        [XmlIgnore]
        public EdiBase EdiItem;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.None, Length = 50)]
        public string Dialect { get; set; }
        
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.None, Length = 50)]
        public string Version { get; set; }
        
        public string ItemID { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.None, Length = 128)]
        public string Name { get; set; }

        [PersistableColumn(Length = 256)]
        public string Description { get; set; }

        [PersistableColumn(Length = 128, ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull)]
        public string FullPath
        {
            // For example, "X12", "5010" and "NM1" give "X12.5010.NM1". A null part adds nothing,
            // leaving the dots in place.
            get { return Dialect + "." + this.Version + "." + Name; }
            // Assigned values are discarded, so FullPath always reflects Dialect, Version and
            // Name.
            set { }
        }

        /// <summary>
        /// Picks the table class for an item type; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static EdiDbItem Create(EdiItemType itemType)
        {
            switch (itemType)
            {
                case EdiItemType.Element:
                    return new EdiElementDb();
                case EdiItemType.Message:
                    return new EdiMessageDb();
                case EdiItemType.CompositeElement:
                    return new EdiCompositeElementDb();
                case EdiItemType.Segment:
                    return new EdiSegmentDb();
                default:
                    throw new ArgumentOutOfRangeException("itemType");
            }
        }
    }

    [PersistableTable(TableName = "Element")]
    public class EdiElementDb : EdiDbItem
    {
        /// <summary>
        /// The typed Item wraps EdiItem and is stored as its XML; the cast throws if EdiItem
        /// holds another kind of item.
        /// </summary>
        [PersistableColumn(DbType = CoreDbType.Xml,
            ColumnFlags = PersistableColumnFlags.NonPersistable | PersistableColumnFlags.Xml)]
        public EdiElement Item
        {
            get { return (EdiElement)EdiItem; }
            set { EdiItem = value; }
        }
    }

    [PersistableTable(TableName = "Message")]
    public class EdiMessageDb : EdiDbItem
    {
        /// <summary>
        /// Same XML-backed wrapping as EdiElementDb.Item, cast to EdiMessage.
        /// </summary>
        [PersistableColumn(DbType = CoreDbType.Xml,
            ColumnFlags = PersistableColumnFlags.NonPersistable | PersistableColumnFlags.Xml)]
        public EdiMessage Item
        {
            get { return (EdiMessage)EdiItem; }
            set { EdiItem = value; }
        }
    }

    [PersistableTable(TableName = "Segment")]
    public class EdiSegmentDb : EdiDbItem
    {
        [PersistableColumn(DbType = CoreDbType.Xml,
            ColumnFlags = PersistableColumnFlags.NonPersistable | PersistableColumnFlags.Xml)]
        public EdiSegment Item
        {
            get { return (EdiSegment)EdiItem; }
            set { EdiItem = value; }
        }
    }


    [PersistableTable(TableName = "CompositeElement")]
    public class EdiCompositeElementDb : EdiDbItem
    {
        [PersistableColumn(DbType = CoreDbType.Xml,
            ColumnFlags = PersistableColumnFlags.NonPersistable | PersistableColumnFlags.Xml)]
        public EdiCompositeElement Item
        {
            get { return (EdiCompositeElement)EdiItem; }
            set { EdiItem = value; }
        }
    }
}
