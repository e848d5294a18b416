/*
 * Reads a whole Markdown document as one record. Open wraps the stream in a UTF-8 StreamReader,
 * and the first ReadRecord reads everything, splits off optional YAML front matter between ---
 * lines, and copies front matter keys into elements of the same name. The body is then cut into
 * sections at "## " headings, and fixed field names are filled from named sections, labelled lines
 * inside them and fenced code blocks, written after the front matter values. Values are converted
 * to the element's data type where they parse and kept as text otherwise, and every later
 * ReadRecord returns null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class MarkdownReader : FileReaderBase
    {
        /// <summary>
        /// Both constructors configure this the same way, with camel-case naming and unmatched
        /// properties ignored.
        /// </summary>
        private readonly IDeserializer _yamlDeserializer;
        private System.IO.StreamReader _streamReader;
        private bool _hasReadRecord;

        public MarkdownReader(BaseLayout layout, string filePath, IFlowRuntimeContext context) 
            : base(layout, filePath, context)
        {
            _yamlDeserializer = new DeserializerBuilder()
                .WithNamingConvention(CamelCaseNamingConvention.Instance)
                .IgnoreUnmatchedProperties()
                .Build();
        }

        public MarkdownReader(BaseLayout layout, System.IO.Stream stream, ReaderOptions options) 
            : base(layout, stream, options)
        {
            _yamlDeserializer = new DeserializerBuilder()
                .WithNamingConvention(CamelCaseNamingConvention.Instance)
                .IgnoreUnmatchedProperties()
                .Build();
        }

        public override void Open()
        {
            base.Open();
            // The reader is built on the stream that base.Open created or on the caller's stream,
            // and it honours a byte order mark if one is present.
            _streamReader = new System.IO.StreamReader(Stream, Encoding.UTF8, true);
            _hasReadRecord = false;
        }

        protected override void OnClose()
        {
            // Closing the StreamReader also closes the stream beneath it, before the base cleanup
            // runs.
            _streamReader?.Close();
            base.OnClose();
        }

        protected override RecordObject ReadRecord()
        {
            if (_hasReadRecord || _streamReader == null)
            {
                return null;
            }

            try
            {
                // The flag is set before reading, so a failed read is not retried and the reader
                // yields at most one record per Open.
                _hasReadRecord = true;
                var markdownContent = _streamReader.ReadToEnd();

                if (string.IsNullOrWhiteSpace(markdownContent))
                {
                    // A blank file gives no record and leaves CurrentRecordNumber unchanged.
                    return null;
                }

                var record = ParseMarkdownToRecord(markdownContent);
                // The record takes the current number before the counter is advanced.
                record.RecordIndex = CurrentRecordNumber;
                CurrentRecordNumber++;
                return record;
            }
            catch (Exception ex)
            {
                // Any failure, including a YAML parse error, is rethrown wrapped with this
                // message.
                throw new ReaderException("Error reading markdown file: " + ex.Message, ex);
            }
        }

        private RecordObject ParseMarkdownToRecord(string markdownContent)
        {
            var record = new RecordObject(Layout.Meta);
            
            var (yamlFrontmatter, markdownBody) = ParseMarkdownFile(markdownContent);
            
            MapFrontmatterToRecord(record, yamlFrontmatter);
            MapContentToRecord(record, markdownBody);
            
            return record;
        }

        private (Dictionary<string, object> frontmatter, string content) ParseMarkdownFile(string markdownContent)
        {
            var frontmatter = new Dictionary<string, object>();
            var body = markdownContent;

            // The pattern only matches when the text starts with a --- line; otherwise the whole
            // text is body and the front matter stays empty.
            var match = FrontmatterRegex.Match(markdownContent);
            if (match.Success)
            {
                var yamlContent = match.Groups[1].Value;
                body = match.Groups[2].Value.Trim();

                try
                {
                    var deserializedYaml = _yamlDeserializer.Deserialize<Dictionary<string, object>>(yamlContent);
                    // An empty YAML block deserializes to null, which leaves the empty dictionary
                    // in place.
                    if (deserializedYaml != null)
                    {
                        frontmatter = deserializedYaml;
                    }
                }
                catch (Exception ex)
                {
                    throw new ReaderException("Error parsing YAML frontmatter: " + ex.Message, ex);
                }
            }

            return (frontmatter, body);
        }

        private void MapFrontmatterToRecord(RecordObject record, Dictionary<string, object> frontmatter)
        {
            foreach (var kvp in frontmatter)
            {
                var propertyName = kvp.Key;
                var value = kvp.Value;

                var elementIndex = record.Meta.GetElementIndex(propertyName);
                // Keys with no element of that name are skipped.
                if (elementIndex >= 0)
                {
                    var convertedValue = ConvertValue(value, record.Meta.Elements[elementIndex]);
                    record.SetValue(elementIndex, convertedValue);
                }
            }
        }

        private void MapContentToRecord(RecordObject record, string content)
        {
            var sections = ParseMarkdownSections(content);

            // Section names must equal the heading text exactly, because the dictionary uses the
            // default ordinal comparer. A missing section gives an empty string, which
            // MapSectionToField skips, so a front matter value for that field survives.
            MapSectionToField(record, "shortDescription", ExtractSectionContent(sections, "Short Description"));
            MapSectionToField(record, "longDescription", ExtractSectionContent(sections, "Long Description"));
            MapSectionToField(record, "llmInstructions", ExtractSectionContent(sections, "LLM Instructions"));
            MapSectionToField(record, "validationInstructions", ExtractSectionContent(sections, "Validation Instructions"));

            var parameterSection = ExtractSectionContent(sections, "Parameter Configuration");
            if (!string.IsNullOrWhiteSpace(parameterSection))
            {
                // Only the body of the first json code block is stored, not the surrounding prose.
                var json = ExtractJsonFromCodeBlock(parameterSection);
                MapSectionToField(record, "parameterJson", json);
            }

            MapEntitySpecificFields(record, sections);

            var documentTextIndex = record.Meta.GetElementIndex("documentText");
            // Unlike MapSectionToField, this writes even an empty result, so documentText and
            // promptText become empty strings when none of the listed sections exists.
            if (documentTextIndex >= 0)
            {
                var documentContent = ExtractDocumentContent(sections);
                record.SetValue(documentTextIndex, documentContent);
            }

            var promptTextIndex = record.Meta.GetElementIndex("promptText");
            if (promptTextIndex >= 0)
            {
                var promptContent = ExtractPromptContent(sections);
                record.SetValue(promptTextIndex, promptContent);
            }
        }

        private Dictionary<string, string> ParseMarkdownSections(string content)
        {
            var sections = new Dictionary<string, string>();
            // Blank lines are dropped by the split, so stored section text never contains empty
            // lines; "# Guide\n## Short Description\nText" gives title "Guide" and Short
            // Description "Text".
            var lines = content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            
            string currentSection = null;
            var currentContent = new StringBuilder();

            foreach (var line in lines)
            {
                // Only a "# " line seen before any section becomes the title; later ones fall
                // through as ordinary content.
                if (line.StartsWith("# ") && currentSection == null)
                {
                    currentSection = "title";
                    currentContent.AppendLine(line.Substring(2).Trim());
                }
                else if (line.StartsWith("## "))
                {
                    if (currentSection != null)
                    {
                        // A heading closes the previous section, and a repeated heading name
                        // overwrites the earlier section's text.
                        sections[currentSection] = currentContent.ToString().Trim();
                        currentContent.Clear();
                    }
                    currentSection = line.Substring(3).Trim();
                }
                else if (!string.IsNullOrWhiteSpace(line))
                {
                    currentContent.AppendLine(line);
                }
            }

            if (currentSection != null)
            {
                sections[currentSection] = currentContent.ToString().Trim();
            }

            return sections;
        }

        private string ExtractSectionContent(Dictionary<string, string> sections, string sectionName)
        {
            return sections.TryGetValue(sectionName, out var content) ? content : string.Empty;
        }

        private string ExtractJsonFromCodeBlock(string sectionContent)
        {
            // Singleline lets the lazy group span lines, so it captures up to the first closing
            // fence; the json tag is matched without regard to case.
            var jsonRegex = new Regex(@"```json\s*(.*?)\s*```", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var match = jsonRegex.Match(sectionContent);
            return match.Success ? match.Groups[1].Value.Trim() : string.Empty;
        }

        private void MapEntitySpecificFields(RecordObject record, Dictionary<string, string> sections)
        {
            MapSectionToField(record, "url", ExtractFromSection(sections, "API Endpoint Details", "Base URL"));
            MapSectionToField(record, "apiFlowPath", ExtractFromSection(sections, "API Endpoint Details", "API Path"));

            MapSectionToField(record, "dataflowTransformationType", ExtractFromSection(sections, "Transformation Type Details", "Type"));
            
            MapBooleanSectionToField(record, "isControlAction", ExtractFromSection(sections, "Control Action Details", "Is Control Action"));
            
            MapSectionToField(record, "subflowActionType", ExtractFromSection(sections, "Subflow Type Details", "Subflow Action Type"));

            MapSectionToField(record, "commandType", ExtractFromSection(sections, "Command Type Details", "Command Type"));

            MapSectionToField(record, "documentType", ExtractFromSection(sections, "Document Type Details", "Document Type"));
            MapSectionToField(record, "templateDocumentType", ExtractFromSection(sections, "Template Type Details", "Template Document Type"));

            MapSectionToField(record, "agentFilePath", ExtractFromSection(sections, "Agent File Configuration", "File Location"));
        }

        private string ExtractFromSection(Dictionary<string, string> sections, string sectionName, string label)
        {
            if (!sections.TryGetValue(sectionName, out var sectionContent))
                return string.Empty;

            // The patterns are tried in order and the first match wins: bold label first, then
            // plain label, each preferring a bracketed value, so "**Type**: [Sql]" yields "Sql"
            // rather than "[Sql]"; matching ignores case.
            var patterns = new[]
            {
                @"\*\*" + Regex.Escape(label) + @"\*\*:\s*\[([^\]]+)\]",
                @"\*\*" + Regex.Escape(label) + @"\*\*:\s*([^\r\n]+)",
                Regex.Escape(label) + @":\s*\[([^\]]+)\]",
                Regex.Escape(label) + @":\s*([^\r\n]+)"
            };

            foreach (var pattern in patterns)
            {
                var match = Regex.Match(sectionContent, pattern, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    return match.Groups[1].Value.Trim();
                }
            }

            return string.Empty;
        }

        private void MapBooleanSectionToField(RecordObject record, string fieldName, string value)
        {
            var elementIndex = record.Meta.GetElementIndex(fieldName);
            if (elementIndex >= 0 && !string.IsNullOrWhiteSpace(value))
            {
                // Any text other than yes, no, true or false, such as "Y", is stored as false;
                // matching ignores case and surrounding spaces.
                var boolValue = value.Trim().ToLowerInvariant() switch
                {
                    "yes" => true,
                    "no" => false,
                    "true" => true,
                    "false" => false,
                    _ => false
                };
                record.SetValue(elementIndex, boolValue);
            }
        }
        
        private void MapSectionToField(RecordObject record, string fieldName, string value)
        {
            var elementIndex = record.Meta.GetElementIndex(fieldName);
            // Empty or whitespace values are skipped, so nothing overwrites an earlier value for
            // the field.
            if (elementIndex >= 0 && !string.IsNullOrWhiteSpace(value))
            {
                var convertedValue = ConvertValue(value, record.Meta.Elements[elementIndex]);
                record.SetValue(elementIndex, convertedValue);
            }
        }

        private string ExtractDocumentContent(Dictionary<string, string> sections)
        {
            var documentSections = new[] { "Document Content", "Main Document Structure", "Template Content", "Core Template Structure" };
            
            // Section names are tried in the listed order, and the first one present wins even if
            // its text is empty.
            foreach (var sectionName in documentSections)
            {
                if (sections.TryGetValue(sectionName, out var content))
                {
                    return content;
                }
            }
            
            return string.Empty;
        }

        private string ExtractPromptContent(Dictionary<string, string> sections)
        {
            var promptSections = new[] { "Prompt Text", "Main Prompt Template", "System Message" };
            
            foreach (var sectionName in promptSections)
            {
                if (sections.TryGetValue(sectionName, out var content))
                {
                    // Each fenced block is replaced by its inner text, which drops the fence lines
                    // and any language tag; the optional \r covers whichever line ends AppendLine
                    // wrote.
                    var cleanedContent = Regex.Replace(content, @"```[^\r\n]*\r?\n(.*?)\r?\n```", "$1", RegexOptions.Singleline);
                    return cleanedContent.Trim();
                }
            }
            
            return string.Empty;
        }

        /// <summary>
        /// Null stays null, a target that is not an IMetaElement gets the value's text, and blank
        /// text becomes null. Parsing follows the element's data type and uses the current culture
        /// for numbers and dates. On a parse failure the text is kept, so "3.5" for an Integer
        /// element stays the string "3.5".
        /// </summary>
        private object ConvertValue(object value, object metaElement)
        {
            if (value == null)
                return null;

            var element = metaElement as IMetaElement;
            if (element == null)
                return value?.ToString();

            var stringValue = value.ToString();
            if (string.IsNullOrWhiteSpace(stringValue))
                return null;

            try
            {
                return element.DataType switch
                {
                    DataType.Boolean => bool.Parse(stringValue),
                    DataType.Integer => long.Parse(stringValue),
                    DataType.Real => double.Parse(stringValue),
                    DataType.Date => DateTime.Parse(stringValue),
                    DataType.Guid => Guid.Parse(stringValue),
                    _ => stringValue
                };
            }
            catch
            {
                return stringValue;
            }
        }

        /// <summary>
        /// Without Multiline, ^ and $ anchor to the whole text; group 1 is the YAML up to the first
        /// closing --- line and group 2 is the rest.
        /// </summary>
        private static readonly Regex FrontmatterRegex = new(
            @"^---\s*\r?\n(.*?)\r?\n---\s*\r?\n(.*)$",
            RegexOptions.Compiled | RegexOptions.Singleline);
    }
}
