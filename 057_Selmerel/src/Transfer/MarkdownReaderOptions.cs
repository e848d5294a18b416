using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Options for reading Markdown files with YAML frontmatter.
    /// </summary>
    [Serializable]
    public class MarkdownReaderOptions : FileReaderOptions
    {
        /// <summary>
        /// If true, parse YAML frontmatter from the beginning of the file into fields.
        /// </summary>
        [XmlAttribute]
        public bool ParseFrontmatter { get; set; } = true;

        /// <summary>
        /// If true, extract markdown sections (headers) into fields.
        /// </summary>
        [XmlAttribute]
        public bool ExtractSections { get; set; } = true;

        /// <summary>
        /// If true, extract JSON code blocks (```json ... ```) into a fields collection.
        /// </summary>
        [XmlAttribute]
        public bool ExtractJsonCodeBlocks { get; set; } = true;

        /// <summary>
        /// If true, apply entity-specific field mappings.
        /// </summary>
        [XmlAttribute]
        public bool MapEntitySpecificFields { get; set; } = true;

        public MarkdownReaderOptions()
        {
        }

        /// <summary>
        /// Leaves the extraction switches at their defaults, which are all true.
        /// </summary>
        public MarkdownReaderOptions(string filePath)
        {
            FilePathResolved = new FilePath(filePath, true);
        }

        public MarkdownReaderOptions(MarkdownReaderOptions other) : base(other)
        {
            ParseFrontmatter = other.ParseFrontmatter;
            ExtractSections = other.ExtractSections;
            ExtractJsonCodeBlocks = other.ExtractJsonCodeBlocks;
            MapEntitySpecificFields = other.MapEntitySpecificFields;
        }
    }
}
