/*
 * Reads records from a shared action named by SharedAction, optionally narrowed by an AQL select
 * query and given named parameters. OnVerify resolves SourceInfo first, and BuildInfo depends on
 * it: without a resolved SourceInfo the command passes the previous dataset through unchanged.
 * When a select query is present, the output layout is built from the selected fields only, which
 * also fills SourcePaths and Meta as a side effect. Accept keeps the shared action token in the
 * visitor's SeenBefore set while the source is visited, so a chain that reaches the same action
 * again is reported as circular. OnGenerateCode writes script text from RawSelectQuery, while
 * ToString produces a readable sentence.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using LangTextRange = Selmerel.RulesEngine.EditorTextRange;

namespace Selmerel.Parsers.Atl;

public class AtlReadFromSource : AtlRead, ISupportsCommandParameters
{
    /// <summary>
    /// Null until OnVerify runs; it then holds whatever GetSourceInfo returns, which may be null,
    /// and is read by BuildInfo and VerifySelectCommand.
    /// </summary>
    public SourceInfo SourceInfo { get; private set; }

    public AtlReadFromSource(AeIdentifier sharedAction, AtlAqlQuery selectQuery = null)
    {
        SharedAction = sharedAction;
        SelectQuery = selectQuery;
        // A deep copy is kept so that later changes to the SelectQuery object do not alter the
        // query text that OnGenerateCode and ToString render from RawSelectQuery.
        RawSelectQuery = selectQuery != null ? ObjectCopier.DeepCopy(selectQuery) : null;
    }
    public override string CommandName => Localizable.Commands.AtlReadSource.MenuItemText;

    public AeIdentifier SharedAction { get; }

    public AtlAqlQuery SelectQuery { get; }

    public AtlSourceActionParameters Parameters { get; } = new();

    public AtlAqlQuery RawSelectQuery { get; set; }

    /// <summary>
    /// Empty when there is no query, no inner query or no select clause, so callers can enumerate
    /// it without null checks.
    /// </summary>
    public IEnumerable<AqlSelectItemBase> SelectedItems => SelectQuery?.Query?.Select?.Items ?? [];

    /// <summary>
    /// Filled by CreateSelectMetaObject with one path per selected field, in select order; stays
    /// empty until a select query has built info.
    /// </summary>
    public string[] SourcePaths = [];

    public AtlMetaObject Meta = AtlMetaObject.Null;

    public override void Accept(AtlVisitor visitor)
    {
        // Called before the try block: if it throws for a circular reference, the finally below is
        // skipped, so the matching token already in SeenBefore is left for the reader that added
        // it to remove.
        AddToSeenBefore(visitor);
        try
        {
            // LoadSource sees the command before its parameters and base parts are visited, and
            // ReadFromSharedAction sees it after them.
            visitor.LoadSource(this);
            Parameters.Accept(visitor);
            base.Accept(visitor);
            visitor.ReadFromSharedAction(this);
        }
        finally
        {
            // Removing the token on exit, even after an exception, lets the same shared action be
            // read again by a later command or another branch without being taken for a cycle.
            visitor.SeenBefore.Remove(SharedAction.Token);
        }
    }

    private void AddToSeenBefore(AtlVisitor visitor)
    {
        string sourceActionToken = SharedAction.Token;

        // SeenBefore compares case-insensitively, so Orders and orders count as one action. If
        // visiting A leads to visiting B and then A again, A is already present and the error
        // lists the seen tokens plus A joined by ->. A blank token skips the check but is still
        // added.
        if (!string.IsNullOrWhiteSpace(sourceActionToken) && visitor.SeenBefore.Contains(sourceActionToken))
        {
            throw new AtlException(SharedAction.TextRange,
                string.Format(Localizable.Messages.CircularDependencyFoundInScript.Text,
                    sourceActionToken,
                    visitor.SeenBefore.Concat([sourceActionToken]).ToDelimitedString("->")));
        }

        visitor.SeenBefore.Add(sourceActionToken);
    }

    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        // SourceInfo is null when OnVerify has not run or could not resolve the source; the
        // previous dataset is then passed through.
        if (SourceInfo == null)
        {
            return new AtlCommandInfo(this, previousCommand.Dataset, previousCommand);
        }

        if (SelectQuery?.Query != null)
        {
            // The lambda defers building the layout, and with it the updates to SourcePaths and
            // Meta, until the base BuildInfo invokes it.
            return BuildInfo(previousCommand, () => CreateSelectMetaObject(script, SourceInfo.Meta),
                SourceInfo.Parameters);
        }

        return BuildInfo(previousCommand, () => new AtlMetaObject(SourceInfo.Meta), SourceInfo.Parameters);
    }

    protected override void OnGenerateCode(StringBuilder builder)
    {
        // Embedded use writes only the SOURCE clause, with no READ keyword, select, parameters,
        // destination or terminator.
        if (IsEmbedded)
        {
            builder.Append($"{Tab}SOURCE [{SharedAction.Token}]");
            return;
        }

        builder.Append($"READ");

        builder.Append($"{Tab}SOURCE [{SharedAction.Token}]");

        // The null-conditional chain yields null when any part is missing, and null > 0 is false,
        // so the select clause is written only when it has at least one item.
        if (RawSelectQuery?.Query?.Select?.Items.Count > 0)
        {
            var select = new AqlCodeGenerator(null).Generate(RawSelectQuery.Query);
            builder.Append($"{Tab}{select}");
        }
        // Each parameter is written as its bracketed name followed by the value's raw text; name
        // Year with value 2020 gives " [Year] 2020".
        Parameters.ForEach(parameter => builder.Append($" [{parameter.Name.Token}] {parameter.Value.RawExpressionText}"));

        AppendOptionalDestinationDataset(builder, DestinationDataset);

        builder.Append(";\n");
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        string connectionSnippet = GetConnectionSnippet();
        if (string.IsNullOrEmpty(connectionSnippet))
            return;
        
        builder.Append($"{Commands.READ.ToTitleCase()} {connectionSnippet}");
    }

    protected override void OnGenerateDetailText(StringBuilder builder)
    {
        builder.Append($"{Commands.READ.ToTitleCase()} {Phrases.SOURCE.ToLower()}{Phrases.FROM.ToLower().SurroundWith(" ")}{SharedAction.Token.SurroundWith()}{Keyword.Dot}");
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        void VerifySelectCommand()
        {
            // Only reached after the checks below, so SourceInfo and its Meta are both non-null
            // here.
            IMetaObject meta = SourceInfo.Meta;

            if (SelectQuery?.Query?.Select != null)
            {
                LangProcessor.TypeCheckAqlQuery(SelectQuery.Query,
                    new AtlQueryMetaProvider(meta));

                // The type check runs first; an empty select list then stops verification with an
                // exception rather than a recorded error.
                if (!SelectedItems.Any())
                {
                    throw new AtlException(TextRange, Localizable.Messages.SelectedFieldsNotFound.Text);
                }
            }
            else if (meta.IsTree())
            {
                // Without a select query a hierarchical source is not read; an error is recorded
                // and verification goes on.
                script.AddError(TextRange,
                    Localizable.Messages.HierarchicalSourceNotSupported.Text);
            }
        }

        SourceInfo = GetSourceInfo(script, SharedAction, previousCommand);

        if (SourceInfo == null)
        {
            return;
        }

        // A resolved source without a layout is recorded as an error, and the select and parameter
        // checks are skipped.
        if (SourceInfo.Meta == null)
        {
            script.AddError(TextRange, Localizable.Messages.LayoutCouldNotBeGenerated.Text);
            return;
        }
            
        VerifySelectCommand();

        // Parameter checks run only when parameters were given and the source resolved with a
        // layout.
        if (Parameters.Count > 0)
        {
            VerifyActionParameters(script, SourceInfo, previousCommand);
        }
    }

    private AtlMetaObject CreateSelectMetaObject(AtlScript script, IMetaObject sourceMeta)
    {
        var items = GetFieldPathsAndMeta(script, sourceMeta)
            .ToArray();
            
        SourcePaths = items
            .Select(item => item.Path).ToArray();
            
        List<AtlMetaElement> elements = new ();
        // Each field keeps its data type and type, and is named after the last node of its path
        // turned into a valid name.
        foreach ((string path, IMetaElement atlMetaElement) in items)
        {
            var name = path.GetLastNode().MakeValidName();
            var item = new AtlMetaElement(name, atlMetaElement.DataType, atlMetaElement.Type);
            elements.Add(item);
        }

        // Meta is overwritten on each call, so it reflects the most recent BuildInfo.
        return Meta = new AtlMetaObject(elements);
    }
        
    private IEnumerable<(string Path, IMetaElement MetaElement)> GetFieldPathsAndMeta(AtlScript script,
        IMetaObject sourceMeta)
    {
        var fields = SelectedItems
            .OfType<AqlSelectItem>()
            .Select(item => item.Expression)
            .OfType<AeExpression>();

        // The projection is lazy; CreateSelectMetaObject enumerates it once with ToArray. Only
        // plain select items whose expression is an AeExpression contribute, and a null expression
        // text becomes an empty path.
        return fields.Select(item =>
        {
            var selectedFieldPath = new ObjectPath(item.Expression ?? "");
            // The result of IsValid is not used; MetaElement is read from the same path object
            // afterwards.
            selectedFieldPath.IsValid(sourceMeta, sourceMeta.Name);
            var path = selectedFieldPath.ToString().RemoveNode();
            return (path, selectedFieldPath.MetaElement);
        });
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();

        var sourceWord = Phrases.SOURCE.ToLower();
        var sourceName = SharedAction.Token.SurroundWith().SurroundWith("\"");
        var content = $"{sourceWord}, {sourceName}";

        // Embedded text is just the source word and name; the full form adds the READ sentence,
        // query, parameters, destination and closing dot.
        if (IsEmbedded)
        {
            builder.Append(content);
            
            return builder.ToString();
        }

        var read = Commands.READ.ToTitleCase();
        builder.Append($"{read} {Phrases.THE.ToLower()} {content}");

        if (RawSelectQuery?.Query != null)
        {
            var select = new AqlCodeGenerator(null).Generate(RawSelectQuery.Query).SurroundWith("\"");
            builder.Append($"{Tokens.COMMA} {Phrases.WITH} {Phrases.THE} {Phrases.QUERY}{Tokens.COMMA} {select}");
        }
        
        Parameters.ForEach(parameter => builder.Append($"{Tokens.COMMA} {Phrases.SET.ToLower()}{parameter.Name.Token.SurroundWith().SurroundWith(" ")}{Phrases.TO} {parameter.Value.RawExpressionText.SurroundWith("\"")}"));

        AppendOptionalDestinationDataset(builder, DestinationDataset, true);

        builder.Append($"{Keyword.Dot}");

        return builder.ToString();
    }
}
