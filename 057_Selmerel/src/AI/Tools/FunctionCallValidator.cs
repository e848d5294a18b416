/*
 * Checks a textual call expression against a set of known function definitions by parsing it with
 * Python's ast module through Python.NET. The constructor indexes the definitions by name. The
 * validator wraps the text in a lambda, parses it while holding the GIL, and resolves the called
 * name. It then binds positional arguments to parameters in declaration order, checks keyword
 * arguments, and confirms that each required parameter received a value. Errors raised while
 * parsing or walking the tree come back as a failed ValidationResult instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.AI.Tools;
using Selmerel.Core.AI.Tools;

namespace Selmerel.AI.Tools
{
    public class FunctionCallValidator
    {
        public class ValidationResult
        {
            /// <summary>
            /// Set to true only on the final success path; every early return sets it to false.
            /// </summary>
            public bool IsValid { get; set; }
            /// <summary>
            /// Left null when the call is valid.
            /// </summary>
            public string ErrorMessage { get; set; }
        }
        
        private readonly Dictionary<string, FunctionDefinition> _functionDefinitions;
        
        public FunctionCallValidator(IEnumerable<FunctionDefinition> functionDefinitions)
        {
            // ToDictionary uses the default case-sensitive string comparer and throws if two
            // definitions share a name, so duplicate names fail at construction.
            _functionDefinitions = functionDefinitions.ToDictionary(f => f.Name);
        }


        public ValidationResult ValidateFunctionCallWithPythonnet(string functionCall)
        {
            using (var parser = new PythonFunctionParser())
            {
                // Parse the function call string
                // We parse the entire expression including the function name and arguments
                parser.Initialize();
                // Every access to Python objects below happens inside this block, which holds the
                // interpreter lock.
                using (Python.Runtime.Py.GIL())
                {
                    try
                    {
                        dynamic ast = Python.Runtime.Py.Import("ast");
                        dynamic builtins = Python.Runtime.Py.Import("builtins");
                        
                        // Parse the full expression as a statement
                        string wrappedCall = "lambda: " + functionCall;
                        // The "lambda: " prefix makes the text parse as a single expression body.
                        // For example, "f(1, x=2)" becomes a Module whose first statement wraps a
                        // Lambda whose body is the Call. Text that is not an expression, such as
                        // an assignment, fails to parse and lands in the catch.
                        dynamic node = ast.parse(wrappedCall);
                        
                        // The parsed node is a Module whose first statement wraps the lambda expression
                        // The lambda body is our expression (which should be a Call node)
                        dynamic lambdaFunc = node.body[0].value;
                        // Only the lambda body is inspected, so the Call must be the whole
                        // expression.
                        dynamic callNode = lambdaFunc.body;
                        
                        // Check if it's actually a function call
                        if (callNode.GetPythonType().Name != "Call")
                        {
                            return new ValidationResult
                            {
                                IsValid = false,
                                ErrorMessage = "Expression is not a function call"
                            };
                        }
                        
                        // Extract function name from the func node
                        string functionName;
                        dynamic funcNode = callNode.func;
                        // For "f(...)" the name is the identifier "f". For "obj.f(...)" only the
                        // attribute "f" is used and the receiver is ignored. Callees such as
                        // "f()()" or "x[0]()" fall to the else branch.
                        if (funcNode.GetPythonType().Name == "Name")
                        {
                            functionName = funcNode.id.ToString();
                        }
                        else if (funcNode.GetPythonType().Name == "Attribute")
                        {
                            functionName = funcNode.attr.ToString();
                        }
                        else
                        {
                            return new ValidationResult
                            {
                                IsValid = false,
                                ErrorMessage = "Could not determine function name"
                            };
                        }
                        
                        // Check if function exists
                        if (!_functionDefinitions.TryGetValue(functionName, out var funcDef))
                        {
                            return new ValidationResult
                            {
                                IsValid = false,
                                ErrorMessage = $"Unknown function: {functionName}"
                            };
                        }
                        
                        // Track provided arguments
                        var providedArgs = new Dictionary<string, object>();
                        
                        // Process positional arguments
                        for (int i = 0; i < callNode.args.Length; i++)
                        {
                            // Get the i-th parameter name from our function definition
                            if (i >= funcDef.Parameters.Count)
                            {
                                // A positional index past the parameter list rejects the call. For
                                // example, three positional arguments to a two-parameter function
                                // fail when i reaches 2.
                                return new ValidationResult
                                {
                                    IsValid = false,
                                    ErrorMessage = $"Too many positional arguments for function {functionName}"
                                };
                            }
                            
                            // Positional argument i binds to Parameters[i], so the order of the
                            // definition's parameter list determines which names the positional
                            // values fill.
                            string paramName = funcDef.Parameters[i].Name;
                            // The extracted values are stored but never inspected; the checks
                            // below use only the keys, and no type check is made.
                            providedArgs[paramName] = ExtractArgumentValue(callNode.args[i]);
                        }
                        
                        // Process keyword arguments
                        foreach (dynamic keyword in (System.Collections.IEnumerable)callNode.keywords)
                        {
                            string keywordName = keyword.arg.ToString();
                            
                            // Check if this is a valid parameter
                            if (funcDef.Parameters.All(p => p.Name != keywordName))
                            {
                                return new ValidationResult
                                {
                                    IsValid = false,
                                    ErrorMessage = $"Unknown parameter: {keywordName}"
                                };
                            }
                            
                            // Check for duplicate arguments
                            if (providedArgs.ContainsKey(keywordName))
                            {
                                // This also catches a keyword naming a parameter already filled
                                // positionally. For example, "f(1, a=2)", where a is the first
                                // parameter, is rejected here.
                                return new ValidationResult
                                {
                                    IsValid = false,
                                    ErrorMessage = $"Parameter {keywordName} specified multiple times"
                                };
                            }
                            
                            // Extract the value
                            providedArgs[keywordName] = ExtractArgumentValue(keyword.value);
                        }
                        
                        // Check for required parameters
                        foreach (var param in funcDef.Parameters.Where(p => p.IsRequired))
                        {
                            // Parameters that are not required may be absent without error.
                            if (!providedArgs.ContainsKey(param.Name))
                            {
                                return new ValidationResult
                                {
                                    IsValid = false,
                                    ErrorMessage = $"Missing required parameter: {param.Name}"
                                };
                            }
                        }
                        
                        return new ValidationResult
                        {
                            IsValid = true
                        };
                    }
                    catch (Exception ex)
                    {
                        // Wraps the exception text with a fixed prefix, so parse failures are
                        // reported through the result rather than thrown.
                        return new ValidationResult
                        {
                            IsValid = false,
                            ErrorMessage = $"Error parsing function call: {ex.Message}"
                        };
                    }
                }
            }
        }
        
        // Helper method to extract a value from an AST node
        private object ExtractArgumentValue(dynamic node)
        {
            // Dispatches on the Python class name of the argument node.
            switch ((string)node.GetPythonType().Name)
            {
                // Literal values arrive as Constant nodes. A Python None comes back as null; other
                // constants are returned as the raw Python-side value.
                case "Constant": // Python 3.8+
                    if (node.value == null)
                        return null;
                    return node.value;
                    
                // Num, Str and NameConstant are the older node kinds for literals and are handled
                // the same way.
                case "Num":
                    return node.n;
                    
                case "Str":
                    return node.s.ToString();
                    
                case "NameConstant":
                    if (node.value == null)
                        return null;
                    // NameConstant booleans are matched by their text form and converted to .NET
                    // bools.
                    if (node.value.ToString() == "True")
                        return true;
                    if (node.value.ToString() == "False")
                        return false;
                    return node.value;
                    
                // A bare identifier is returned as its name text, not resolved to a value. Only
                // "None" maps to null.
                case "Name":
                    if (node.id.ToString() == "None")
                        return null;
                    return node.id.ToString();
                    
                // Lists and dicts yield fixed strings regardless of their contents.
                case "List":
                    // Complex structures are returned as placeholders
                    return "[]";
                    
                case "Dict":
                    return "{}";
                    
                // Any other node, such as a nested call or an arithmetic expression, falls back to
                // the node's string form.
                default:
                    // For other types, just return a string representation
                    return node.ToString();
            }
        }
    }
}
