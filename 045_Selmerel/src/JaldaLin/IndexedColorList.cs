/*
 * Describes one indexed color row, stored both in the index_colors SQLite table and as XML
 * attributes, plus a named list of such colors. The color channel properties read and write
 * through the nested ColorData object. Because of this, both stores see ColorData's values while
 * ColorData itself is excluded from each.
 */
using SQLite;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaldaLin
{
    [Table("index_colors")]
    public class ColorEntity : IColor
    {
        /// <summary>
        /// Assigned by SQLite on insert through auto-increment.
        /// </summary>
        [XmlAttribute("_id")]
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int Id { get; set; }

        [XmlAttribute("is_index")]
        [Column("is_index")]
        public int IsIndex { get; set; }

        [XmlAttribute("index_num")]
        [Column("index_num")]
        public int IndexNum { get; set; }

        [XmlAttribute()]
        public string Name { get; set; }

        /// <summary>
        /// Number, IndexColor and ColorData are kept only in memory; neither SQLite nor XML stores
        /// them.
        /// </summary>
        [Ignore, XmlIgnore()]
        public string Number { get; set; }

        /// <summary>
        /// Each channel accessor needs ColorData to be non-null, and assigning a new ColorData
        /// replaces all channel values at once.
        /// </summary>
        [XmlAttribute()]
        public float color_r { get { return ColorData.color_r; } set { ColorData.color_r = value; } }
        [XmlAttribute()]
        public float color_g { get { return ColorData.color_g; } set { ColorData.color_g = value; } }
        [XmlAttribute()]
        public float color_b { get { return ColorData.color_b; } set { ColorData.color_b = value; } }
        [XmlAttribute()]
        public bool color_is_hsi { get { return ColorData.color_is_hsi; } set { ColorData.color_is_hsi = value; } }
        [XmlAttribute()]
        public float color_cct { get { return ColorData.color_cct; } set { ColorData.color_cct = value; } }
        [XmlAttribute()]
        public float color_green { get { return ColorData.color_green; } set { ColorData.color_green = value; } }
        [XmlAttribute()]
        public int color_hue { get { return ColorData.color_hue; } set { ColorData.color_hue = value; } }
        [XmlAttribute()]
        public float color_saturation { get { return ColorData.color_saturation; } set { ColorData.color_saturation = value; } }

        [Ignore, XmlIgnore()]
        public float IndexColor { get; set; }


        [Ignore, XmlIgnore()]
        public ColorData ColorData { get; set; } = new ColorData();
    }

    public class IndexedColorList
    {
        public string Name { get; set; }
        /// <summary>
        /// Not initialized, so it is null until assigned.
        /// </summary>
        public List<ColorEntity> Colors { get; set; }
    }
}
