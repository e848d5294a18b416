/*
 * Extends Program with scene fields that are stored in the scene_programs table and written as XML
 * attributes: two integer ids, a submaster flag and a double submaster value.
 */
using SQLite;
using System.Xml.Serialization;

namespace JaldaLin
{
    [Table("scene_programs")]
    public class SceneProgram : Program, ISceneProgram
    {
        [Column("program_id"), XmlAttribute("program_id")]
        public int ProgramId { get; set; }

        [Column("set_id"), XmlAttribute("set_id")]
        public int SetId { get; set; }

        [Column("has_submaster"), XmlAttribute("has_submaster")]
        public bool HasSubmaster { get; set; }

        /// <summary>
        /// Stored apart from HasSubmaster; nothing in this class links this value to that flag.
        /// </summary>
        [Column("submaster"), XmlAttribute("submaster")]
        public double Submaster { get; set; }
    }
}
