/*
 * Evaluates the expressions on a layout's fields against a record, writes the results back into
 * it, and recurses through child and referenced layouts. The constructor builds one nested
 * processor for each child and referenced layout up front, each with a dotted path. OnInitialize
 * compiles the field expressions, initializes the nested processors and splits the expressions
 * into input, variable and output groups. Process, or ProcessImp for nested records, then runs
 * inputs, variables and outputs in that order, and VariableData carries variable values from one
 * record to the next. The overload taking a name and arguments lets a layout be called directly
 * like a function.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer;

/// <summary>
/// Base layout expression processor class that is inheritable by layout expression processors that require further implementation
/// </summary>
internal class LayoutExpressionProcessor : Processor
{
    private readonly IRuleFunction[] ActionFunctions;
    private readonly IFlowRuntimeContext Context;
    /// <summary>
    /// Count of writeable elements; a direct call's argument count is checked against it.
    /// </summary>
    private readonly int InputElementCount;
    /// <summary>
    /// Element indexes that direct-call arguments are written to, in argument order.
    /// </summary>
    private readonly int[] InputElementIndexes;
    private readonly BaseLayout Layout;
    /// <summary>
    /// Element whose value a direct call returns.
    /// </summary>
    private readonly int OutputElementIndex;
    private readonly LayoutExpressionProcessor[] Children;
    /// <summary>
    /// Dotted name from the root layout, for example Order.Lines for a child Lines of Order; it
    /// prefixes every expression's name.
    /// </summary>
    private readonly string Path;
    private readonly LayoutExpressionProcessor[] Referenced;
    /// <summary>
    /// Holds variable values between records; it is created in OnInitialize only when some
    /// expression exists in the tree.
    /// </summary>
    private RecordObject VariableData;

    /// <summary>
    /// Compiled expressions keyed by field index; the sorted keys make each group run in ascending
    /// field order.
    /// </summary>
    protected readonly SortedDictionary<int, ExpressionTransformation> Expressions = [];
    /// <summary>
    /// Inputs, Variables and Outputs start empty and are filled from Expressions by
    /// BuildCollections.
    /// </summary>
    protected SortedDictionary<int, ExpressionTransformation> Inputs = [];
    protected SortedDictionary<int, ExpressionTransformation> Outputs = [];
    protected SortedDictionary<int, ExpressionTransformation> Variables = [];

    public LayoutExpressionProcessor(IFlowRuntimeContext context, BaseLayout layout, IRuleFunction[] actionFunctions, string parentPath = null) : base(layout.Name)
    {
        Context = context;
        Layout = layout;
        InputElementCount = Layout.WriteableElementCount();
        OutputElementIndex = Layout.FirstOutputElementIndex();
        InputElementIndexes = Layout.InputElementIndexes().ToArray();
        ActionFunctions = actionFunctions;
        // Arrays follow the order of layout.Children and layout.Referenced, and ProcessImp looks
        // the processors up by the same positions.
        Children = new LayoutExpressionProcessor[layout.Children.Count];
        Referenced = new LayoutExpressionProcessor[layout.Referenced.Count];
        Path = parentPath == null ? layout.Name : parentPath + "." + layout.Name;

        int index = 0;
        foreach (var child in layout.Children)
        {
            Children[index++] = new LayoutExpressionProcessor(context, child, actionFunctions, Path);
        }
        index = 0;
        foreach (var referenced in layout.Referenced)
        {
            Referenced[index++] = new LayoutExpressionProcessor(context, referenced, actionFunctions, Path);
        }
    }

    public bool HasExpressions { get; private set; }

    protected override void OnInitialize()
    {
        // Repeat initialization is skipped, so expressions are compiled and exception handlers
        // attached only once.
        if (EverInitialized)
        {
            return;
        }

        NetInterpreter interpreter = CreateInterpreter();

        // Initializes the layout expression objects only when the layout element has an expression
        var expressible = from field in Layout.Fields.Cast<BaseField>()
                          where !string.IsNullOrEmpty(field.Expression)
                          select field;
        // Each transformation is named by path plus field name, for example Order.Total, and all
        // of them are compiled with the one interpreter created above.
        foreach (BaseField field in expressible)
        {
            var transformation =
                new ExpressionTransformation(Path + "." + field.Name, field.Expression, Context);
            transformation.Initialize(interpreter);
            Expressions[field.Index] = transformation;
        }

        // Failures in nested processors are re-raised from this one, so a listener on the root
        // sees errors from the whole tree.
        foreach (var child in Children)
        {
            child.UnhandledException += (_, args) => RaiseUnhandledException(args.ErrorInfo);
            child.Initialize();
        }

        foreach (var referenced in Referenced)
        {
            referenced.UnhandledException += (_, args) => RaiseUnhandledException(args.ErrorInfo);
            referenced.Initialize();
        }

        // Computed after the nested processors are initialized because it reads their
        // HasExpressions.
        HasExpressions = Layout.Fields.Cast<BaseField>().Any(item => !string.IsNullOrWhiteSpace(item.Expression))
                         || Referenced.Any(item => item.HasExpressions)
                         || Children.Any(item => item.HasExpressions);
        if (!HasExpressions)
        {
            return; // This processor (and its children/referenced) processors are not used, skip building collections
        }

        VariableData = new RecordObject(Layout, Context);
        BuildCollections();
    }

    private NetInterpreter CreateInterpreter()
    {
        var interpreter = LayoutExpressions.BuildCompileInterpreter(Layout, ActionFunctions, true);
        // When Context is null, no context is set on the interpreter.
        Context?.SetContext(interpreter, true);
        return interpreter;
    }
        
    /// <summary>
    /// A field flagged both output and variable goes only to Outputs, and an input-flagged field
    /// joins Inputs only if it is in neither of the other groups. An expression on a field with
    /// none of the three flags lands in no group, so RunExpressions never runs it, though GetValue
    /// still can.
    /// </summary>
    private void BuildCollections()
    {
        // Outputs = Expressions[Output]
        Outputs = new SortedDictionary<int, ExpressionTransformation>(
            Expressions.Where(expression => Layout.Fields[expression.Key].IsOutput).
                ToDictionary(item => item.Key, item => item.Value));

        // Variables = Expressions[Variable] - Outputs
        Variables = new SortedDictionary<int, ExpressionTransformation>(
            Expressions.Where(expression => Layout.Fields[expression.Key].IsVariable && !Outputs.ContainsKey(expression.Key)).
                ToDictionary(item => item.Key, item => item.Value));

        // Inputs = Expressions - (Outputs, Variables)
        Inputs = new SortedDictionary<int, ExpressionTransformation>(
            Expressions.Where(expression => Layout.Fields[expression.Key].IsInput
                                            && !Outputs.ContainsKey(expression.Key)
                                            && !Variables.ContainsKey(expression.Key)).
                ToDictionary(item => item.Key, item => item.Value));
    }

    public RuntimeInterpreter BuildRuntimeInterpreter(IEditableObject obj)
    {
        RuntimeInterpreter interpreter = new RuntimeInterpreter();
        return LayoutExpressions.DeclareObjects(interpreter, Layout, obj, true);
    }

    public RecordObject Process(RecordObject mapped)
    {
        if (!HasExpressions)
        {
            return mapped; // There is no need to apply transform to the layout and its children/referenced layout objects
        }

        // A null record is replaced by an empty one for this layout, so when expressions exist the
        // caller always gets a record back.
        RecordObject output = mapped ?? new RecordObject(Layout, Context);
        ProcessImp(output);
        return output;
    }

    public void ProcessImp(IEditableObject obj)
    {
        SetVariables(VariableData, obj); // Retrieve persisted variables for the layout

        // Inputs, Variables and Outputs are processed separately to preserve the order of evaluation reflected in the graph
        // All of the relevant layout objects are available in the interpreter
        // Expressions are run during the interpreter's Run method
        RuntimeInterpreter interpreter = LayoutExpressions.BuildRuntimeInterpreter(obj, Layout, Context, true, true);
        RunExpressions(obj, interpreter);

        SetVariables(obj, VariableData); // Persist variable expressions

        // Imp drives down (recursion) and neither the interpreter (and its layout objects) or expression data is maintained for children/referenced
        for (int index = 0; index < obj.Meta.Children.Count; index++)
        {
            // A child collection may hold several records, and all of them run through the same
            // child processor. ProcessImp is called directly, so no new record is created and the
            // child's HasExpressions is not checked.
            var children = obj.GetChild(index);
            LayoutExpressionProcessor child = Children[index];
            foreach (IEditableObject childData in children)
            {
                child.ProcessImp(childData);
            }
        }

        // The bound on Referenced.Length stops at whichever is shorter, the record's referenced
        // list or this processor's.
        for (int index = 0; index < obj.Meta.Referenced.Count && index < Referenced.Length; index++)
        {
            if (obj.IsReferencedNull(index))
            {
                continue;
            }

            LayoutExpressionProcessor referenced = Referenced[index];
            // Referenced data that is not already a RecordObject is wrapped in a new one, and
            // Process returns early when that layout has no expressions.
            referenced.Process(obj.GetReferenced(index) as RecordObject ?? new RecordObject(obj.GetReferenced(index)));
        }
    }

    /// <summary>
    /// Overridable; the default runs inputs, then variables, then outputs, each in ascending field
    /// index.
    /// </summary>
    protected virtual void RunExpressions(IEditableObject obj, RuntimeInterpreter interpreter)
    {
        ProcessInputs(obj, interpreter);

        ProcessVariables(obj, interpreter);

        ProcessOutputs(obj, interpreter);
    }

    protected void ProcessOutputs(IEditableObject obj, RuntimeInterpreter interpreter)
    {
        foreach (var output in Outputs)
        {
            Process(interpreter, obj, output.Key, output.Value);
        }
    }

    protected void ProcessVariables(IEditableObject obj, RuntimeInterpreter interpreter)
    {
        foreach (var variable in Variables)
        {
            Process(interpreter, obj, variable.Key, variable.Value);
        }
    }

    protected void ProcessInputs(IEditableObject obj, RuntimeInterpreter interpreter)
    {
        foreach (var input in Inputs)
        {
            Process(interpreter, obj, input.Key, input.Value);
        }
    }

    /// <summary>
    /// Copies every variable-flagged field that has an expression, including fields also flagged
    /// output. It is called first to restore saved values into the record, then to save the
    /// record's values after the run.
    /// </summary>
    private void SetVariables(IEditableObject source, IEditableObject dest)
    {
        var variable = Expressions.Select(expression => Layout.Fields[expression.Key]).
            Where(field => field.IsVariable);

        foreach (BaseField field in variable)
        {
            dest.SetValue(field.Index, source.GetValue(field.Index));
        }
    }

    public object GetValue(int index, IRuntimeInterpreter interpreter)
    {
        // A field without an expression gives null rather than an error.
        if (!Expressions.TryGetValue(index, out var transformation))
        {
            return null;
        }

        return transformation.Run(interpreter);
    }

    public object Process(string name, object[] args)
    {
        try
        {
            IMetaObject source = Layout; // Base class version is used (for input and output)
            // A null or mismatched argument list is reported through UnhandledException, and the
            // call still goes on with whatever arguments were given.
            if (args == null || args.Length != InputElementCount)
            {
                RaiseUnhandledException(new TransferException(string.Format(Localization.Localizable.Messages.ParameterCountP0ForDetachedCallToActionP1DoesNotMatchInputElementsP2.Text, args?.Length ?? 0, Name, source.Elements.Count), Name));
            }

            // Arguments bypass input mappings and go straight into input elements; for example,
            // args [a, b] set elements InputElementIndexes[0] and InputElementIndexes[1].
            RecordObject input = new RecordObject(source, Context);

            int count = args?.Length ?? 0;
            for(int index = 0; index < count; index++)
            {
                input.SetValue(InputElementIndexes[index], args?[index]); // Since the function is called directly we bypass input mappings
            }

            RecordObject output = Process(input);
            // Only the value of the first output element is returned.
            return output.GetValue(OutputElementIndex);
        }
        catch (CPException e)
        {
            // Only CPException is converted, into a TransferException carrying the layout name;
            // other exceptions propagate as thrown.
            throw new TransferException(e.Message, e, Name);
        }
    }

    private void Process(IRuntimeInterpreter interpreter, IEditableObject mapped, int elementIndex, ExpressionTransformation transformation)
    {
        try
        {
            BaseField field = Layout.Fields[elementIndex];
            object value = transformation.Run(interpreter);
            // A result whose runtime type differs from the field's FieldDataType is passed through
            // ValueConverter, while null is stored as it is.
            if (value != null && value?.GetType() != field.FieldDataType)
            {
                value = ValueConverter.ConvertIncomingData(value, field.FieldDataType);
            }

            mapped.SetValue(elementIndex, value);
        }
        catch (Exception e)
        {
            // A failing expression or conversion does not stop the record. The field is not set by
            // this expression, and the error is added as a message when the record supports
            // messages; otherwise it is dropped.
            var info = new LogMessageInfo
            {
                FieldIndex = elementIndex,
                FieldName = Layout.Fields[elementIndex]?.Name,
                Message = e.Message
            };

            if (mapped is IDataObjectWithMessages withMessages)
                withMessages.Messages.Add(info);

        }
    }
    
    protected override void OnTerminate()
    {
        // Close runs before the base termination.
        Close();
        base.OnTerminate();
    }
}
