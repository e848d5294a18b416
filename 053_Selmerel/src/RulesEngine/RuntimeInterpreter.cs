/*
 * Exposes attribute-tagged functions that expression code can call to inspect the metadata and
 * data objects registered in a named context, and runs expression strings against that context.
 * Objects enter Context through the Declare overloads. Each entry holds a name, metadata, an
 * optional data object and a default flag. Path-based functions wrap the text in an ObjectPath and
 * scan the entries for one the path is valid against, then read the path's metadata or the
 * matching entry's data object. Parsed expressions are cached by their text and reused only while
 * their context string matches this interpreter's current list of declared names.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.DataContracts;

namespace Selmerel.RulesEngine;

/// <summary>
/// The debugger shows the runtime type name followed by the declared names, for example
/// "RuntimeInterpreter Order|Customer".
/// </summary>
[DebuggerDisplay("{GetType().Name} {ContextString}")]
[RuleFunctionClass]
public class RuntimeInterpreter : IRuntimeInterpreter
{
    /// <summary>
    /// Every path lookup, PathExists and ContextString scan these declared entries.
    /// </summary>
    public NetContext Context { get; } = new NetContext();
    /// <summary>
    /// Maps expression text to its parsed, initialised Expression. Because it is a concurrent
    /// dictionary, parallel callers can read and add entries without extra locking.
    /// </summary>
    private readonly ConcurrentDictionary<string, Expression> _expressionCache = new ConcurrentDictionary<string, Expression>();

    public RuntimeInterpreter()
    {
    }

    /// <summary>
    /// Registers the object under its own metadata name and marks it as the default entry.
    /// </summary>
    public RuntimeInterpreter(IDataObject obj)
    {
        Context.Add(new NetContextEntry(obj.Meta.Name, obj.Meta, obj, true));
    }

    /// <summary>
    /// This is the only overload that updates an existing entry. It finds the entry by name and
    /// overwrites its metadata, default flag and value in place. The overloads that call
    /// Context.Add directly do not look for an existing name first.
    /// </summary>
    public void Declare(string objectName, IMetaObject meta, IDataObject val, bool isDefault)
    {
        // A null result means no entry has this name yet, so a new one is added.
        var entry = Context[objectName];

        if (entry == null)
        {
            Context.Add(new NetContextEntry(objectName, meta, val, isDefault));
        }
        else
        {
            entry.Meta = meta;
            entry.IsDefault = isDefault;
            entry.Value = val;
        }
    }

    /// <summary>
    /// Always adds a new non-default entry without checking for an existing name.
    /// </summary>
    public void Declare(string objectName, IDataObject obj)
    {
        Context.Add(new NetContextEntry(objectName, obj.Meta, obj, false));
    }

    public void Declare(IDataObject dataObject, bool isDefault = false)
    {
        Declare(dataObject.Meta.Name, dataObject.Meta, dataObject, isDefault);
    }

    public void Declare(IMetaObject metaObject, bool isDefault = false)
    {
        Declare(metaObject.Name, metaObject, isDefault);
    }

    /// <summary>
    /// Declares metadata only, with a null data object. Paths can still resolve against this entry,
    /// but it has no instance to read values from.
    /// </summary>
    public void Declare(string objectName, IMetaObject meta, bool isDefault = false)
    {
        Context.Add(new NetContextEntry(objectName, meta, null, isDefault));
    }

    public void Declare(string objectName, IDataObject obj, bool isDefault)
    {
        Context.Add(new NetContextEntry(objectName, obj.Meta, obj, isDefault));
    }

    public IFunctionInvoker? Invoker { get; set; }

    /// <summary>
    /// Joins the declared names with "|". For example, entries Order and Customer give
    /// "Order|Customer", and an empty context gives an empty string. RunExpression compares this
    /// string to decide whether a cached parse is still usable.
    /// </summary>
    public string ContextString
    {
        get
        {
            var result = string.Empty;
            foreach (NetContextEntry entry in Context)
            {
                if (result.Length > 0)
                {
                    result += "|";
                }

                result += entry.ObjectName;
            }

            return result;
        }
    }

    [Function("Returns true if the specified path exists")]
    [Category("Metadata")]
    [Parameter("Path", "The path to check")]
    public bool PathExists(string path)
    {
        var objectPath = new ObjectPath(path);
        return PathExists(objectPath);
    }

    [Function("Returns true if the specified field exists")]
    [Category("Metadata")]
    [Parameter("Path", "The path to check")]
    public bool FieldExists(string fieldName)
    {
        var objectPath = new ObjectPath(fieldName);
        // The && stops evaluation when the path does not resolve, so MemberType is read only after
        // the path has been checked against the context.
        return PathExists(objectPath) && objectPath.MemberType == Selmerel.Core.MemberType.Element;
    }

    [Function("Returns the data type of the specified field")]
    [Category("Metadata")]
    [Parameter("Path", "The path to the field", GenerateAsText = true, PathObjectType = PathObjectType.Element)]
    public string GetFieldDataType(string fieldName)
    {
        var objectPath = new ObjectPath(fieldName);

        if (!PathExists(objectPath))
        {
            // Returns null, not an empty string, when no entry accepts the path.
            return null!;
        }

        return objectPath.DataType.ToString();
    }

    [Function("Returns the name of the last node of the specified path")]
    [Category("Metadata")]
    [Parameter("path", "Object path", GenerateAsText = true, PathObjectType = PathObjectType.Path)]
    public string GetName(string path)
    {
        // Splits on '.' only and never consults the context, so the path does not need to exist.
        return path.GetLastNode('.');
    }

    [Function("Returns the field names of the object at the specified path")]
    [Category("Metadata")]
    [Parameter("path", "The path to the object", GenerateAsText = true, PathObjectType = PathObjectType.Path)]
    [Parameter("separator", "The separator to use between field names")]
    public string GetFieldNames(string? path, string separator = ",")
    {
        // A null path falls back to the name of the default entry's metadata.
        if (path == null)
        {
            path = Context.Default.Meta.Name;
        }

        var objectPath = new ObjectPath(path);
        if (!PathExists(objectPath))
        {
            throw new CPException($"Path '{path}' does not exist.");
        }

        // Lists only the direct elements of the resolved object, in metadata order, joined with
        // the given separator.
        return objectPath.Meta.Elements.Cast<IMetaElement>().Select(e => e.Name)
            .ToArray().ToDelimitedString(separator);
    }

    [Function("Returns the field paths of the object at the specified path")]
    [Category("Metadata")]
    [Parameter("path", "The path to the object", GenerateAsText = true, PathObjectType = PathObjectType.Path)]
    public string GetFieldPaths(string? path, bool isRecursive = true, string separator = ",")
    {
        // A null path is passed straight to ObjectPath; there is no default-entry fallback here.
        var objectPath = new ObjectPath(path);
        if (!PathExists(objectPath))
        {
            throw new CPException($"Path '{path}' does not exist.");
        }

        var sb = new StringBuilder();
        // All three fields are assigned before the struct is passed by ref, which satisfies
        // definite assignment.
        FieldPathState state;
        state.isRecursive = isRecursive;
        state.sb = sb;
        state.meta = objectPath.Meta;
        AppendFieldPaths(state.meta, null, ref state);

        // Each path ends up on its own line, because AppendFieldPaths uses AppendLine.
        return sb.ToString();
    }

    [Function("Returns the string representation of the given path")]
    [Category("Metadata")]
    [Parameter("path", "Object path", GenerateAsText = true, PathObjectType = PathObjectType.Path)]
    public string GetPath(string path)
    {
        return path;
    }

    [Function("Returns the value of element at the specified path")]
    [Category("Metadata")]
    [Parameter("path", "Object path")]
    public object GetValue(string path)
    {
        var objectPath = new ObjectPath(path);
        if (!PathExists(objectPath))
        {
            // Returns null both when the path does not resolve and when the matching entry has no
            // data object.
            return null!;
        }

        var obj = GetDataObject(objectPath);
        return obj != null ? objectPath.GetValue(obj) : null!;
    }

    [Function("Returns count of instances for a given path")]
    [Category("Metadata")]
    [Parameter("path", "Object path", GenerateAsText = true, PathObjectType = PathObjectType.Object)]
    public int GetInstanceCount(string path)
    {
        var objectPath = new ObjectPath(path);
        if (!PathExists(path))
        {
            return 0;
        }

        var obj = GetDataObject(objectPath);
        // Counts the instances the path yields from the resolved data object, or returns 0 when
        // there is no object.
        return obj == null ? 0 : objectPath.GetObjects(obj).Count();
    }

    private IDataObject? GetDataObject(string path) => GetDataObject(new ObjectPath(path));

    /// <summary>
    /// Takes the first entry the path validates against and returns its data object. Returns null
    /// if no entry matches or that entry holds no data.
    /// </summary>
    private IDataObject? GetDataObject(ObjectPath path)
    {
        return Context.Cast<NetContextEntry>()
            .FirstOrDefault(item => path.IsValid(item.Meta, item.ObjectName, item.IsDefault))?.DataObject;
    }

    [Function("Runs the specified expression and returns the result")]
    [Category("Metadata")]
    [Parameter("expression", "The expression to run")]
    public object? RunExpression(string expression)
    {
        // Null, empty or whitespace-only input returns null without parsing or caching anything.
        if (string.IsNullOrWhiteSpace(expression))
        {
            return null!;
        }

        // A cached parse is reused only while its context string equals the current one. Declaring
        // or removing names therefore forces a new parse.
        if (_expressionCache.TryGetValue(expression, out var cached) && cached.ContextString == ContextString)
        {
            return cached.Run(this);
        }

        var aeExpression = new Expression(expression, false);
        // The cast is checked at run time and throws InvalidCastException unless this instance is
        // a NetInterpreter.
        aeExpression.Initialize((NetInterpreter)(object)this);
        // TryAdd leaves any existing entry for the same text in place. A cached expression whose
        // context string no longer matches stays stored, and each later call builds a fresh parse.
        _expressionCache.TryAdd(expression, aeExpression);
        return aeExpression.Run(this);
    }

    [Function("Creates Json from the object at the specified path")]
    [Category("Metadata")]
    [Parameter("path", "The path to the object", GenerateAsText = true, PathObjectType = PathObjectType.Path)]
    public string GetJson(string path, bool includeDescendents = true)
    {
        // Requires the path to resolve to an entry that holds a data object; there is no existence
        // check before ToJson.
        var obj = GetDataObject(path);
        return obj!.ToJson(writeDescendents: includeDescendents);
    }

    [Function("Returns the expression syntax specifications for insertion into an LLM prompt")]
    [Category("Metadata")]
    public string GetExpressionSyntax()
    {
        // Reads the whole resource stream as text; both the stream and the reader are disposed on
        // return.
        using var stream = LlmResourceProvider.GetExpressionSyntaxStream();
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    [Function("Returns the expression examples for insertion into an LLM prompt")]
    [Category("Metadata")]
    public string GetExpressionExamples()
    {
        using var stream = LlmResourceProvider.GetExpressionExamplesStream();
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }

    [Function("Creates Json Schema from the object at the specified path")]
    [Category("Metadata")]
    [Parameter("path", "The path to the object", GenerateAsText = true, PathObjectType = PathObjectType.Path)]
    public string GetJsonSchema(string path, bool includeDescendents = true)
    {
        var objectPath = new ObjectPath(path);
        if (!PathExists(objectPath))
        {
            throw new CPException($"Path '{path}' does not exist.");
        }

        return objectPath.Meta.GetJsonSchema(includeDescendents);
    }

    [Function("Returns the descriptor of the object at the specified path")]
    [Category("Metadata")]
    [Parameter("path", "The path to the object", GenerateAsText = true, PathObjectType = PathObjectType.Path)]
    public string GetMetaObjectDescriptor(string path)
    {
        var objectPath = new ObjectPath(path);
        if (!PathExists(objectPath))
        {
            throw new CPException($"Path '{path}' does not exist.");
        }

        return objectPath.Meta.GetDescriptor();
    }

    [Function("Returns the name value pairs of the object at the specified path")]
    [Category("Metadata")]
    [Parameter("path", "The path to the object", GenerateAsText = true, PathObjectType = PathObjectType.Path)]
    public string GetNameValuePairs(string path, string valueSeparator = "=", string pairSeparator = ",")
    {
        var instance = GetDataObject(path);
        var sb = new StringBuilder();

        // Captures instance and sb. It is declared before the null check but only runs after it.
        // Every pair, including the last, is followed by pairSeparator, so elements A=1 and B=2
        // give "A=1,B=2,".
        void AddNameValuePair(IMetaElement element, int i)
        {
            sb.Append(element.Name);
            sb.Append(valueSeparator);
            sb.Append(instance!.GetValue(i));
            sb.Append(pairSeparator);
        }

        if (instance == null)
        {
            return string.Empty;
        }

        // The same index i selects both the element metadata and its value, so the two stay
        // aligned.
        for (var i = 0; i < instance.Meta.Elements.Count; i++)
        {
            AddNameValuePair(instance.Meta.GetElementAt(i), i);
        }

        return sb.ToString();
    }

    private bool PathExists(ObjectPath objectPath)
    {
        // True when at least one declared entry accepts the path.
        return Context.Cast<NetContextEntry>()
            .Any(item => objectPath.IsValid(item.Meta, item.ObjectName, item.IsDefault));
    }

    private static void AppendFieldPaths(IMetaObject metaObject, string? parentPath, ref FieldPathState state)
    {
        // Builds a dotted prefix from the ancestor names. For a root Order with element Id and
        // child Line with element Qty, this gives "Order.Id" and then "Order.Line.Qty".
        parentPath = parentPath == null ? metaObject.Name : parentPath + "." + metaObject.Name;
        for (var i = 0; i < metaObject.Elements.Count; i++)
        {
            var element = metaObject.GetElementAt(i);
            var path = parentPath + "." + element.Name;
            state.sb.AppendLine(path);
        }

        // When not recursive, only the starting object's own elements are written.
        if (!state.isRecursive)
        {
            return;
        }

        // Children are written first, then referenced objects. Both are nested under this object's
        // path prefix.
        foreach (IMetaObject child in metaObject.Children)
        {
            AppendFieldPaths(child, parentPath, ref state);
        }

        foreach (IMetaObject rf in metaObject.Referenced)
        {
            AppendFieldPaths(rf, parentPath, ref state);
        }
    }

    /// <summary>
    /// Passed by ref so every recursive call shares the same builder and flag without copying the
    /// struct.
    /// </summary>
    private struct FieldPathState
    {
        public IMetaObject meta;
        public StringBuilder sb;
        public bool isRecursive;
    }
}
