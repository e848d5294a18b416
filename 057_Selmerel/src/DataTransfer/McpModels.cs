/*
 * Models for testing MCP tools. McpTestCase raises PropertyChanged from its backing-field setters
 * only when the value really changes, so bound views do not get redundant events. Name, Category,
 * Description and IsEnabled serialize as XML attributes and ParametersJson as an element.
 * LastResult and FunctionDefinition exist only at run time. McpTestResult records the outcome,
 * timing and input of one run.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;

namespace Selmerel.DataTransfer
{
    [Serializable]
    public class McpTestCase : INotifyPropertyChanged
    {
        private string _name;
        private string _category;
        private string _description;
        /// <summary>
        /// New test cases start enabled, so the execution engine runs them unless a user switches
        /// them off.
        /// </summary>
        private bool _isEnabled = true;
        /// <summary>
        /// Raw JSON object text of argument values; the engine parses it into a name-to-value map
        /// and also hands the unchanged text to the function.
        /// </summary>
        private string _parametersJson;
        private McpTestResult _lastResult;

        [XmlAttribute]
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged();
                }
            }
        }

        [XmlAttribute]
        public string Category
        {
            get => _category;
            set
            {
                if (_category != value)
                {
                    _category = value;
                    OnPropertyChanged();
                }
            }
        }

        [XmlAttribute]
        public string Description
        {
            get => _description;
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged();
                }
            }
        }

        [XmlAttribute]
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged();
                }
            }
        }

        [XmlElement]
        public string ParametersJson
        {
            get => _parametersJson;
            set
            {
                if (_parametersJson != value)
                {
                    _parametersJson = value;
                    OnPropertyChanged();
                }
            }
        }

        [XmlIgnore]
        public McpTestResult LastResult
        {
            get => _lastResult;
            set
            {
                if (_lastResult != value)
                {
                    _lastResult = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Ignored by XML serialization, so after loading it must be attached again before the case
        /// can run; the engine fails any case whose definition is null.
        /// </summary>
        [XmlIgnore]
        public FunctionDefinition FunctionDefinition { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters pass no argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class McpTestResult
    {
        public DateTime ExecutionTime { get; set; }
        public bool IsSuccess { get; set; }
        public string Result { get; set; }
        public string ErrorMessage { get; set; }
        public TimeSpan ExecutionDuration { get; set; }
        public string InputParametersJson { get; set; }
    }
}
