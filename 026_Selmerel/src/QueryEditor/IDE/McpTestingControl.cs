/*
 * Lets a user browse the available functions, build an ordered list of test cases that call them
 * with JSON parameters, run that list through an execution engine and inspect the resulting log.
 * The control is its own DataContext, so the XAML binds directly to the properties here, and each
 * setter raises PropertyChanged. When a document object is set, it supplies the sequence, the
 * function list and the engine used for runs. Without one, the control uses its own engine and a
 * bare sequence. Engine events are moved onto the UI thread before they touch the bound log
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Selmerel.Core.AI.Tools;
using Selmerel.DataTransfer;
using Selmerel.WindowsControls;
using Microsoft.Win32;

namespace Selmerel.QueryEditor.IDE
{
    /// <summary>
    /// Code-behind for the MCP Testing Control
    /// Provides UI functionality and data binding for testing MCP functions
    /// </summary>
    public partial class McpTestingControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Engine created by the constructor. It lists the functions, and when no document is set
        /// it also runs and cancels sequences.
        /// </summary>
        private readonly McpTestExecutionEngine _executionEngine;
        /// <summary>
        /// Backing list for FunctionsView. It is refilled by LoadAvailableFunctions or from a
        /// document's function list but never replaced, so the view stays attached to it.
        /// </summary>
        private readonly ObservableCollection<FunctionDefinition> _availableFunctions;
        /// <summary>
        /// Bound log. The UI helpers and the engine event handlers both append to it, and it is
        /// cleared at the start of each run.
        /// </summary>
        private readonly ObservableCollection<McpTestLogEntry> _logEntries;
        /// <summary>
        /// Filtered, grouped view over _availableFunctions. The view re-runs the filter over the
        /// whole list only on Refresh, so changes to SearchText or SelectedCategory call it.
        /// </summary>
        private readonly ICollectionView _functionsView;
        /// <summary>
        /// When non-null, this document takes precedence: adding, removing, saving, loading and
        /// running go through it instead of the bare sequence.
        /// </summary>
        private McpTestSequenceDocument _currentTestSequenceDocument;
        private McpTestSequence _currentTestSequence;
        private McpTestCase _selectedTestCase;
        private FunctionDefinition _selectedFunction;
        /// <summary>
        /// Filter input read by FilterFunctions, as is _selectedCategory. Null or empty means no
        /// restriction.
        /// </summary>
        private string _searchText;
        private bool _isExecuting;
        private string _selectedCategory;

        public McpTestingControl()
        {
            InitializeComponent();

            _availableFunctions = new ObservableCollection<FunctionDefinition>();
            _logEntries = new ObservableCollection<McpTestLogEntry>();
            _executionEngine = new McpTestExecutionEngine();
            
            // Initialize the functions view for filtering
            _functionsView = CollectionViewSource.GetDefaultView(_availableFunctions);
            // The filter is installed before any functions are loaded, so every item added later
            // is tested against the current search text and category.
            _functionsView.Filter = FilterFunctions;
            // Groups by each function's Category property. The name is resolved as a property
            // path, so it must match the property exactly.
            _functionsView.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
            // Binding the control to itself lets the XAML reach the public properties below
            // without a separate view model.
            DataContext = this;

            // Subscribe to execution engine events
            _executionEngine.ExecutionProgress += OnExecutionProgress;
            _executionEngine.LogEntryAdded += OnLogEntryAdded;
            _executionEngine.ExecutionCompleted += OnExecutionCompleted;

            // Load available functions
            try
            {
                // LoadAvailableFunctions contains no await, so its task is already complete when
                // it returns, and blocking on it here does not wait on the dispatcher.
                LoadAvailableFunctions().GetAwaiter().GetResult();
                _functionsView.Refresh();
                LogInfo($"Functions view refreshed. Collection count: {_availableFunctions.Count}");
            }
            catch (Exception ex)
            {
                LogError("Error during function loading: " + ex.Message);
            }
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the current test sequence document
        /// </summary>
        public McpTestSequenceDocument CurrentTestSequenceDocument
        {
            get => _currentTestSequenceDocument;
            set
            {
                // The reference check makes assigning the same document a no-op, so handlers are
                // not subscribed twice.
                if (_currentTestSequenceDocument != value)
                {
                    // Unsubscribe from previous document
                    if (_currentTestSequenceDocument != null)
                    {
                        // Handlers are detached from the outgoing document's engine first.
                        // Otherwise its later events would still append to this log and reset
                        // IsExecuting.
                        _currentTestSequenceDocument.ExecutionEngine.ExecutionProgress -= OnExecutionProgress;
                        _currentTestSequenceDocument.ExecutionEngine.LogEntryAdded -= OnLogEntryAdded;
                        _currentTestSequenceDocument.ExecutionEngine.ExecutionCompleted -= OnExecutionCompleted;
                    }

                    _currentTestSequenceDocument = value;
                    OnPropertyChanged(nameof(CurrentTestSequenceDocument));

                    // Subscribe to new document and sync data
                    if (_currentTestSequenceDocument != null)
                    {
                        // The control shows the document's sequence, and SyncToDocument writes it
                        // back after reordering.
                        CurrentTestSequence = _currentTestSequenceDocument.TestSequence;
                        _currentTestSequenceDocument.ExecutionEngine.ExecutionProgress += OnExecutionProgress;
                        _currentTestSequenceDocument.ExecutionEngine.LogEntryAdded += OnLogEntryAdded;
                        _currentTestSequenceDocument.ExecutionEngine.ExecutionCompleted += OnExecutionCompleted;
                        
                        // Sync available functions from document
                        _availableFunctions.Clear();
                        // The function list is replaced with the document's, and the view is
                        // refreshed so the current filter applies to the new items.
                        foreach (var function in _currentTestSequenceDocument.AvailableFunctions)
                        {
                            _availableFunctions.Add(function);
                        }
                        _functionsView.Refresh();
                    }
                    else
                    {
                        // Clearing the document also clears the sequence, but the function list is
                        // left as it was.
                        CurrentTestSequence = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the current test sequence
        /// </summary>
        public McpTestSequence CurrentTestSequence
        {
            get => _currentTestSequence;
            set
            {
                if (_currentTestSequence != value)
                {
                    _currentTestSequence = value;
                    OnPropertyChanged(nameof(CurrentTestSequence));
                }
            }
        }

        /// <summary>
        /// Gets or sets the currently selected test case
        /// </summary>
        public McpTestCase SelectedTestCase
        {
            get => _selectedTestCase;
            set
            {
                if (_selectedTestCase != value)
                {
                    _selectedTestCase = value;
                    OnPropertyChanged(nameof(SelectedTestCase));
                    // SelectedParametersJson reads from the selected case, so its binding must be
                    // told to re-read whenever the selection changes.
                    OnPropertyChanged(nameof(SelectedParametersJson));
                }
            }
        }

        /// <summary>
        /// Gets or sets the currently selected function
        /// </summary>
        public FunctionDefinition SelectedFunction
        {
            get => _selectedFunction;
            set
            {
                if (_selectedFunction != value)
                {
                    _selectedFunction = value;
                    OnPropertyChanged(nameof(SelectedFunction));
                    // The sample JSON is computed from the function, so the editor is notified to
                    // regenerate it.
                    OnPropertyChanged(nameof(SelectedFunctionParametersJson));
                }
            }
        }

        /// <summary>
        /// Gets or sets the search text for filtering functions
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged(nameof(SearchText));
                    // Refresh re-applies FilterFunctions to the whole list using the new text.
                    _functionsView.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected category for filtering
        /// </summary>
        public string SelectedCategory
        {
            get => _selectedCategory;
            set
            {
                if (_selectedCategory != value)
                {
                    _selectedCategory = value;
                    OnPropertyChanged(nameof(SelectedCategory));
                    _functionsView.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets whether execution is currently in progress
        /// </summary>
        public bool IsExecuting
        {
            get => _isExecuting;
            set
            {
                if (_isExecuting != value)
                {
                    _isExecuting = value;
                    OnPropertyChanged(nameof(IsExecuting));
                }
            }
        }

        /// <summary>
        /// Gets the available functions collection
        /// </summary>
        public ObservableCollection<FunctionDefinition> AvailableFunctions => _availableFunctions;

        /// <summary>
        /// Gets the log entries collection
        /// </summary>
        public ObservableCollection<McpTestLogEntry> LogEntries => _logEntries;

        /// <summary>
        /// Gets the functions view for filtering
        /// </summary>
        public ICollectionView FunctionsView => _functionsView;

        /// <summary>
        /// Gets the selected test case parameters as JSON
        /// </summary>
        public string SelectedParametersJson
        {
            // With no case selected, the editor shows an empty string instead of null.
            get => _selectedTestCase?.ParametersJson ?? string.Empty;
            set
            {
                // Edits are written straight into the selected case; with no selection they are
                // dropped.
                if (_selectedTestCase != null && _selectedTestCase.ParametersJson != value)
                {
                    _selectedTestCase.ParametersJson = value;
                    OnPropertyChanged(nameof(SelectedParametersJson));
                }
            }
        }

        /// <summary>
        /// Gets the selected function's parameters as JSON for the editor
        /// </summary>
        public string SelectedFunctionParametersJson
        {
            get
            {
                if (_selectedFunction == null)
                    return string.Empty;
                
                // The JSON is built fresh on every read from the parameter types, so edits to the
                // returned text are not kept here; AddTestCase copies it into the new case.
                // Example: parameters table (string) and limit (integer) give an indented object
                // with "table": "sample_string" and "limit": 42.
                var sampleParams = new Dictionary<string, object>();
                foreach (var param in _selectedFunction.Parameters)
                {
                    // The indexer overwrites, so a repeated parameter name keeps the value of its
                    // last occurrence.
                    sampleParams[param.Name] = GetSampleValueForType(param.Type);
                }
                return JsonSerializer.Serialize(sampleParams, new JsonSerializerOptions { WriteIndented = true });
            }
        }

        /// <summary>
        /// Gets available categories for filtering
        /// </summary>
        public IEnumerable<string> Categories
        {
            get
            {
                // Distinct category names in sorted order, recomputed on each read. Bindings see a
                // new list only when PropertyChanged is raised for Categories.
                return _availableFunctions
                    .Select(f => f.Category)
                    .Distinct()
                    .OrderBy(c => c);
            }
        }



        #endregion

        #region Public Methods

        /// <summary>
        /// Loads available functions from the MCP tools
        /// </summary>
        public async Task LoadAvailableFunctions()
        {
            try
            {
                LogInfo("Loading available functions...");
                
                // Get functions from the execution engine
                var functions = _executionEngine.GetAvailableFunctions();
                
                // Clear existing functions and add new ones
                _availableFunctions.Clear();
                // A null result leaves the list empty rather than failing.
                if (functions != null)
                {
                    foreach (var function in functions)
                    {
                        _availableFunctions.Add(function);
                        LogInfo($"Added function: {function.Name} (Category: {function.Category})");
                    }
                }
                
                LogInfo($"Loaded {_availableFunctions.Count} functions");
                // Categories is derived from the list, so its binding is told to re-read after the
                // refill.
                OnPropertyChanged(nameof(Categories));
            }
            catch (Exception ex)
            {
                // Failures end up in the log rather than propagating to the caller.
                LogError($"Failed to load available functions: {ex.Message}");
            }
        }

        /// <summary>
        /// Adds the selected function as a test case
        /// </summary>
        public void AddTestCase()
        {
            if (SelectedFunction == null)
            {
                InfoBoxWPF.ShowError(Window.GetWindow(this), "Please select a function first");
                return;
            }

            // The name uses the count of cases already present plus one: GetTables added to a
            // sequence of two cases becomes GetTables_Test_3, and with no sequence the suffix is
            // 1. LoadTestSequenceFromFile matches a function name followed by an underscore to
            // find the function again. The parameters are a snapshot of the sample JSON at this
            // moment.
            var testCase = new McpTestCase
            {
                Name = $"{SelectedFunction.Name}_Test_{(CurrentTestSequence?.TestCases.Count ?? 0) + 1}",
                Category = SelectedFunction.Category,
                Description = $"Test case for {SelectedFunction.Name}",
                FunctionDefinition = SelectedFunction,
                ParametersJson = SelectedFunctionParametersJson
            };

            // Add to document if available, otherwise add to current sequence
            if (_currentTestSequenceDocument != null)
            {
            // The document is handed the case to add. With neither a document nor a sequence, the
            // case is created and selected but stored nowhere.
            _currentTestSequenceDocument.AddTestCase(testCase);
            }
            else
            {
                CurrentTestSequence?.TestCases.Add(testCase);
            }

            // Selecting the new case puts its parameters into the editor at once.
            SelectedTestCase = testCase;
        }

        /// <summary>
        /// Removes the selected test case
        /// </summary>
        public void RemoveTestCase()
        {
            if (SelectedTestCase == null)
                return;

            // Remove from document if available, otherwise remove from current sequence
            if (_currentTestSequenceDocument != null)
            {
                _currentTestSequenceDocument.RemoveTestCase(SelectedTestCase);
            }
            else
            {
                CurrentTestSequence?.TestCases.Remove(SelectedTestCase);
            }

            // After removal the first remaining case is selected, or none when the list is empty.
            SelectedTestCase = CurrentTestSequence?.TestCases.FirstOrDefault();
        }

        /// <summary>
        /// Moves the selected test case up in the order
        /// </summary>
        public void MoveTestCaseUp()
        {
            if (SelectedTestCase == null || CurrentTestSequence == null)
                return;

            var index = CurrentTestSequence.TestCases.IndexOf(SelectedTestCase);
            // Index 0 is already first, and a case missing from the list gives -1; both skip the
            // move.
            if (index > 0)
            {
                // Move reorders within the same collection instead of removing and re-inserting
                // the case.
                CurrentTestSequence.TestCases.Move(index, index - 1);
                // Sync back to document
                SyncToDocument();
            }
        }

        /// <summary>
        /// Moves the selected test case down in the order
        /// </summary>
        public void MoveTestCaseDown()
        {
            if (SelectedTestCase == null || CurrentTestSequence == null)
                return;

            var index = CurrentTestSequence.TestCases.IndexOf(SelectedTestCase);
            // The last index is Count - 1, so with three cases a case at index 2 stays where it
            // is.
            if (index < CurrentTestSequence.TestCases.Count - 1)
            {
                CurrentTestSequence.TestCases.Move(index, index + 1);
                // Sync back to document
                SyncToDocument();
            }
        }

        /// <summary>
        /// Executes the current test sequence
        /// </summary>
        public async Task ExecuteSequence()
        {
            // A second click during a run returns at once, so only one run is active through this
            // control.
            if (IsExecuting)
                return;

            if (CurrentTestSequence == null || !CurrentTestSequence.TestCases.Any())
            {
                InfoBoxWPF.ShowError(Window.GetWindow(this), "No test cases to execute");
                return;
            }

            IsExecuting = true;
            // The log is cleared before the run, so it holds only this run's entries.
            ClearLog();

            try
            {
                // Use execution engine from document if available
                var executionEngine = _currentTestSequenceDocument?.ExecutionEngine ?? _executionEngine;
                // No token is passed, so stopping relies on CancelExecution telling the engine
                // directly.
                await executionEngine.ExecuteSequenceAsync(CurrentTestSequence, CancellationToken.None);
            }
            catch (Exception ex)
            {
                LogError($"Execution failed: {ex.Message}");
            }
            finally
            {
                // Reset here as well as in OnExecutionCompleted, so IsExecuting returns to false
                // even if no completion event arrives.
                IsExecuting = false;
            }
        }

        /// <summary>
        /// Cancels the current execution
        /// </summary>
        public void CancelExecution()
        {
            // With nothing running, the call does nothing.
            if (IsExecuting)
            {
            // Use execution engine from document if available
            var executionEngine = _currentTestSequenceDocument?.ExecutionEngine ?? _executionEngine;
                // The engine is chosen with the same rule as in ExecuteSequence.
                executionEngine.CancelExecution();
            }
        }

        /// <summary>
        /// Saves the current test sequence to a file
        /// </summary>
        public void SaveTestSequence()
        {
            try
            {
                // The suggested file name falls back to "Test Sequence" when there is no sequence
                // or no name.
                var saveFileDialog = new SaveFileDialog
                {
                    Title = "Save MCP Test Sequence",
                    Filter = "MCP Test files (*.mcptest)|*.mcptest|All files (*.*)|*.*",
                    DefaultExt = "mcptest",
                    FileName = (CurrentTestSequence?.Name ?? "Test Sequence") + ".mcptest"
                };

                // ShowDialog returns null or false when the user cancels; only true proceeds.
                if (saveFileDialog.ShowDialog(Window.GetWindow(this)) == true)
                {
                    // SaveTestSequenceToFile logs and rethrows, so a failure is both logged and
                    // shown in the error box below.
                    SaveTestSequenceToFile(saveFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(Window.GetWindow(this), $"Failed to save test sequence: {ex.Message}");
            }
        }

        /// <summary>
        /// Loads a test sequence from a file
        /// </summary>
        public void LoadTestSequence()
        {
            try
            {
                var openFileDialog = new OpenFileDialog
                {
                    Title = "Load MCP Test Sequence",
                    Filter = "MCP Test files (*.mcptest)|*.mcptest|All files (*.*)|*.*",
                    DefaultExt = "mcptest"
                };

                if (openFileDialog.ShowDialog(Window.GetWindow(this)) == true)
                {
                    // A successful load replaces the current document or sequence; a failure is
                    // logged and also shown in the error box below.
                    LoadTestSequenceFromFile(openFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(Window.GetWindow(this), $"Failed to load test sequence: {ex.Message}");
            }
        }

        /// <summary>
        /// Clears the execution log
        /// </summary>
        public void ClearLog()
        {
            _logEntries.Clear();
        }

        /// <summary>
        /// Syncs the current UI state back to the document
        /// </summary>
        public void SyncToDocument()
        {
            // The write happens only when both a document and a sequence exist; otherwise nothing
            // changes.
            if (_currentTestSequenceDocument != null && _currentTestSequence != null)
            {
                _currentTestSequenceDocument.TestSequence = _currentTestSequence;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Filters functions based on search text and category
        /// </summary>
        private bool FilterFunctions(object item)
        {
            // Anything that is not a FunctionDefinition is hidden.
            if (!(item is FunctionDefinition function))
                return false;

            // Check category filter
            if (!string.IsNullOrEmpty(SelectedCategory) && function.Category != SelectedCategory)
                return false;

            // Check search text filter
            if (!string.IsNullOrEmpty(SearchText))
            {
                // Both sides are lowered with ToLower, which uses the current culture, to make the
                // match case-insensitive. Example: the search TAB matches a function named
                // GetTables.
                var searchLower = SearchText.ToLower();
                // A match in the name, description or category keeps the item, and a null
                // description or category counts as no match. The category filter above is exact
                // and case-sensitive.
                return function.Name.ToLower().Contains(searchLower) ||
                       (function.Description?.ToLower().Contains(searchLower) ?? false) ||
                       (function.Category?.ToLower().Contains(searchLower) ?? false);
            }

            // With neither filter set, every function is shown.
            return true;
        }

        /// <summary>
        /// Gets a sample value for a given parameter type
        /// </summary>
        private object GetSampleValueForType(string type)
        {
            // Type names compare case-insensitively. integer gives 42, number 3.14, array a
            // two-item string array and object a single key/value pair; any other type gives null,
            // which is written as JSON null.
            return type.ToLower() switch
            {
                "string" => "sample_string",
                "integer" => 42,
                "number" => 3.14,
                "boolean" => true,
                "array" => new[] { "item1", "item2" },
                "object" => new { key = "value" },
                _ => null
            };
        }

        /// <summary>
        /// Saves the test sequence to a file
        /// </summary>
        private void SaveTestSequenceToFile(string filePath)
        {
            try
            {
                // Use document persister if available, otherwise use simple XML serialization
                if (_currentTestSequenceDocument != null)
                {
                    // With a document, the whole document is persisted, not only the sequence.
                    var persister = new McpTestSequenceDocumentPersister();
                    persister.SaveXmlToFile(_currentTestSequenceDocument, filePath);
                }
                else if (CurrentTestSequence != null)
                {
                    // Fallback to simple XML serialization
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(McpTestSequence));
                // The StreamWriter creates or overwrites the file and is disposed before the
                // success message is logged.
                using (var writer = new StreamWriter(filePath))
                {
                    serializer.Serialize(writer, CurrentTestSequence);
                    }
                }
                
                LogInfo($"Test sequence saved to: {filePath}");
            }
            catch (Exception ex)
            {
                LogError($"Failed to save test sequence: {ex.Message}");
                // Rethrown so SaveTestSequence can show the error box.
                throw;
            }
        }

        /// <summary>
        /// Loads the test sequence from a file
        /// </summary>
        private void LoadTestSequenceFromFile(string filePath)
        {
            try
            {
                // Use document persister if available, otherwise use simple XML deserialization
                if (_currentTestSequenceDocument != null)
                {
                    var persister = new McpTestSequenceDocumentPersister();
                    // The loaded document replaces the current one through the property setter,
                    // which moves the event handlers to its engine and copies its sequence and
                    // function list.
                    var loadedDocument = persister.LoadXmlFromFile(filePath);
                    CurrentTestSequenceDocument = loadedDocument;
                }
                else
                {
                    // Fallback to simple XML deserialization
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(McpTestSequence));
                using (var reader = new StreamReader(filePath))
                {
                    // Each deserialized case is then matched back to a loaded function by its
                    // name.
                    var sequence = (McpTestSequence)serializer.Deserialize(reader);
                    
                    // Restore function definitions based on function names
                    foreach (var testCase in sequence.TestCases)
                    {
                            // Try to find matching function by name
                        var matchingFunction = _availableFunctions.OrderByDescending(f => f.Name.Length).FirstOrDefault(f => 
                            testCase.Name != null && (testCase.Name == f.Name || testCase.Name.StartsWith(f.Name + "_", StringComparison.Ordinal)));
                        
                        // The longest function names are tried first, so a case named
                        // get_table_info_Test_2 takes get_table_info over get_table when both
                        // exist. The comparison is ordinal and case-sensitive, and a case with no
                        // match keeps whatever FunctionDefinition it was deserialized with.
                        if (matchingFunction != null)
                        {
                            testCase.FunctionDefinition = matchingFunction;
                            }
                        }

                    // Only the bare sequence changes on this path; there is no document to update.
                    CurrentTestSequence = sequence;
                    }
                }
                
                LogInfo($"Test sequence loaded from: {filePath}");
            }
            catch (Exception ex)
            {
                LogError($"Failed to load test sequence: {ex.Message}");
                // Rethrown so LoadTestSequence can show the error box.
                throw;
            }
        }

        /// <summary>
        /// Logs an informational message
        /// </summary>
        private void LogInfo(string message)
        {
            // Entries written by this control carry Action "UI" and the local time.
            var logEntry = new McpTestLogEntry
            {
                Timestamp = DateTime.Now,
                Message = message,
                Level = McpTestLogLevel.Info,
                Action = "UI"
            };
            _logEntries.Add(logEntry);
        }

        /// <summary>
        /// Logs an error message
        /// </summary>
        private void LogError(string message)
        {
            // Same as LogInfo except for the Error level.
            var logEntry = new McpTestLogEntry
            {
                Timestamp = DateTime.Now,
                Message = message,
                Level = McpTestLogLevel.Error,
                Action = "UI"
            };
            _logEntries.Add(logEntry);
        }

        /// <summary>
        /// Handles execution progress events
        /// </summary>
        private void OnExecutionProgress(object sender, McpTestExecutionProgressEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
            });
        }

        /// <summary>
        /// Handles log entry added events
        /// </summary>
        private void OnLogEntryAdded(object sender, McpTestLogEntry e)
        {
            // Invoke runs the add on the UI thread and blocks the engine's thread until it
            // finishes. WPF collection views reject changes to a bound collection made from other
            // threads.
            Dispatcher.Invoke(() =>
            {
                _logEntries.Add(e);
            });
        }

        /// <summary>
        /// Handles execution completed events
        /// </summary>
        private void OnExecutionCompleted(object sender, McpTestExecutionCompletedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
            // The running flag is cleared on the UI thread, so PropertyChanged is raised on the
            // thread that owns the bindings.
            IsExecuting = false;
            });
        }

        #endregion

        #region Event Handlers

        private void btnLoadSequence_Click(object sender, RoutedEventArgs e)
        {
            LoadTestSequence();
        }

        private void btnSaveSequence_Click(object sender, RoutedEventArgs e)
        {
            SaveTestSequence();
        }

        /// <summary>
        /// The handler must return void, so failures of the awaited task are caught inside
        /// ExecuteSequence.
        /// </summary>
        private async void btnExecuteSequence_Click(object sender, RoutedEventArgs e)
        {
            await ExecuteSequence();
        }

        private void btnCancelExecution_Click(object sender, RoutedEventArgs e)
        {
            CancelExecution();
        }

        private void btnClearLog_Click(object sender, RoutedEventArgs e)
        {
            ClearLog();
        }

        private void btnAddTestCase_Click(object sender, RoutedEventArgs e)
        {
            AddTestCase();
        }

        private void btnRemoveTestCase_Click(object sender, RoutedEventArgs e)
        {
            RemoveTestCase();
        }

        private void btnMoveUp_Click(object sender, RoutedEventArgs e)
        {
            MoveTestCaseUp();
        }

        private void btnMoveDown_Click(object sender, RoutedEventArgs e)
        {
            MoveTestCaseDown();
        }

        /// <summary>
        /// Double-clicking a function adds it as a test case, the same as the Add button; with no
        /// selection it does nothing.
        /// </summary>
        private void lstFunctions_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectedFunction != null)
            {
                AddTestCase();
            }
        }

        private void lstLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only entries that carry raw output open the viewer.
            var listView = sender as ListView;
            var selectedItem = listView?.SelectedItem as McpTestLogEntry;
            
            if (selectedItem != null && selectedItem.HasRawOutput)
            {
                ShowRawOutput(selectedItem);
            }
        }

        /// <summary>
        /// Shows raw output in a dialog
        /// </summary>
        private void ShowRawOutput(McpTestLogEntry logEntry)
        {
            try
            {
                // A modal window owned by the control's host window and centred over it.
                var dialog = new Window
                {
                    Title = $"Raw Output - {logEntry.TestCaseName}",
                    Width = 800,
                    Height = 600,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Window.GetWindow(this)
                };

                // The output is shown read-only, wrapped and monospaced, so it can be copied but
                // not edited.
                var textBox = new TextBox
                {
                    Text = logEntry.RawOutput,
                    IsReadOnly = true,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    FontFamily = new System.Windows.Media.FontFamily("Consolas"),
                    FontSize = 12,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(10)
                };

                dialog.Content = textBox;
                // ShowDialog blocks until the viewer is closed.
                dialog.ShowDialog();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(Window.GetWindow(this), $"Failed to show raw output: {ex.Message}");
            }
        }

        #endregion

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling member's name when none is passed; the setters
        /// here pass nameof explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

    /// <summary>
    /// Simple converter for binding objects to boolean for UI controls
    /// </summary>
    public class ObjectToBooleanConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Any non-null value maps to true and null maps to false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }
} 
