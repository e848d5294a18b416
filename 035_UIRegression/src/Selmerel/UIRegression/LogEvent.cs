/*
 * Represents one recorded user action as a method name, an input value and a ControlProperties
 * locator with an optional parent. Replay hands those three values to a Keywords instance shared
 * by all events. A fixed table of events is used to reject known unwanted actions. The match goes
 * through the overridden Equals, which compares method name, input value and control identifier
 * only.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Selmerel.UIRegression.Localization;

namespace Selmerel.UIRegression
{    /// <summary>
     /// Assigned to every log item recorded and stores information
     /// about each recorded user action.
     /// </summary>
    [Serializable]
    public class LogEvent
    {
        public string MethodName { get; set; }
        public string EventInputValue { get; set; }
        public ControlProperties EventControl { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to read and write the events held by
        /// LogEventsList. EventControl stays null until it is set.
        /// </summary>
        public LogEvent() { }

        public LogEvent(string methodName, string eventInputValue, string controlIdentifier, string controlIdentifierType, string parentIdentifier, string parentIdentifierType)
        {
            this.MethodName = methodName;
            this.EventInputValue = eventInputValue;
            this.EventControl = SetControlProperties(controlIdentifier, controlIdentifierType);
            // Parent becomes null when either parent string is null, empty or whitespace, so a
            // blank type also discards a given parent identifier.
            this.EventControl.Parent = SetControlParentProperties(parentIdentifier, parentIdentifierType);
        }

        private ControlProperties SetControlParentProperties(string parentIdentifier, string parentIdentifierType)
        {
            if(string.IsNullOrWhiteSpace(parentIdentifier) || string.IsNullOrWhiteSpace(parentIdentifierType))
            {
                return null;
            }
            return SetControlProperties(parentIdentifier, parentIdentifierType);
        }

        private ControlProperties SetControlProperties(string identifier, string identifierType)
        {
            return new ControlProperties
                {
                    Identifier = identifier,
                    IdentifierType = identifierType
                };
        }

        /// <summary>
        /// Identifier types and the parent are ignored. A Click with empty input on buttonClose,
        /// under any parent or none, equals the first invalidLogEvents entry. Both events need a
        /// non-null EventControl.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            LogEvent other = (LogEvent)obj;
            return this.MethodName == other.MethodName &&
                   this.EventInputValue == other.EventInputValue &&
                   this.EventControl.Identifier == other.EventControl.Identifier;
        }

        /// <summary>
        /// Checks for redundant log by comparing events that have same Id and method name.
        /// </summary>
        /// <param name="logEvent"></param>
        /// <returns>True if redundancy found</returns>
        public bool IsRedundantLog(LogEvent logEvent)
        {
            // Unlike Equals, this does not compare input values. Two events with the same method
            // and control id but different inputs count as redundant, though they are not equal.
            return this.EventControl.Identifier == logEvent.EventControl.Identifier && this.MethodName == logEvent.MethodName;
        }

        static Keywords keywords = new Keywords();
        /// <summary>
        /// Contains at IsInvalidLog uses the overridden Equals, so the parent values given in these
        /// entries have no effect on matching.
        /// </summary>
        static readonly LogEvent[] invalidLogEvents = new LogEvent[]
        {
            new LogEvent("Click", "","buttonClose", "AccessibilityId","ExpressionBox", "AccessibilityId"),
            new LogEvent("Click", "","buttonDropDown", "AccessibilityId","ActionEditorForm", "AccessibilityId"),
            new LogEvent("Click", "","buttonExpressionEditor", "AccessibilityId","ActionEditorForm", "AccessibilityId")
        };
        public bool IsInvalidLog()
        {
            return invalidLogEvents.Contains(this);
        }

        public void ExecuteLogEvent()
        {
            keywords.CallMethod(MethodName, EventControl, EventInputValue);
        }
    }
}
