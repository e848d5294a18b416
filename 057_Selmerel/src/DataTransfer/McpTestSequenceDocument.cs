/*
 * Holds an MCP test sequence as an observed document: a named list of test cases, each tied to a
 * function definition, plus a stop-on-error flag. The TestSequence setter, AddTestCase,
 * RemoveTestCase and UpdateExecutionSettings change the sequence and notify observers with a
 * transaction that carries the states before and after. An execution engine created with the
 * document supplies the function definitions used for lookup, category lists and the persister's
 * relinking of loaded test cases. Verify and GetFullDescription report on the sequence for
 * checking and display.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.DataTransfer;

public class McpTestSequenceDocument : ObservedDocument, IProvidesDocumentDescription
{
    /// <summary>
    /// Replaced only through the TestSequence setter, which rejects null; both constructors set it.
    /// </summary>
    private McpTestSequence _testSequence;
    /// <summary>
    /// One engine per document, created in both constructors and exposed through ExecutionEngine.
    /// </summary>
    private readonly McpTestExecutionEngine _executionEngine;
    
    /// <summary>
    /// Backs GetDescription and SetDescription only; it is separate from the sequence's own
    /// Description.
    /// </summary>
    private string _description { get; set; } = string.Empty;
    
    /// <summary>
    /// Not written to XML; filled from the engine when the document is constructed.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public List<FunctionDefinition> AvailableFunctions { get; private set; } = new List<FunctionDefinition>();

    public McpTestSequenceDocument()
    {
        _testSequence = new McpTestSequence
        {
            Name = "New MCP Test Sequence",
            Description = "MCP test sequence for testing AI tools and functions"
        };
        _executionEngine = new McpTestExecutionEngine();
        
        // The method body has no await, so it runs to completion here and the list is filled
        // before the constructor returns.
        LoadAvailableFunctionsAsync();
    }

    public McpTestSequenceDocument(McpTestSequence testSequence)
    {
        _testSequence = testSequence ?? throw new ArgumentNullException(nameof(testSequence));
        _executionEngine = new McpTestExecutionEngine();
        
        LoadAvailableFunctionsAsync();
    }

    public McpTestSequence TestSequence
    {
        get => _testSequence;
        set 
        {
            // Assigning the same instance does nothing and sends no notification; a different
            // instance is swapped in and observers get the old and new sequences.
            if (!ReferenceEquals(_testSequence, value))
            {
                var oldValue = _testSequence;
                _testSequence = value ?? throw new ArgumentNullException(nameof(value));
                
                var transaction = new McpTestSequenceDocumentTransaction(
                    McpTestSequenceDocumentTransactionType.UpdateTestSequence,
                    "Test sequence updated",
                    oldValue,
                    value
                );
                
                NotifyObservers(transaction);
            }
        }
    }

    [System.Xml.Serialization.XmlIgnore]
    public McpTestExecutionEngine ExecutionEngine => _executionEngine;

    protected override Type DocumentTransactionType => typeof(McpTestSequenceDocumentTransaction);

    public override void ApplyChanges(DocumentTransactionBase transaction)
    {
        var dTransaction = transaction as McpTestSequenceDocumentTransaction;
        if (dTransaction == null)
            return;

        switch (dTransaction.ChangeType)
        {
            case McpTestSequenceDocumentTransactionType.UpdateTestSequence:
                break;
            case McpTestSequenceDocumentTransactionType.AddTestCase:
                break;
            case McpTestSequenceDocumentTransactionType.RemoveTestCase:
                break;
            case McpTestSequenceDocumentTransactionType.UpdateTestCase:
                break;
            case McpTestSequenceDocumentTransactionType.UpdateExecutionSettings:
                break;
        }
    }

    public override Selmerel.Persistence.IObjectPersister CreatePersister(IProjectContext? repository = null)
    {
        return new McpTestSequenceDocumentPersister(repository);
    }

    /// <summary>
    /// A missing function definition is an error, while an empty name or empty parameter JSON is
    /// only reported as a message.
    /// </summary>
    public override void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
    {
        base.Verify(context, contextIndex, contextType);
        
        if (TestSequence == null)
        {
            context.AddError("Test sequence is null");
            return;
        }

        if (string.IsNullOrEmpty(TestSequence.Name))
        {
            context.AddMessage("Test sequence name is empty");
        }

        foreach (var testCase in TestSequence.TestCases)
        {
            if (testCase.FunctionDefinition == null)
            {
                context.AddError($"Test case '{testCase.Name}' has no function definition");
            }
            
            if (string.IsNullOrEmpty(testCase.ParametersJson))
            {
                context.AddMessage($"Test case '{testCase.Name}' has no parameters");
            }
        }
    }

    public void AddTestCase(McpTestCase testCase)
    {
        if (testCase == null)
            throw new ArgumentNullException(nameof(testCase));

        // The before state is an XML clone taken ahead of the change, but the after state is the
        // live sequence, so later edits show up in it too.
        var oldSequence = XmlConverter.CloneWithXmlSerialization(TestSequence, false);
        TestSequence.TestCases.Add(testCase);
        
        var transaction = new McpTestSequenceDocumentTransaction(
            changeType: McpTestSequenceDocumentTransactionType.AddTestCase,
            description: $"Added test case '{testCase.Name}'",
            before: oldSequence,
            after: TestSequence
        );
        
        NotifyObservers(transaction);
    }

    public void RemoveTestCase(McpTestCase testCase)
    {
        if (testCase == null)
            throw new ArgumentNullException(nameof(testCase));

        var oldSequence = XmlConverter.CloneWithXmlSerialization(TestSequence, false);
        // The list's equality decides what is removed; a case not in the list leaves the sequence
        // unchanged, yet a transaction is still sent.
        TestSequence.TestCases.Remove(testCase);
        
        var transaction = new McpTestSequenceDocumentTransaction(
            changeType: McpTestSequenceDocumentTransactionType.RemoveTestCase,
            description: $"Removed test case '{testCase.Name}'",
            before: oldSequence,
            after: TestSequence
        );
        
        NotifyObservers(transaction);
    }

    public void UpdateExecutionSettings(bool stopOnError)
    {
        // The snapshot is taken even when the flag already has the requested value.
        var oldSequence = XmlConverter.CloneWithXmlSerialization(TestSequence, false);
        TestSequence.StopOnError = stopOnError;
        
        var transaction = new McpTestSequenceDocumentTransaction(
            changeType: McpTestSequenceDocumentTransactionType.UpdateExecutionSettings,
            description: "Updated execution settings",
            before: oldSequence,
            after: TestSequence
        );
        
        NotifyObservers(transaction);
    }

    public async Task LoadAvailableFunctionsAsync()
    {
        try
        {
            // If the engine throws, the list stays as it was; a null result just leaves it empty.
            var functions = _executionEngine.GetAvailableFunctions();
            AvailableFunctions.Clear();
            if (functions != null)
            {
                AvailableFunctions.AddRange(functions);
            }
        }
        catch (Exception)
        {
        }
    }

    public FunctionDefinition? GetFunctionDefinition(string functionName)
    {
        // Exact, case-sensitive match on name; returns null when nothing matches, for example
        // before any functions are loaded.
        return AvailableFunctions.FirstOrDefault(f => f.Name == functionName);
    }

    public IEnumerable<FunctionDefinition> GetFunctionsByCategory(string category)
    {
        return AvailableFunctions.Where(f => f.Category == category);
    }

    public IEnumerable<string> GetCategories()
    {
        // Categories are de-duplicated and sorted with the default string comparer.
        return AvailableFunctions.Select(f => f.Category).Distinct().OrderBy(c => c);
    }

    public string GetDocumentName()
    {
        return TestSequence?.Name ?? "MCP Test Sequence";
    }

    public string GetDocumentType()
    {
        return "MCP Test Sequence";
    }

    public string GetFullDescription()
    {
        // Builds a multi-line summary; each null-guarded line falls back to "No description", 0 or
        // false when there is no sequence.
        var description = $"Document Name: {GetDocumentName()}\n";
        description += $"Document Type: {GetDocumentType()}\n";
        description += $"Description: {TestSequence?.Description ?? "No description"}\n";
        description += $"Test Cases: {TestSequence?.TestCases.Count ?? 0}\n";
        // With three cases of which one is disabled, this gives "Test Cases: 3" and "Enabled Test
        // Cases: 2".
        description += $"Enabled Test Cases: {TestSequence?.TestCases.Count(tc => tc.IsEnabled) ?? 0}\n";
        description += $"Stop on Error: {TestSequence?.StopOnError ?? false}\n";
        description += $"Available Functions: {AvailableFunctions.Count}\n";
        
        if (TestSequence?.TestCases.Any() == true)
        {
            description += "\nTest Cases:\n";
            foreach (var testCase in TestSequence.TestCases)
            {
                description += $"  - {testCase.Name} ({testCase.Category}) - {(testCase.IsEnabled ? "Enabled" : "Disabled")}\n";
            }
        }
        
        return description;
    }

    public string GetDescription()
    {
        return _description;
    }
    
    public void SetDescription(string description)
    {
        _description = description;
    }
}
