/*
 * A named, editable, ordered list of MCP test cases plus the flag that tells the execution engine
 * whether to stop at the first failure. Each setter raises PropertyChanged only on a real change.
 * Test cases serialize to XML as a TestCases element holding TestCase items.
 * McpTestExecutionSettings holds run options whose defaults are stop on error, a 30-second
 * timeout, and logging of parameters and results.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
    [Serializable]
    public class McpTestSequence : PersistableBase, INotifyPropertyChanged
    {
        private string _name;
        private string _description;
        private ObservableCollection<McpTestCase> _testCases;
        /// <summary>
        /// Defaults to true, so a new sequence halts at its first failed case unless this is turned
        /// off.
        /// </summary>
        private bool _stopOnError = true;

        public McpTestSequence()
        {
            // Starting with an empty collection lets callers add cases right away without a null
            // check.
            _testCases = new ObservableCollection<McpTestCase>();
        }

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

        public bool StopOnError
        {
            get => _stopOnError;
            set
            {
                if (_stopOnError != value)
                {
                    _stopOnError = value;
                    OnPropertyChanged();
                }
            }
        }

        [XmlArray("TestCases")]
        [XmlArrayItem("TestCase")]
        public ObservableCollection<McpTestCase> TestCases
        {
            get => _testCases;
            // Replacing the whole collection raises PropertyChanged for TestCases, while adding or
            // removing cases raises only the collection's own change events.
            set
            {
                if (_testCases != value)
                {
                    _testCases = value;
                    OnPropertyChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [Serializable]
    public class McpTestExecutionSettings
    {
        [XmlAttribute]
        public bool StopOnError { get; set; } = true;

        [XmlAttribute]
        public int TimeoutSeconds { get; set; } = 30;

        [XmlAttribute]
        public bool LogParameters { get; set; } = true;

        [XmlAttribute]
        public bool LogResults { get; set; } = true;
    }
}
