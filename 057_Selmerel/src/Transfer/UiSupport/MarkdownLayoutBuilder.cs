using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;

namespace Selmerel.Transfer.UiSupport
{
    /// <summary>
    /// Builder class for creating markdown layouts from file structure analysis
    /// </summary>
    public class MarkdownLayoutBuilder : FileLayoutBuilder
    {
        /// <summary>
        /// Cached regex for matching markdown frontmatter
        /// </summary>
        private static readonly Regex FrontmatterRegex = new Regex(
            @"^---\s*\r?\n(.*?)\r?\n---\s*\r?\n(.*)$",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Constructor for MarkdownLayoutBuilder
        /// </summary>
        /// <param name="options">Markdown reader options</param>
        public MarkdownLayoutBuilder(MarkdownReaderOptions options) : base(options)
        {
        }

        /// <summary>
        /// The cast relies on the constructor accepting only MarkdownReaderOptions.
        /// </summary>
        private MarkdownReaderOptions ReaderOptions => (MarkdownReaderOptions)_ReaderOptions;

        /// <summary>
        /// Gets a new markdown layout instance
        /// </summary>
        /// <returns>New markdown layout</returns>
        protected override ILayout GetNewLayout()
        {
            var layout = new MarkdownLayout
            {
                ReaderOptions = new MarkdownReaderOptions(this.ReaderOptions),
                Name = Path.GetFileNameWithoutExtension(this.ReaderOptions.FilePathResolved.UncPath) ?? "MarkdownLayout"
            };
            return layout;
        }

        /// <summary>
        /// Gets a new field instance for markdown layout
        /// </summary>
        /// <param name="index">Field index</param>
        /// <returns>New markdown layout field</returns>
        protected override BaseField GetNewField(int index)
        {
            var field = new MarkdownLayoutField
            {
                Index = index,
                DataType = DataType.String
            };
            return field;
        }

        /// <summary>
        /// Builds a markdown layout by analyzing the structure of the markdown file
        /// </summary>
        /// <returns>Built markdown layout</returns>
        public override ILayout Build(IFlowContext context = null)
        {
            try
            {
                // Path parameters are resolved only when a context is given; otherwise the path is
                // used as written.
                _ResolvedFilePath = context?.ResolveParameters(ReaderOptions.FilePathResolved.UncPath) ?? ReaderOptions.FilePathResolved.UncPath;

                var layout = (MarkdownLayout)GetNewLayout();

                // Analyze markdown file structure
                var fieldInfos = AnalyzeMarkdownFile(_ResolvedFilePath);

                // Create fields based on analysis
                int index = 0;
                foreach (var fieldInfo in fieldInfos)
                {
                    var field = GetNewField(index++);
                    field.Name = fieldInfo.Name;
                    field.DataType = fieldInfo.DataType;
                    field.Description = fieldInfo.Description;

                    layout.Fields.Add(field);
                }

                return layout;
            }
            catch (Exception ex)
            {
                // Analysis errors arrive here already wrapped, so the message nests both prefixes.
                throw new LayoutBuilderException("Error building markdown layout: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Analyzes markdown file structure to determine available fields
        /// </summary>
        /// <param name="filePath">Path to markdown file</param>
        /// <returns>List of field information</returns>
        private List<FieldInfo> AnalyzeMarkdownFile(string filePath)
        {
            // Field order is frontmatter, then sections, then standard fields, and the first
            // occurrence of a name wins.
            var fieldInfos = new List<FieldInfo>();

            // A missing file is not an error; the standard fields are returned so a layout can be
            // defined before the file exists.
            if (!File.Exists(filePath))
            {
                // Return default markdown fields if file doesn't exist
                return GetDefaultMarkdownFields();
            }

            try
            {
                var content = File.ReadAllText(filePath);

                if (ReaderOptions.ParseFrontmatter)
                {
                    // Extract YAML frontmatter properties as fields
                    var frontmatterFields = ExtractFrontmatterFields(content);
                    fieldInfos.AddRange(frontmatterFields);
                }

                if (ReaderOptions.ExtractSections)
                {
                    // Extract markdown sections as fields
                    var sectionFields = ExtractSectionFields(content);
                    fieldInfos.AddRange(sectionFields);
                }

                // Always include standard markdown fields
                fieldInfos.AddRange(GetStandardMarkdownFields());

                // Remove duplicates while preserving order
                fieldInfos = fieldInfos.DistinctBy(f => f.Name).ToList();

                return fieldInfos;
            }
            catch (Exception ex)
            {
                throw new LayoutBuilderException($"Error analyzing markdown file '{filePath}': {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Extracts fields from YAML frontmatter
        /// </summary>
        /// <param name="content">File content</param>
        /// <returns>List of field information</returns>
        private List<FieldInfo> ExtractFrontmatterFields(string content)
        {
            var fields = new List<FieldInfo>();

            // Extract YAML frontmatter
            var frontmatterMatch = FrontmatterRegex.Match(content);
            if (!frontmatterMatch.Success)
            {
                return fields;
            }

            var yamlContent = frontmatterMatch.Groups[1].Value;

            // Parse simple YAML properties (key: value)
            var lines = yamlContent.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                var trimmedLine = line.Trim();
                if (string.IsNullOrWhiteSpace(trimmedLine) || trimmedLine.StartsWith("#"))
                {
                    continue;
                }

                var colonIndex = trimmedLine.IndexOf(':');
                if (colonIndex > 0)
                {
                    var key = trimmedLine.Substring(0, colonIndex).Trim();
                    var value = trimmedLine.Substring(colonIndex + 1).Trim();

                    if (!string.IsNullOrWhiteSpace(key))
                    {
                        fields.Add(new FieldInfo
                        {
                            Name = MakeValidFieldName(key),
                            DataType = InferDataType(value),
                            Description = $"YAML frontmatter property: {key}"
                        });
                    }
                }
            }

            return fields;
        }

        /// <summary>
        /// Extracts fields from markdown sections
        /// </summary>
        /// <param name="content">File content</param>
        /// <returns>List of field information</returns>
        private List<FieldInfo> ExtractSectionFields(string content)
        {
            var fields = new List<FieldInfo>();

            // Remove frontmatter if present
            var frontmatterMatch = FrontmatterRegex.Match(content);
            // Headings are read from the body only, so "## " lines inside the frontmatter are
            // ignored.
            var bodyContent = frontmatterMatch.Success ? frontmatterMatch.Groups[2].Value : content;

            // Find markdown headers (## Level 2 headers become fields)
            var headerRegex = new Regex(@"^## (.+)$", RegexOptions.Multiline);
            var matches = headerRegex.Matches(bodyContent);

            foreach (System.Text.RegularExpressions.Match match in matches)
            {
                var headerText = match.Groups[1].Value.Trim();
                var fieldName = ConvertSectionNameToFieldName(headerText);

                fields.Add(new FieldInfo
                {
                    Name = fieldName,
                    DataType = DataType.String,
                    Description = $"Markdown section: {headerText}"
                });
            }

            return fields;
        }

        /// <summary>
        /// Gets standard markdown fields that are always available
        /// </summary>
        /// <returns>List of standard field information</returns>
        private List<FieldInfo> GetStandardMarkdownFields()
        {
            return new List<FieldInfo>
            {
                new FieldInfo
                {
                    Name = "documentText",
                    DataType = DataType.String,
                    Description = "Main document content"
                },
                new FieldInfo
                {
                    Name = "promptText",
                    DataType = DataType.String,
                    Description = "Prompt text for AI systems"
                },
                new FieldInfo
                {
                    Name = "shortDescription",
                    DataType = DataType.String,
                    Description = "Short description section"
                },
                new FieldInfo
                {
                    Name = "longDescription",
                    DataType = DataType.String,
                    Description = "Long description section"
                },
                new FieldInfo
                {
                    Name = "llmInstructions",
                    DataType = DataType.String,
                    Description = "LLM instruction section"
                },
                new FieldInfo
                {
                    Name = "validationInstructions",
                    DataType = DataType.String,
                    Description = "Validation instruction section"
                },
                new FieldInfo
                {
                    Name = "parameterJson",
                    DataType = DataType.String,
                    Description = "JSON parameter configuration"
                }
            };
        }

        /// <summary>
        /// Gets default markdown fields when the file does not exist
        /// </summary>
        /// <returns>List of default field information</returns>
        private List<FieldInfo> GetDefaultMarkdownFields()
        {
            return GetStandardMarkdownFields();
        }

        /// <summary>
        /// Converts section name to valid field name
        /// </summary>
        /// <param name="sectionName">Section name</param>
        /// <returns>Valid field name</returns>
        private string ConvertSectionNameToFieldName(string sectionName)
        {
            // Convert "Word Assignment & Data Entry" to "wordAssignmentDataEntry"
            var words = sectionName.Split(' ', StringSplitOptions.RemoveEmptyEntries);

            if (words.Length == 0)
            {
                return "section";
            }

            // Ensure first letter is lowercase
            var result = words[0].ToLowerInvariant();

            // Capitalize first letter of subsequent words
            for (int i = 1; i < words.Length; i++)
            {
                var word = words[i];
                if (word.Length > 0)
                {
                    result += char.ToUpperInvariant(word[0]) + word.Substring(1).ToLowerInvariant();
                }
            }

            return MakeValidFieldName(result);
        }

        /// <summary>
        /// Converts a name to a valid field name
        /// </summary>
        /// <param name="name">Input name</param>
        /// <returns>Valid field name</returns>
        private string MakeValidFieldName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return "field";
            }

            // Remove invalid characters and ensure it starts with letter or underscore
            var validName = Regex.Replace(name, @"[^\w]", "");

            if (validName.Length == 0 || char.IsDigit(validName[0]))
            {
                validName = "field" + validName;
            }

            return validName;
        }

        /// <summary>
        /// Infers data type from string value
        /// </summary>
        /// <param name="value">String value</param>
        /// <returns>Inferred data type</returns>
        private DataType InferDataType(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return DataType.String;
            }

            // Simple type inference
            value = value.Trim().Trim('"', '\'');

            // Try to parse as boolean
            if (bool.TryParse(value, out _))
            {
                return DataType.Boolean;
            }

            // Try to parse as integer
            if (long.TryParse(value, out _))
            {
                return DataType.Integer;
            }

            // Try to parse as double
            if (double.TryParse(value, out _))
            {
                return DataType.Real;
            }

            // Try to parse as date
            if (DateTime.TryParse(value, out _))
            {
                return DataType.Date;
            }

            // Default to string
            return DataType.String;
        }

        /// <summary>
        /// Helper class to store field information during analysis
        /// </summary>
        private class FieldInfo
        {
            public string Name { get; set; } = string.Empty;
            public DataType DataType { get; set; } = DataType.String;
            public string Description { get; set; } = string.Empty;
        }
	}
}
