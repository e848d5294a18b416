/*
 * Records UI actions as LogEvent entries in one static list and writes them out as XML. Callers
 * add entries through SetEventLog or the drag-drop, double-click and map helpers, which pass
 * command names from LocalizeControlActionCommand and localized identifier types. EventLogWriter
 * then parses a given XML string, appends the serialized list under its root, saves the result to
 * a file and empties the list, so each write holds only events recorded since the last one.
 * IsRecording is a settable flag kept beside the list.
 */
using System.IO;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Linq;
using static Selmerel.Localization.Localizable;
using Selmerel.UIRegression;

namespace Selmerel.WindowsControls
{
    public static class ControlEventLog
    {
        public static bool IsRecording { get; set; } = false;

        public static LogEventsList LogEventsList { get; } = new LogEventsList();

        public static void SetEventLog(string controlIdentifier, string eventName, string controlIdentifierType, string value = "", string parentName = "", string parentIdentifierType = "")
        {
            // LogEvent takes the event name first and the control identifier third, an order
            // different from this method's parameters.
            var logEvent = new LogEvent(eventName, value, controlIdentifier, controlIdentifierType, parentName, parentIdentifierType);
            LogEventsList.AddLogEvent(logEvent);
        }

        public static void ClearEventLogs()
        {
            LogEventsList.ClearAllLogEvents();
        }

        public static void EventLogWriter(string innerXml, string filePath)
        {
            var stringReader = new StringReader(innerXml);

            // With character checking off, the reader accepts characters outside the XML character
            // set instead of throwing.
            var xmlReaderSettings = new XmlReaderSettings
            {
                CheckCharacters = false
            };

            XDocument doc;

            using (var ritr = XmlReader.Create(stringReader, xmlReaderSettings))
            {
                // Loading throws if innerXml is not a well-formed document.
                doc = XDocument.Load(ritr);
            }

            // Get the root of inner XML
            var rt = doc.Root;

            // Serialize LogEvents to XmlNode
            var node = LogEventsList.Serialize();

            // Add Serialized XML element to the main XML element
            rt?.Add(XElement.Load(node.CreateNavigator().ReadSubtree()));

            // XmlWriter writes the full XML to the given file path
            using (var itr = XmlWriter.Create(filePath, new XmlWriterSettings { CheckCharacters = false, Indent = true }))
            {
                // The writer also has character checking off, so characters accepted on reading
                // can be written back out; the file at filePath is created or overwritten.
                doc.Save(itr);
            }

            // Clear All LogEvents
            ClearEventLogs();
        }

        public static void LogDragDrop(string toolboxItem, string flowToolBoxParent)
        {
            // Both the toolbox item and its parent are identified by accessibility id.
            SetEventLog(toolboxItem, LocalizeControlActionCommand.CommandConstantAddToolboxItemToCanvas, Selmerel.Localization.Localizable.Controls.ControlIdentifierTypeAccessibilityId, "", flowToolBoxParent, Selmerel.Localization.Localizable.Controls.ControlIdentifierTypeAccessibilityId);
        }

        public static void LogDoubleClick(string canvasObjectName, string parentName)
        {
            // The canvas object is found by accessibility id but its parent by name id.
            SetEventLog(canvasObjectName, LocalizeControlActionCommand.CommandConstantDoubleClickCanvasObject, Selmerel.Localization.Localizable.Controls.ControlIdentifierTypeAccessibilityId, "", parentName, Selmerel.Localization.Localizable.Controls.ControlIdentifierTypeNameId);
        }

        public static void LogMap(string fromToObjectPath, string parentName)
        {
            // Identifies the map path by accessibility id and its parent by name id, as in
            // LogDoubleClick.
            SetEventLog(fromToObjectPath, LocalizeControlActionCommand.CommandConstantAddDataflowMap, Selmerel.Localization.Localizable.Controls.ControlIdentifierTypeAccessibilityId, "", parentName, Selmerel.Localization.Localizable.Controls.ControlIdentifierTypeNameId);
        }

        /// <summary>
        /// Pairs a parent identifier with its identifier type, both empty by default.
        /// </summary>
        public class ParentIdentifier
        {
            public string Identifier { get; set; } = string.Empty;
            public string IdentifierType { get; set; } = string.Empty;
        }
    }
}
