/*
 * Compares a dataflow document held in memory with one loaded from a file, and collects readable
 * mismatch messages in a result object rather than stopping at the first difference. Validate
 * loads the expected document and then runs four checks in a fixed sequence: action count, action
 * templates by position, map endpoints by position, and a deep comparison of each action's item
 * data, with actions matched by name. The deep comparison walks objects by reflection. It treats
 * null and empty collections as equal, recurses into collections and Selmerel-namespace types, and
 * tracks visited references so cycles end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferFlowUI.AI.MCP
{
    /// <summary>
    /// Each Validate call builds a new result, so one instance can check the same current document
    /// against several expected files.
    /// </summary>
    public class DataflowStructureValidator
    {
        /// <summary>
        /// The document under test, set once at construction; the constructor rejects null.
        /// </summary>
        private readonly DataflowDocument _currentDocument;

        public DataflowStructureValidator(DataflowDocument currentDocument)
        {
            _currentDocument = currentDocument ?? throw new ArgumentNullException(nameof(currentDocument));
        }

        /// <summary>
        /// An exception from loading or from any check is caught and reported as a message, so
        /// after the argument check the caller only sees a result.
        /// </summary>
        public DataflowValidationResult Validate(string expectedDataflowPath)
        {
            // Null and empty paths both throw ArgumentNullException, and this throw happens
            // outside the try block, so it reaches the caller.
            if (string.IsNullOrEmpty(expectedDataflowPath))
                throw new ArgumentNullException(nameof(expectedDataflowPath));

            var result = new DataflowValidationResult();

            try
            {
                // Load expected dataflow document
                var expectedDocument = FlowDocument.Load(expectedDataflowPath, null, false, FileType.Df, null, null, null) as DataflowDocument;
                // The as cast gives null both when the loaded document is null and when it is not
                // a DataflowDocument; returning here leaves IsValid at its default false.
                if (expectedDocument == null)
                {
                    result.ValidationMessages.Add($"Failed to load expected dataflow document from path: {expectedDataflowPath}");
                    return result;
                }

                // 1. Validate action count
                ValidateActionCount(_currentDocument, expectedDocument, result);

                // 2. Validate action templates in order
                ValidateActionTemplates(_currentDocument, expectedDocument, result);

                // 3. Validate mappings
                ValidateMappings(_currentDocument, expectedDocument, result);

                // 4. Validate action properties
                ValidateActionProperties(_currentDocument, expectedDocument, result);

                // No check sets IsValid itself; it follows only from the message count, so any
                // single message fails the whole validation.
                result.IsValid = result.ValidationMessages.Count == 0;
            }
            catch (Exception ex)
            {
                // Messages added by checks that ran before the exception stay in the list beside
                // this one.
                result.ValidationMessages.Add($"Error during validation: {ex.Message}");
                result.IsValid = false;
            }

            return result;
        }

        private void ValidateActionCount(DataflowDocument current, DataflowDocument expected, DataflowValidationResult result)
        {
            if (current.Actions.Count != expected.Actions.Count)
            {
                result.ValidationMessages.Add($"Action count mismatch. Expected: {expected.Actions.Count}, Actual: {current.Actions.Count}");
            }
        }

        /// <summary>
        /// Templates are compared by position. Expected [A,B,C] against current [A,X] gives a
        /// mismatch at 1 and a missing action at 2; current [A,B,C,D] gives an extra action at 3. A
        /// length difference is also reported by ValidateActionCount, so it yields messages from
        /// both checks.
        /// </summary>
        private void ValidateActionTemplates(DataflowDocument current, DataflowDocument expected, DataflowValidationResult result)
        {
            var currentTemplates = current.Actions.Select(a => a.ActionTemplateName).ToList();
            var expectedTemplates = expected.Actions.Select(a => a.ActionTemplateName).ToList();

            for (int i = 0; i < expectedTemplates.Count; i++)
            {
                if (i >= currentTemplates.Count)
                {
                    result.ValidationMessages.Add($"Missing action at position {i}. Expected template: {expectedTemplates[i]}");
                }
                else if (currentTemplates[i] != expectedTemplates[i])
                {
                    result.ValidationMessages.Add($"Action template mismatch at position {i}. Expected: {expectedTemplates[i]}, Actual: {currentTemplates[i]}");
                }
            }

            for (int i = expectedTemplates.Count; i < currentTemplates.Count; i++)
            {
                result.ValidationMessages.Add($"Extra action found at position {i}. Template: {currentTemplates[i]}");
            }
        }

        /// <summary>
        /// A count mismatch is recorded but comparison goes on, so a missing or extra map yields
        /// both the count message and a positional message. Pairs are matched by index, which means
        /// the same maps in another order are reported as mismatches.
        /// </summary>
        private void ValidateMappings(DataflowDocument current, DataflowDocument expected, DataflowValidationResult result)
        {
            if (current.Maps.Count != expected.Maps.Count)
            {
                result.ValidationMessages.Add($"Mapping count mismatch. Expected: {expected.Maps.Count}, Actual: {current.Maps.Count}");
            }

            var currentMappings = current.Maps.Select(m => new MappingPair(m.Start, m.End)).ToList();
            var expectedMappings = expected.Maps.Select(m => new MappingPair(m.Start, m.End)).ToList();

            for (int i = 0; i < expectedMappings.Count; i++)
            {
                var expectedMapping = expectedMappings[i];

                if (i >= currentMappings.Count)
                {
                    result.ValidationMessages.Add($"Missing mapping at position {i}. Expected: {expectedMapping.Source} -> {expectedMapping.Destination}");
                    continue;
                }

                var currentMapping = currentMappings[i];

                if (currentMapping.Source != expectedMapping.Source || currentMapping.Destination != expectedMapping.Destination)
                {
                    result.ValidationMessages.Add($"Mapping mismatch at position {i}. Expected: {expectedMapping.Source} -> {expectedMapping.Destination}, Actual: {currentMapping.Source} -> {currentMapping.Destination}");
                }
            }

            for (int i = expectedMappings.Count; i < currentMappings.Count; i++)
            {
                result.ValidationMessages.Add($"Extra mapping found at position {i}: {currentMappings[i].Source} -> {currentMappings[i].Destination}");
            }
        }

        private void ValidateActionProperties(DataflowDocument current, DataflowDocument expected, DataflowValidationResult result)
        {
            // ToDictionary throws on duplicate action names; Validate catches that and reports it
            // as a general error. Actions present only in the current document are not reported
            // here, since the count and template checks cover them.
            var currentActions = current.Actions.ToDictionary(a => a.Name);
            var expectedActions = expected.Actions.ToDictionary(a => a.Name);

            foreach (var expectedAction in expectedActions.Values)
            {
                if (!currentActions.TryGetValue(expectedAction.Name, out var currentAction))
                {
                    result.ValidationMessages.Add($"Action '{expectedAction.Name}' not found in current document");
                    continue;
                }

                ValidateItemDataProperties(currentAction, expectedAction, result);
            }
        }

        private void ValidateItemDataProperties(FlowDocumentItemAction current, FlowDocumentItemAction expected, DataflowValidationResult result)
        {
            var currentData = current.ItemData;
            var expectedData = expected.ItemData;

            // When either side has no item data, the message names the current action and the deep
            // comparison is skipped.
            if (currentData == null || expectedData == null)
            {
                result.ValidationMessages.Add($"Invalid ItemData for action '{current.Name}'");
                return;
            }

            // Each action gets a fresh visited set, so an object shared by two actions is compared
            // once for each of them.
            CompareObjectsRecursive(currentData, expectedData, $"action '{current.Name}'", result, new HashSet<object>());
        }

        private void CompareObjectsRecursive(object current, object expected, string context, DataflowValidationResult result, HashSet<object> visited)
        {
            // Treat nulls and empty collections as functionally identical
            if (AreFunctionallyEquivalent(current, expected))
            {
                return;
            }

            // This only fires after the equivalence check fails. Both null, or null against an
            // empty collection, have already returned, so this catches a null or empty side facing
            // a non-empty one, for example null against a one-item list.
            if (IsNullOrEmpty(current) != IsNullOrEmpty(expected))
            {
                result.ValidationMessages.Add($"Mismatch in {context}: one is null/empty, the other is not.");
                return;
            }

            // Prevent infinite recursion
            if (!(current is string) && !current.GetType().IsValueType && !visited.Add(current)) return;

            // The preceding visited check covers only non-string reference types on the current
            // side. The HashSet uses Equals, so an object equal to one already seen is also
            // skipped silently.
            var type = current.GetType();
            // Types must match exactly, so a derived instance compared with its base type is
            // reported as a mismatch and its properties are not compared.
            if (type != expected.GetType())
            {
                result.ValidationMessages.Add($"Type mismatch in {context}: {type.Name} vs {expected.GetType().Name}");
                return;
            }

            // Primitives, enums, strings, decimals: direct comparison
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
            {
                if (!object.Equals(current, expected))
                {
                    // The message prints the expected value first and the current value second.
                    result.ValidationMessages.Add($"Value mismatch in {context}: '{expected}' vs '{current}'");
                }
                return;
            }

            // Any namespace starting with System. is skipped, except those under
            // System.Collections. Types directly in the System namespace do not match the System.
            // prefix and fall through to the checks below.
            if (type.Namespace != null && (type.Namespace.StartsWith("System.Reflection") ||
                 type.Namespace.StartsWith("System.Runtime") ||
                 type.Namespace.StartsWith("System.Threading") ||
                 (type.Namespace.StartsWith("System.") && !type.Namespace.StartsWith("System.Collections"))))
            {
                return; // skip complex internal System types
            }

            // Collections: recursive element-wise comparison
            if (current is System.Collections.IEnumerable currEnum && expected is System.Collections.IEnumerable expEnum && !(current is string))
            {
                // Both sides are materialized so counts and indexes can be used. Elements are
                // paired in enumeration order, and a context path such as action 'X'.Items[2]
                // names the failing element.
                var currList = currEnum.Cast<object>().ToList();
                var expList = expEnum.Cast<object>().ToList();

                if (currList.Count != expList.Count)
                {
                    result.ValidationMessages.Add($"Collection count mismatch in {context}: {currList.Count} vs {expList.Count}");
                    return;
                }

                for (int i = 0; i < currList.Count; i++)
                {
                    CompareObjectsRecursive(currList[i], expList[i], $"{context}[{i}]", result, visited);
                }
                return;
            }

            // Complex objects (types in same assembly or from Selmerel namespace)
            if (type.Namespace != null && type.Namespace.StartsWith("Selmerel"))
            {
                // Only public instance properties of Selmerel-namespace types are walked; a type
                // outside System and Selmerel reaches the end of the method without any
                // comparison.
                var properties = type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

                foreach (var prop in properties)
                {
                    if (prop.GetIndexParameters().Length > 0)
                        continue; // skip indexers

                    // Editor helper types, matched by type name, and the property named
                    // ParameterXml are left out of the comparison.
                    var propType = prop.PropertyType;

                    // Skip helper props that may not need comparison
                    if (propType.Name == "PropertyEditorHelper" || propType.Name == "IPropertyEditorHelper" || prop.Name == "ParameterXml")
                        continue;

                    object currValue = null, expValue = null;
                    try
                    {
                        // A throwing getter is recorded as a message and the remaining properties
                        // are still compared.
                        currValue = prop.GetValue(current);
                        expValue = prop.GetValue(expected);
                    }
                    catch (Exception ex)
                    {
                        result.ValidationMessages.Add($"Error reading property '{prop.Name}' in {context}: {ex.Message}");
                        continue;
                    }

                    CompareObjectsRecursive(currValue, expValue, $"{context}.{prop.Name}", result, visited);
                }
            }
        }

        /// <summary>
        /// Returns true when both are null, when one is null and the other is an empty collection,
        /// when object.Equals holds, or when both are empty collections. For example, null against
        /// new List&lt;int&gt;() counts as equivalent.
        /// </summary>
        private bool AreFunctionallyEquivalent(object current, object expected)
        {
            if (current == null && expected == null)
                return true;

            if (current == null || expected == null)
            {
                // One is null, other is empty maybe?
                var nonNull = current ?? expected;
                return IsEmptyCollection(nonNull);
            }

            if (object.Equals(current, expected))
                return true;

            // Deep check for empty collections
            return IsEmptyCollection(current) && IsEmptyCollection(expected);
        }

        private bool IsNullOrEmpty(object value)
        {
            if (value == null) return true;
            return IsEmptyCollection(value);
        }

        /// <summary>
        /// An ICollection is judged by Count without enumerating it. Any other non-string
        /// enumerable counts as empty when its first MoveNext returns false, and an exception there
        /// counts as not empty. An empty string is neither, so null against "" is reported as a
        /// mismatch.
        /// </summary>
        private bool IsEmptyCollection(object value)
        {
            if (value == null) return false;

            if (value is System.Collections.ICollection collection)
            {
                return collection.Count == 0;
            }

            if (value is System.Collections.IEnumerable enumerable && !(value is string))
            {
                // Enumerate to check for emptiness. This is safe for standard collections/LINQ.
                 try {
                    return !enumerable.GetEnumerator().MoveNext();
                 } catch { return false; } 
            }

            return false;
        }

        /// <summary>
        /// Holds a map's Start and End as Source and Destination for the positional comparison and
        /// its messages.
        /// </summary>
        private sealed class MappingPair
        {
            public MappingPair(string source, string destination)
            {
                Source = source;
                Destination = destination;
            }

            public string Source { get; }

            public string Destination { get; }
        }
    }



    /// <summary>
    /// IsValid defaults to false, and the message list is get-only but mutable, so the checks
    /// append to it directly.
    /// </summary>
    public class DataflowValidationResult
    {
        public bool IsValid { get; set; }
        public List<string> ValidationMessages { get; } = new List<string>();
    }
}
