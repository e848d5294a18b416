/*
 * Describes a tile-grid page that SQLite-net can store as a row and XmlSerializer can write as XML
 * attributes, with Id generated by the database on insert.
 */
using SQLite;
using System.Xml.Serialization;

namespace JaldaLin
{
    public class ProgramPage : ITileGridPage
    {
        [PrimaryKey, AutoIncrement, Column("_id"), XmlAttribute("_id")]
        public int Id { get; set; }

        [Column("position"), XmlAttribute("position")]
        public int Position { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Kept out of both the table and the XML, so every loaded or deserialized page starts with
        /// the initializer's true.
        /// </summary>
        [Ignore, XmlIgnore]
        public bool RestoreEnabled { get; set; } = true;
    }
}
