/*
 * Describes the shape of a backup as an XML document for XmlSerializer. The root class
 * jaldalin_backup holds header values as attributes and one child element per block of stored
 * data. Each block class wraps a list marked XmlElement, so its entries appear as repeated child
 * elements with no extra wrapper element, while counts, filters and selections are written as
 * attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaldaLin.Backup
{
    public class jaldalin_backup
    {
        /// <summary>
        /// A const is not written by XmlSerializer, so only file_version travels in the XML.
        /// </summary>
        public const int VERSION = 2;

        [XmlAttribute] public int file_version { get; set; }
        [XmlAttribute] public string name { get; set; }
        [XmlAttribute] public long timestamp { get; set; }
        [XmlAttribute] public bool autobackup { get; set; }

        [XmlElement] public system_settings_type system_settings { get; set; }
        [XmlElement] public brightness_type brightness { get; set; }
        [XmlElement] public blower_type blower { get; set; }
        [XmlElement] public target_block_type target_block { get; set; }
        [XmlElement] public last_program_block_type last_program_block { get; set; }
        [XmlElement] public color_block_type color_block { get; set; }

        [XmlElement] public program_page_block_type program_page_block { get; set; }
        [XmlElement] public program_block_type program_block { get; set; }
        [XmlElement] public layers_block_type layers_block { get; set; }
        [XmlElement] public scene_block_type scene_block { get; set; }

        /// <summary>
        /// Unlike the other blocks, runtime mixes attributes with a single editor program element
        /// and a list of lights.
        /// </summary>
        [XmlElement] public runtime_type runtime { get; set; }
        [XmlElement] public map_targets_type maps { get; set; }
    }

    public class color_block_type
    {
        [XmlElement]
        public List<Xml_ColorEntity> color { get; set; }
    }

    public class last_program_block_type
    {
        [XmlElement]
        public List<Xml_LastProgramEntity> last_program { get; set; }
    }

    public class layers_block_type
    {
        [XmlElement]
        public List<Xml_Layer> layer { get; set; }
    }

    public class map_targets_type
    {
        [XmlElement]
        public List<Xml_TargetMap> Maps { get; set; }
    }

    public class program_block_type
    {
        [XmlElement]
        public List<Xml_ProgramEntity> program { get; set; }

        /// <summary>
        /// Serialized as an attribute on the program_block element, beside the repeated program
        /// entries.
        /// </summary>
        [XmlAttribute]
        public int page_count { get; set; }
    }

    public class program_page_block_type
    {
        [XmlElement]
        public List<Xml_ProgramPage> program_page { get; set; }
    }

    public class runtime_type
    {
        [XmlAttribute]
        public string bridge_name { get; set; }

        [XmlElement]
        public Xml_ProgramEntity editor_program { get; set; }

        /// <summary>
        /// XmlSerializer writes and reads a Guid attribute in its standard hyphenated text form.
        /// </summary>
        [XmlAttribute]
        public System.Guid selected_program { get; set; }

        [XmlElement]
        public List<Xml_LightEntity> light { get; set; }

        [XmlAttribute]
        public string light_filter { get; set; }

        [XmlAttribute]
        public string target_filter { get; set; }
    }

    public class scene_block_type
    {
        [XmlElement]
        public List<Xml_SceneProgram> scene_programs { get; set; }
    }

    public class target_block_type
    {
        /// <summary>
        /// current_target and page_count are attributes of target_block, and each Xml_Target
        /// becomes one repeated target child.
        /// </summary>
        [XmlAttribute]
        public int current_target { get; set; }

        [XmlElement]
        public List<Xml_Target> target { get; set; }

        [XmlAttribute]
        public int page_count { get; set; }
    }
}
