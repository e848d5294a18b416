/*
 * Builds plain-text context for writing rule expressions from two sources: a grammar template with
 * a generated catalogue of scalar functions, and a description of the meta objects that a chosen
 * action in an open flow diagram can use. GetFullRuleContext finds the flow and action, calls
 * GetExpressionGrammarDescription and then GetRuleObjectDescription, and joins their texts under
 * headings. If either call fails, its response is returned unchanged. Flows are found among the
 * IDE's open diagram windows by file path, so only open flows can be described. Each public method
 * catches exceptions and hands them to BuildErrorResponse instead of throwing.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataTransfer.AIFeatures.MCPs.General;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControlsWPF;
using Newtonsoft.Json;
using Selmerel.RulesEngine;


namespace Selmerel.TransferFlowUI;


/// <summary>
/// Keeps no fields of its own, so each call rebuilds its text from the IDE documents and the
/// function registry as they are at that moment.
/// </summary>
public class ExpressionOperations : AiClientContext, IExpressionOperations
{
    /// <summary>
    /// Splices the generated function catalogue into a fixed template and returns the whole text as
    /// a success response.
    /// </summary>
    [McpTool(true)]
    public Task<McpToolResponse> GetExpressionGrammarDescription()
    {
        try
        {
            // Calling the method that already returns only the content needed
            var availableFunctionDescription = GetAvailableFunctionDescription();
            
            // This is an interpolated verbatim string, so any literal brace added to the template
            // must be doubled or it will be read as a placeholder. The property names listed are
            // generic; the real per-action names come from GetRuleObjectDescription when
            // GetFullRuleContext combines the two.
            var grammar = $@"
# GENERALIZED EXPRESSION GRAMMAR

## Expression Syntax
<expression> ::= <simple_expression> | <complex_expression>
<simple_expression> ::= <property> <operator> <value> | <function>(<property>, <value>)
<complex_expression> ::= <expression> <logical_operator> <expression> | NOT <expression> | (<expression>)

## Properties
Properties represent the filterable fields or metadata attributes available in a data model. They can describe characteristics such as identity (ProductName, CustomerID), classification (Category, Type), state (Status, IsActive), or timestamps (CreatedDate, ModifiedDate).
<property> ::= ProductName | CustomerID | OrderStatus | Category | Price | Quantity | ShippingAddress | CreatedDate | ModifiedDate | ...


## Operators
<operator> ::= = | != | > | < | >= | <=
<logical_operator> ::= AND | OR !

## Functions
<function> ::= Contains | StartsWith | EndsWith | Length | ToUpper | ToLower | ...

### Function Descriptions
{availableFunctionDescription}

## Values
<value> ::= <string_literal> | <numeric_literal> | <boolean_literal>
<string_literal> ::= '...' (Always use single quotes for strings)
<numeric_literal> ::= [0-9]+(\.[0-9]+)?
<boolean_literal> ::= true | false

## Examples
- Simple Expression: EntityName = 'Customer'
- Function Expression: Contains('Cust', EntityName)
- Complex Expression: (EntityType = 'Dimension' AND ContainsPrimaryKey = true) OR  !(FieldName = 'ID')

## Instructions
1. Analyze the natural language query to identify the intent and key elements.
2. Determine which properties from the Meta Objects list are relevant.
3. Use only the syntax and operators defined above.
4. Construct a valid expression using the examples as a guide.
5. For multiple property names, use 'OR' with individual equality checks (e.g., EmployeeType = 'Customer' OR EntityName = 'Order').
6. DO NOT use SQL-style IN or BETWEEN or LIKE operators.
7. Always use single quotes for string literals.
8. Return only the expression, without commentary.
9. For string pattern matching, use Contains(), StartsWith(), and EndsWith() functions.
10. Function names are case sensitive and must be used exactly as defined in function signature.
11. These functions should follow the syntax: FunctionName(PropertyName, 'value')
        - Exception for Contains function which followings Contains('value', PropertyName)
    
## Invalid Examples (DO NOT GENERATE THESE)
- Product IN ('Phone', 'Tablet')  // INCORRECT use Product = 'Phone' OR Product = 'Tablet' instead
- Price BETWEEN 100 AND 500   // INCORRECT use Price >= 100 AND Price <= 500 instead
- CustomerName ~ 'John'   // INCORRECT use Contains('John', CustomerName) instead
- Shipping = 'US' // INCORRECT use ShippingAddress = 'US' or another specific property
- Address LIKE '123 Main%'    // INCORRECT use StartsWith(Address, '123 Main') instead
- Contains(ContactName, 'John') // INCORRECT use: Contains('John', ContactName)
- NOT (FieldName = 'ID') //INCORRECT use !(FieldName = 'ID') 
";

            // Directly return the final grammar content string
            return Task.FromResult(BuildSuccessResponse(grammar));
        }
        catch (Exception ex)
        {
            // Exceptions raised while the function catalogue is built reach this handler, because
            // that call sits inside the try.
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }
    /// <summary>
    /// Reads the embedded Rules.Grammar resource as plain text and returns it.
    /// </summary>
    private string GetEmbeddedGrammarContent()
    {
        try
        {
            // Get the current assembly
            var assembly = Assembly.GetExecutingAssembly();
            
            // The resource name format is: [Assembly Namespace].[Resource Path].[Resource File Name]
            string resourceName = $"Selmerel.TransferFlowUI.Resources.Rules.Grammar";
            
            // Find the resource in the assembly
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                // GetManifestResourceStream returns null when no resource has this name, so a
                // missing resource produces a message string in place of the content rather than
                // an exception.
                if (stream == null)
                {
                    return $"Rules.Grammar embedded resource not found: {resourceName}";
                }
                
                // Read the stream as text
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
        catch (Exception ex)
        {
            // Read failures are also returned as text, so the result is always a string and
            // callers get no separate failure signal.
            return $"Error reading embedded grammar resource: {ex.Message}";
        }
    }
    
    /// <summary>
    /// Lists every displayable scalar function as a block of text: signature, optional description,
    /// return type, optional return description, then parameters.
    /// </summary>
    private string GetAvailableFunctionDescription()
    {
        // Drops variadic functions, functions marked not for display, and collection functions.
        // Sorting by ToString, which is also the printed signature, keeps the catalogue
        // alphabetical by signature and the same on every call.
        var scalarFunctions = JaldaLinContext.Functions.Functions.ScalarFunctions
            .Where(f => !f.IsVariableLengthArgs && f.IsDisplay && !(f is CollectionFunctionMeta))
            .OrderBy(f => f.ToString());

        // The local functions below all write to this one builder, so the order in which the loop
        // calls them sets the layout of each block.
        var sb = new StringBuilder();

        void AppendHeader(IMetaFunction f)
        {
            sb.AppendLine($"Function Signature: {f}");
            // Blank or whitespace-only descriptions are skipped, so no empty "Description:" line
            // appears.
            if (!string.IsNullOrWhiteSpace(f.Description))
            {
                sb.AppendLine($"Description: {f.Description}");
            }
        }
        void AppendReturnInfo(IMetaFunction f)
        {
            sb.AppendLine($"Return Type: {f.ReturnType.Name}");

            if (!string.IsNullOrWhiteSpace(f.ReturnDescription))
            {
                sb.AppendLine($"Return Description: {f.ReturnDescription}");
            }
        }
        void AppendParameters(IMetaFunction f)
        {
            // A function with no parameters gets no "Parameters:" heading at all, not an empty
            // one.
            if (!f.Parameters.Any())
            {
                return;
            }
            sb.AppendLine("Parameters:");
            foreach (Parameter param in f.Parameters)
            {
                // Each parameter line is indented two spaces and its description four, so a
                // two-parameter function adds up to four indented lines.
                sb.AppendLine($"  - {param.Name} ({param.TypeNameText})");
                if (!string.IsNullOrWhiteSpace(param.Description))
                {
                    sb.AppendLine($"    Description: {param.Description}");
                }
            }
        }

        // For a function with a description, no return description and one described parameter,
        // this loop writes six lines: signature, description, return type, "Parameters:", the
        // parameter, and its description, followed by a blank separator line.
        foreach (var func in scalarFunctions)
        {
            AppendHeader(func);
            AppendReturnInfo(func);
            AppendParameters(func);
            sb.AppendLine(); // Adds a blank line after each function’s details
        }

        return sb.ToString();
    }
    /// <summary>
    /// Checks in turn that the flow, the action, the item data and expression support all exist;
    /// each failed check returns its own failure message without throwing.
    /// </summary>
    public Task<McpToolResponse> GetRuleObjectDescription(string actionName, string flowPath)
    {
        try
        {
            var flowDocument = GetFlowDocument(flowPath);
            if (flowDocument is null)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = $"No flow document found at path: {flowPath}"
                });
            }

            // Names are compared case-insensitively and the first match wins, so two actions whose
            // names differ only in case cannot both be reached.
            var action = flowDocument.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
            if (action is null)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = $"Action '{actionName}' not found in flow"
                });
            }

            if (action.ItemData is null)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = $"Action '{actionName}' has no item data"
                });
            }

            var sb = new StringBuilder();
            sb.AppendLine("# RULE OBJECT DESCRIPTION");
            sb.AppendLine();

            // Item data that does not implement IHasExpression cannot build an interpreter, so it
            // is rejected before CreateInterpreter is called.
            if (action.ItemData is not IHasExpression iHasExpression)
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = false,
                    Result = $"Item data of type {action.ItemData.GetType().Name} does not support expressions"
                });
            }

            // The cast assumes CreateInterpreter returns a RuntimeInterpreter; any other type
            // throws InvalidCastException, which the catch below turns into an error response.
            var ruleObject = (RuntimeInterpreter)iHasExpression.CreateInterpreter(flowDocument.GetDesignerContext());
            var context = ruleObject.Context;


            // Add all available MetaObjects from the context
            sb.AppendLine("## Available MetaObjects");
            sb.AppendLine("The following MetaObjects and their MetaElements are available for use in rules:");
            sb.AppendLine();

            // Every context entry is described from indent level zero, and nested, referenced and
            // child objects are then expanded recursively.
            foreach (NetContextEntry ctx in context)
            {
                var metaObject = ctx.Meta;
                var metaObjectName = metaObject.Name;
                AppendMetaObjectDescription(sb, metaObject, metaObjectName, 0);
            }
            
            // The usage notes come after all meta object blocks, so they appear once at the end of
            // the text.
            sb.AppendLine("## Usage in Rules");
            sb.AppendLine("1. MetaElements can be accessed using dot notation: MetaObject.ElementName");
            sb.AppendLine("2. All elements are strongly typed and must be used with compatible operators");
            sb.AppendLine("3. String elements support functions like Contains(), StartsWith(), etc.");
            sb.AppendLine("4. Numeric elements support comparison operators (=, !=, >, <, >=, <=)");
            sb.AppendLine("5. Boolean elements can be used directly or with equality operators");

            return Task.FromResult(BuildSuccessResponse(sb.ToString()));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Writes one meta object and recurses into its parts; each indent level adds two spaces.
    /// </summary>
    private void AppendMetaObjectDescription(StringBuilder sb, IMetaObject metaObject, string objectName, int indentLevel)
    {
        string indent = new string(' ', indentLevel * 2);
        sb.AppendLine($"{indent}### {objectName}");

        if (metaObject is IDescribeable describeable && !string.IsNullOrEmpty(describeable.Description))
        {
            sb.AppendLine($"{indent}Description: {describeable.Description}");
        }

        sb.AppendLine();
        sb.AppendLine($"{indent}MetaElements:");

        foreach (IMetaElement element in metaObject.Elements)
        {
            sb.AppendLine($"{indent}- {element.Name}");
            sb.AppendLine($"{indent}  Type: {element.Type.Name}");
            
            if (element is IDescribeable elementDescribeable 
                && !string.IsNullOrEmpty(elementDescribeable.Description))
            {
                sb.AppendLine($"{indent}  Description: {elementDescribeable.Description}");
            }
            
            // Only elements that are themselves meta objects with at least one element are
            // expanded. They go up two levels, so an element inside a level-0 object prints its
            // heading as "    ### Name".
            if (element is IMetaObject nestedObject && nestedObject.Elements.Count > 0)
            {
                sb.AppendLine($"{indent}  Nested Elements:");
                AppendMetaObjectDescription(sb, nestedObject, element.Name, indentLevel + 2);
            }
            
            sb.AppendLine();
        }
        
        // If there are referenced objects, include them
        if (metaObject.Referenced != null && metaObject.Referenced.Count > 0)
        {
            // Referenced objects go up only one level, so at level 0 they print as "  ### Name",
            // less deeply than nested elements.
            sb.AppendLine($"{indent}Referenced Objects:");
            
            foreach (IMetaObject refObj in metaObject.Referenced)
            {
                AppendMetaObjectDescription(sb, refObj, refObj.Name, indentLevel + 1);
            }
        }
        
        // If there are child objects, include them
        if (metaObject.Children != null && metaObject.Children.Count > 0)
        {
            // Child objects are expanded the same way as referenced objects, one level deeper than
            // their parent.
            sb.AppendLine($"{indent}Child Objects:");
            
            foreach (IMetaObject childObj in metaObject.Children)
            {
                AppendMetaObjectDescription(sb, childObj, childObj.Name, indentLevel + 1);
            }
        }
        
        // The closing blank line separates this object's block from the next one written at the
        // same level.
        sb.AppendLine();
    }

    public override string ServiceName => "Expression and Function Description Service";
    /// <summary>
    /// Pairs a name with an expression text; default(ExpressionToSet) leaves both properties null.
    /// </summary>
    public readonly struct ExpressionToSet
    {
        public string Name { get; init; }
        public string Value { get; init; }

        public ExpressionToSet(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    public override string Category => "Expressions";

    /// <summary>
    /// Returns null when no open diagram window has exactly this path or when its current instance
    /// is not a FlowDocument. The comparison is ordinal and case-sensitive, so paths that differ in
    /// case or separators do not match.
    /// </summary>
    private FlowDocument? GetFlowDocument(string flowPath)
    {
        return IdeManager.Instance.GetDocuments()
            .OfType<DocumentWindowDiagramWpf>()
            .FirstOrDefault(d => d.FilePath == flowPath)?.CurrentInstance as FlowDocument;
    }
    /// <summary>
    /// Runs its own flow and action checks before calling the two builders;
    /// GetRuleObjectDescription then repeats the same lookups.
    /// </summary>
    [McpTool(true)]
    public async Task<McpToolResponse> GetFullRuleContext(string actionName, string flowPath)
    {
        try
        {
            var flowDocument = GetFlowDocument(flowPath);
            if (flowDocument is null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    Result = $"No flow document found at path: {flowPath}"
                };
            }

            var action = flowDocument.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
            if (action is null)
            {
                return new McpToolResponse
                {
                    Success = false,
                    Result = $"Action '{actionName}' not found in flow"
                };
            }

            // A null ItemData also fails this type test, so here it gets the "does not support
            // expressions" message rather than "has no item data".
            if (action.ItemData is not IHasExpression)
            {
                return new McpToolResponse
                {
                    Success = false,
                    Result = $"Action '{actionName}' does not support expressions"
                };
            }

            // Both builders return tasks that are already complete, so these awaits finish at once
            // and the calls run in a fixed order.
            var grammarResponse = await GetExpressionGrammarDescription();
            if (!grammarResponse.Success)
            {
                return grammarResponse;
            }

            var ruleObjectResponse = await GetRuleObjectDescription(actionName, flowPath);
            if (!ruleObjectResponse.Success)
            {
                return ruleObjectResponse;
            }

            var sb = new StringBuilder();
            sb.AppendLine("# COMPLETE RULE WRITING CONTEXT");
            sb.AppendLine();
            sb.AppendLine("## EXPRESSION GRAMMAR");
            // The null-conditional guards against a success response with a null Result, which
            // would otherwise add the text "null" or throw.
            sb.AppendLine(grammarResponse.Result?.ToString() ?? string.Empty);
            sb.AppendLine();
            sb.AppendLine("## RULE OBJECT CONTEXT");
            sb.AppendLine(ruleObjectResponse.Result?.ToString() ?? string.Empty);

            return new McpToolResponse
            {
                Success = true,
                Result = sb.ToString()
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }
    
}
