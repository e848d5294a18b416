/*
 * Turns prompt and system-prompt templates into final text by evaluating each {…} expression with
 * a rule interpreter obtained from the shared PromptRunContext. It also decides whether a prompt's
 * condition lets it run. An expression is evaluated once per relevant item (the input records, the
 * members of a collection it references, or the last prompt entry), and the non-blank results are
 * concatenated. The context passes itself to FunctionList.GetFunctions to supply the interpreter's
 * functions. While looping it keeps the current item and its index in fields that
 * GetDataInstanceCount and GetInputIndex read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures;
using PromptRunInfo = Selmerel.DataTransfer.AIFeatures.Processor.PromptRunInfo;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer;

internal class PromptInterpolationResolutionContext
{
    private IEnumerable<IDataObject> _data;
    /// <summary>
    /// The item being evaluated in the current loop; GetDataInstanceCount counts paths from it.
    /// </summary>
    private IDataObject _currentData;
    /// <summary>
    /// The variable name each item is declared under; collection paths in an expression are renamed
    /// to it.
    /// </summary>
    private const string Item = "$item";
    private const string Prompts = "Prompts";
    private const string LastPrompt = "LastPrompt";
    private const string Llm = "LLM";

    public PromptInterpolationResolutionContext(IEnumerable<IDataObject> data, PromptRunContext context)
    {
        _data = data;
        // Materialised once, so counts and the no-input check stay stable for the life of the
        // context.
        InputData = _data.ToArray();
        RunContext = context;
    }
    private IDataObject[] InputData { get; }

    private IMetaObject TopMeta => RunContext.TopMeta;

    private IMetaObject InputMeta => RunContext.InputMeta;

    private IMetaObject OutputMeta => RunContext.OutputMeta;

    private PromptRunContext RunContext { get; }

    private CompletedPromptList CompletedPrompts => RunContext.CompletedPrompts;

    private NetInterpreter _interpreter;
    private IReadOnlyList<IRuleFunction> _Functions;

    /// <summary>
    /// Creates and caches an interpreter on first use. Because CreateInterpreter always replaces
    /// the cached field, this returns the most recently created interpreter.
    /// </summary>
    private NetInterpreter Interpreter
    {
        get
        {
            if (_interpreter != null)
            {
                return _interpreter;
            }

            return CreateInterpreter();
        }
    }

    private NetInterpreter CreateInterpreter()
    {
        // Overwrites the cached interpreter, so after each template resolution the Interpreter
        // property returns this new instance.
        _interpreter = RunContext.CreateRunInterpreter();

        _interpreter.AddFunctionList(Functions);

        return _interpreter;
    }

    /// <summary>
    /// Built once per context, because the functions are bound to this instance and read its
    /// current item and index.
    /// </summary>
    private IReadOnlyList<IRuleFunction> Functions
        => _Functions ??= FunctionList.GetFunctions(this).ToArray();

    /// <summary>
    /// Resolves LLM prompt interpolation expressions.
    /// <list type="bullet">
    /// <item>
    /// <description><c>{/inputModel/record/element}</c> — Get an element value</description>
    /// </item>
    /// <item>
    /// <description><c>{/inputmodel/record/element &gt; 5000}</c> — Check a condition.</description>
    /// </item>
    /// <item>
    /// <description><c>{Function(args)}</c> — Function call.</description>
    /// </item>
    /// <item>
    /// <description>
    /// <c>{/inputModel/records/@Count &gt; 3
    ///     ? "Number of countries in the list: {/inputModel/record/element/@Count}"
    ///     : "FooBat"}</c> — Ternary.
    /// </description>
    /// </item>
    /// <item>
    /// <description><c>{@Count==0 ? "" : /inputModel/Countries/@Item}</c> — Loop over all input data.</description>
    /// </item>
    /// </list>
    /// </summary>
    /// <returns>The resolved prompt text.</returns>
    public string Resolve(Prompt prompt)
    {
        return ResolvePromptText(prompt.Text);
    }

    public string ResolveSystemPrompt(Prompt prompt)
    {
        // A blank system text gives null, whereas ResolvePromptText would give an empty string.
        if (!string.IsNullOrWhiteSpace(prompt.SystemText))
        {
            return ResolvePromptText(prompt.SystemText);
        }
        return null;
    }

    private string ResolvePromptText(string promptText)
    {
        if (string.IsNullOrWhiteSpace(promptText))
        {
            return string.Empty;
        }

        // With no input records, a null object of the top meta stands in, so expressions still
        // evaluate once.
        var itemsToProcess = (InputData.Length == 0) ? new[] { TopMeta.NullObject } : InputData;

        // A new interpreter is created to allow local changes or items, while keeping the RunContext meta intact
        var interpreter = CreateInterpreter();
        interpreter.Declare(itemsToProcess.First(), true);

        // Macros are expanded against the output meta before any {…} expression is evaluated.
        var resolved = PromptRunContext.ResolveMacros(promptText, OutputMeta);

        // The processor calls RunExpression for each interpolated expression it finds, all sharing
        // this interpreter and its declared root item.
        var promptProcessor =
            new InterpolatedProcessor((item) => RunExpression(item, interpreter));

        return promptProcessor.Process(resolved);
    }

    public bool MeetsFilter(PromptRunInfo info)
    {
        var item = info.Prompt;

        // A prompt without a condition always passes.
        if (string.IsNullOrWhiteSpace(item.ConditionExpression)) return true;

        var interpreter = Interpreter;
        // With no input data, a null object of the top meta stands in; otherwise the condition is
        // evaluated against the first record only.
        interpreter.Declare(InputData.Length == 0 ? TopMeta.NullObject : InputData.First(), true);
        // The compiled condition is cached on the prompt itself, so it is built from
        // ConditionExpression only on the first call and re-initialised on each later one.
        item.Condition ??= new Expression(item.ConditionExpression);

        item.Condition.Initialize(interpreter);

        // A null result passes; false or a non-boolean result filters the prompt out.
        return item.Condition.Run(Interpreter) is null or true;
    }

    /// <summary>
    /// Zero-based position within the current expression's loop, reset for each expression and read
    /// by GetInputIndex.
    /// </summary>
    private long ItemIndex { get; set; }

    private string RunExpression(ExpressionInfo info, NetInterpreter interpreter)
    {
        var itemsToProcess = (InputData.Length == 0) ? new[] { TopMeta.NullObject } : InputData;

        var results = new List<string>();

        var expr = new Expression(info.ExpressionText);
        // commonAncestorPath is the shared ancestor of every path the expression uses.
        // collectionPath is the shared ancestor of the paths that have a child, and decides
        // whether the expression loops over a collection.
        var commonAncestorPath =
            GetCommonAncestor(info.ExpressionText, interpreter, out var collectionPath);

        // variables are declared in interpreter outside the loop, so we don't have to initialize
        // for every item
        ItemIndex = 0;
        
        // In case prompts are iterated and we want to select the last item, when /Prompts/@Last is used
        if (commonAncestorPath is { Meta.Name: Prompts } || commonAncestorPath?.Meta.Name == LastPrompt)
        {
            // For expressions rooted at Prompts or LastPrompt, the items become the Prompts
            // children of the LLM context variable, and only the last one is evaluated, giving a
            // single value.
            itemsToProcess = interpreter.Context[Llm].DataObject.GetChild(Prompts).Cast<IDataObject>().ToArray();
            var lastPrompt = itemsToProcess.LastOrDefault();

            if (lastPrompt != null)
            {
                RunAndCollectResults(lastPrompt);
            }
        }
        else if (collectionPath != null)
        {
            // Paths are rewritten relative to the collection and its top name is renamed to $item,
            // so the same expression evaluates against each collection member.
            expr = Interpreter.MakePathsRelativeTo(info.ExpressionText, new[] { collectionPath });
            expr = new Expression(interpreter.Rename(expr.Text, collectionPath.TopMetaName, Item));

            // e.g. for {/DB/Table/Foo[Bar=100]/@Item/Foobat}
            itemsToProcess = itemsToProcess
                             .SelectMany(item => collectionPath.GetObjects(item)).ToArray();

            // No matching members means the expression contributes nothing to the prompt.
            if (itemsToProcess.Length == 0)
            {
                return string.Empty;
            }

            // The item variable is declared with the collection's meta so the expression is
            // initialised once. RunAndCollectResults, by contrast, re-initialises for each item.
            interpreter.Declare(Item, collectionPath.Meta);
            expr.Initialize(interpreter);
            itemsToProcess.ForEach(item =>
        {
            interpreter.Declare(Item, item);
            _currentData = item;

            var val = expr.Run(interpreter)?.ToString();

            // Blank values are dropped, so a ternary branch returning "" adds nothing for that
            // item.
            if (!string.IsNullOrWhiteSpace(val))
            {
                results.Add(val);
            }

            ItemIndex++;
        });
        }
        else
        {
            itemsToProcess.ForEach(RunAndCollectResults);
        }

        // Joined without a separator. Values "A", " " and "B" produce "AB", because the blank one
        // was skipped.
        return string.Join("", results);

        void RunAndCollectResults(IDataObject item)
        {
            interpreter.Declare(Item, item);

            expr.Initialize(interpreter);

            _currentData = item;

            var val = expr.Run(interpreter)?.ToString();

            if (!string.IsNullOrWhiteSpace(val))
            {
                results.Add(val);
            }

            ItemIndex++;
        }
    }

    private static ObjectPath GetCommonAncestor(string expression, NetInterpreter interpreter, out ObjectPath collectionPath)
    {
        // Collects every object path the expression reads, as resolved by the interpreter.
        var dependencies = DependencyGenerator.GetDependencies(expression, interpreter)
                                              .Cast<ObjectPath>().ToArray();

        // Paths from two independent collections cannot be iterated together, so the expression is
        // rejected with a LangException.
        if (!ObjectPath.IsCardinalityConsistent(dependencies))
        {
            throw new LangException(
                "Cardinality of the values used in " + expression +
                " is not consistent. This means that you may be using values " +
                "from two independent collections in the expression.");
        }

        var commonAncestor = ObjectPath.FindCommonAncestor(dependencies.ToArray());
        collectionPath =
            ObjectPath.FindCommonAncestor(dependencies.Where(d => d.HasChild), maintainCardinality: true);
        return commonAncestor;
    }

    public string GetPreviousPrompt()
    {
        // Null before any prompt completes; otherwise the resolved text of the most recent
        // completed prompt.
        return CompletedPrompts.Count <= 0
            ? null
            : CompletedPrompts[^1].ResolvedText;
    }

    public string GetPreviousResult()
    {
        // Reads the most recent completed prompt's response result, and returns null when none has
        // completed.
        return CompletedPrompts.Count <= 0
            ? null
            : CompletedPrompts[^1].Response.Result;
    }

    [Parameter("path", "Object path", GenerateAsText = true, PathObjectType = PathObjectType.DataModel)]
    public long GetDataInstanceCount(string path)
    {
        // At this point, path should $item relative.  // path is something like $Item/Foobat
        //                                              // $Item/Foobat could be an array

        var objectPath = new ObjectPath(path);

        // The path is validated against the top meta before objects are read through it.
        objectPath.Validate(TopMeta);
        // Counts from _currentData, so the answer depends on which item the current loop is
        // evaluating.
        var result = objectPath.GetObjects(_currentData).ToArray();

        return result.Length;
    }

    public long GetInputCount() => InputData.Length;

    public long GetInputIndex() => ItemIndex;

    public string GetDataModelSchemaForConnection(string connectionName, string tableFilter = null)
    {
        // The connection is looked up through the flow runtime context. A data model is built on
        // every call, and its tables are described, narrowed by the optional filter.
        var dbInfo = RunContext.Context.GetDbInfo(connectionName);

        var dataModel = GetDataModelForConnection(dbInfo);
        var dataModelDescriptor = new DataModelDescriptor(dataModel);

        return dataModelDescriptor.GetTableDescriptions(tableFilter);
    }

    // fetch model for the specified connection from server
    private DataModelDocument GetDataModelForConnection(DatabaseInfo dbInfo)
    {
        // fetch datamodels
        var dataModel = DataModelDocument.BuildDataModel(dbInfo);

        // Built fresh for each request; nothing here caches the model between calls.
        return dataModel;
    }
}
