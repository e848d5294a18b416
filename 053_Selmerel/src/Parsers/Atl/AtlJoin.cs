/*
 * Models a join of the current dataset (the left side, from the previous command) with a dataset
 * read by an AtlRead (the right side). BuildInfo concatenates left and right metadata and records
 * both datasets as predecessors. OnVerify first verifies the source and rejects a self-join. When
 * no keys were given, it picks same-named compatible columns as keys, then checks the keys against
 * both sides. Code generation, the header and ToString all describe the source by its command name
 * and the bracketed name found in its ToString.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using System.Text;


namespace Selmerel.Parsers.Atl;

/// <summary>
/// Represents Join command.
/// </summary>
public class AtlJoin : AtlCommand, ISupportsDestinationDataset
{
    /// <summary>
    /// Gets the data source associated with the current Join operation.
    /// </summary>
    public readonly AtlRead DataSource;

    public AtlCommandInfo DataSourceCommandInfo;

    /// <summary>
    /// Initializes a new instance of the AtlJoin class.
    /// </summary>
    public AtlJoin(AtlRead right, AtlSelectedKeys joinKeys, AtlJoinType joinType = AtlJoinType.Inner)
    {
        DataSource = right;
        JoinKeys = joinKeys;
        JoinType = joinType;
    }

    /// <summary>
    /// Gets or sets the join type.
    /// </summary>
    public AtlJoinType JoinType { get; set; }

    /// <summary>
    /// Gets or sets join keys.
    /// </summary>
    public AtlSelectedKeys JoinKeys { get; set; }

    /// <summary>
    /// Gets or sets dataset that will be created if this command succeeds.
    /// </summary>
    public AeIdentifier DestinationDataset { get; set; }

    public override bool ChangesMeta => true;

    public override void Accept(AtlVisitor visitor)
    {
        // The source and the keys reach the visitor before the join command itself.
        DataSource.Accept(visitor);
        JoinKeys.Accept(visitor);
        visitor.Join(this);
    }

    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        var leftDatasetInfo = previousCommand.Dataset;
        var rightDatasetInfo = DataSource.BuildInfo(script, previousCommand);

        // Left elements come first, followed by right elements, in each side's own order.
        var mergedMeta = new AtlMetaObject(leftDatasetInfo.Meta.Elements
            .Cast<IMetaElement>()
            .Concat(rightDatasetInfo.Meta.Elements
                .Cast<IMetaElement>()));

        var datasetName = DestinationDataset?.Token;
        // Without a destination name, the result keeps the previous dataset's identity with the
        // merged metadata and lists the left and right datasets as predecessors.
        if (string.IsNullOrWhiteSpace(datasetName))
            return new AtlCommandInfo(this,
                new AtlDatasetInfo(previousCommand.Dataset, mergedMeta)
                    { Previous = [previousCommand.Dataset, rightDatasetInfo.Dataset] },
                previousCommand);

        // With a name, a new named dataset is registered with the same merged metadata and the
        // same two predecessors.
        var info = AddNamedDataset(previousCommand, datasetName, mergedMeta,
            [previousCommand.Dataset, rightDatasetInfo.Dataset]);
        return info;
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        // The error count is snapshotted so that only errors added by verifying the source stop
        // the remaining checks.
        var messageCount = script.Messages.ErrorCount;
        DataSource.Verify(script, previousCommand);

        if (script.Messages.ErrorCount > messageCount)
            return;

        // Only a dataset read can name the current dataset, and joining it with itself is
        // rejected.
        if (DataSource is AtlReadFromDataset sourceDataset && sourceDataset.Dataset.Token == previousCommand.Dataset.Name)
        {
            script.AddError(sourceDataset.Dataset.TextRange, "Current dataset {0} cannot be used as a source for join.",
                sourceDataset.Dataset.Token);
            return;
        }

        var leftMeta = previousCommand.Dataset.Meta;

        IMetaObject rightMeta = DataSource.BuildInfo(script, previousCommand).Meta;

        void AutoSelectKeysIfEmpty()
        {
            // Keys the user supplied are left untouched, and auto-selection runs only for an empty
            // key list.
            if (JoinKeys.Nodes.Count != 0)
                return;

            // A left column qualifies when the right side has an element of the same name and the
            // left type can convert to the right type.
            bool IsCompatible(IMetaElement item) =>
                rightMeta.Elements.Contains(item.Name) && item.Type.CanConvertToType(rightMeta.Elements[item.Name].Type);

            var elementsWithSameName = leftMeta.Elements
                .Cast<IMetaElement>()
                .Where(item => IsCompatible(item))
                .ToArray()
                ;

            // Between one and three candidates are accepted. With four shared compatible names the
            // "multiple keys" message is added, and with none the "not found" message is added.
            if (elementsWithSameName.Length is 0 or > 3)
            {
                script.AddError(TextRange, elementsWithSameName.Length > 3 
                    ? Localizable.Messages.MultipleKeysWithSameNameFound.Text
                    : Localizable.Messages.KeysWithSameNameNotFound.Text);
                return;
            }

            void AddKeys(IMetaElement item) => JoinKeys.Nodes.Add(new AtlKey(new AeIdentifier(item.Name)));
            elementsWithSameName.ForEach(element =>
            {
                // Both elements are looked up by the shared name, and a type mismatch is reported
                // for each pair.
                var leftElement = leftMeta.Elements[element.Name];
                var rightElement = rightMeta.Elements[element.Name];

                if (!leftElement.Type.CanConvertToType(rightElement.Type))
                    script.AddError(TextRange, "Data types for elements '{0}' and '{1}' are not compatible.",
                        leftElement.Name, rightElement.Name);
            });

            // Keys are added using the left names, and an info message lists the columns that were
            // chosen.
            elementsWithSameName.ForEach(AddKeys);

            script.AddInfo(TextRange,
                "Join keys were not specified. Following elements were automatically selected: '{0}'",
                elementsWithSameName.ToDelimitedString());
        }

        AutoSelectKeysIfEmpty();

        // Key verification is skipped once this command's own Messages hold errors, including any
        // errors from auto-selection.
        if (Messages.HasErrors)
            return;

        JoinKeys.Verify(script, leftMeta, rightMeta);
    }

    protected override void OnGenerateCode(StringBuilder builder)
    {
        // Each key becomes " [left] = [right]" and the keys are joined by " AND", so two keys give
        // " [Id] = [Id] AND [Code] = [Code]".
        string GetJoinKeys()
        {
            List<string> keysSegments = new();

            foreach (var key in JoinKeys.Nodes)
            {
                StringBuilder joinKeys = new StringBuilder();
                joinKeys.Append($" [{key.LeftSelectedKey.Column.Name.Token}]");
                joinKeys.Append(" =");
                joinKeys.Append($" [{key.RightSelectedKey.Column.Name.Token}]");

                keysSegments.Add(joinKeys.ToString());
            }

            return string.Join(" AND", keysSegments);
        }

        builder.Append("JOIN");
        // The join type goes upper-cased on its own tab-indented line, followed directly by the
        // source's generated code.
        builder.Append($"\n\t{JoinType.GetDescription().ToUpper()}");
        builder.Append($"{DataSource.GenerateCode()}");

        // The ON clause is written only when keys exist, either given by the user or chosen during
        // verification.
        if (JoinKeys.Nodes.Any())
            builder.Append($"\n\tON{GetJoinKeys()}");

        AppendOptionalDestinationDataset(builder, DestinationDataset, false);
        builder.Append(";\n");
    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        var objectTypeText = GetObjectTypeFromCommand();

        if (string.IsNullOrEmpty(objectTypeText))
            return;

        // The header is "Join " followed by the object type word and the source name.
        builder.Append($"{"Join"}{" "}{objectTypeText}");
    }

    private string GetObjectTypeFromCommand(bool shouldUseTitleCase = false)
    {
        var objectName = GetTableNameFromDataSource();
        var commandName = DataSource.CommandName;

        // The four known source command names map to an object type word. Any other name yields an
        // empty word, leaving only a space and an empty name.
        var objectType = commandName switch
        {
            "Read Connection" => "TABLE",
            "Read Source" => "SOURCE",
            "Read Dataset" => "DATASET",
            "Read File" => "FILE",
            _ => string.Empty
        };

        objectType = shouldUseTitleCase ? objectType.ToTitleCase() : objectType.ToLower();

        var objectTypeText = objectType + " ";
        // Source and file names lose their extension, so "orders.xlsx" becomes "orders" before it
        // is wrapped.
        var obj = commandName switch
        {
            "Read Connection" or "Read Dataset" => objectName.SurroundWith(),
            "Read Source" or "Read File" => Path.GetFileNameWithoutExtension(objectName).SurroundWith(),
            _ => string.Empty
        };

        return objectTypeText + obj;
    }

    private string GetTableNameFromDataSource()
    {
        string dataSourceString = DataSource.ToString();

        // For a file read, the whole ToString text of the source goes through
        // Path.GetFileNameWithoutExtension.
        if (DataSource.CommandName.Equals("Read File"))
            return Path.GetFileNameWithoutExtension(dataSourceString);

        // Otherwise the name is the text between the last "[" and the last "]", so "Read dataset
        // [Orders]" gives "Orders". Empty brackets, or a "]" that comes before the "[", give an
        // empty string.
        int firstBracketIndex = dataSourceString.LastIndexOf("[", StringComparison.Ordinal);
        int lastBracketIndex = dataSourceString.LastIndexOf("]", StringComparison.Ordinal);

        if (firstBracketIndex != -1 && lastBracketIndex != -1 && lastBracketIndex > firstBracketIndex)
        {
            int tableNameLength = lastBracketIndex - firstBracketIndex - 1;

            if (tableNameLength > 0)
            {
                string tableName = dataSourceString.Substring(firstBracketIndex + 1, tableNameLength);
                return Path.GetFileNameWithoutExtension(tableName);
            }
        }

        return string.Empty;
    }

    public string FormatJoinType(string joinType)
    {
        // Capitalizes the first word and lowercases the second, and any further words are dropped.
        // For example, "LEFT OUTER" becomes "Left outer" and "INNER" becomes "Inner".
        string[] parts = joinType.Split(' ');
        if (parts.Length >= 2)
        {
            string firstPart = parts[0].Substring(0, 1).ToUpper() + parts[0].Substring(1).ToLower();
            string secondPart = parts[1].ToLower();

            return firstPart + " " + secondPart;
        }
        else if (parts.Length == 1)
        {
            return parts[0].Substring(0, 1).ToUpper() + parts[0].Substring(1).ToLower();
        }

        return joinType;
    }

    /// <summary>
    /// Produces "&lt;Type&gt; join with &lt;object&gt;", then an optional "on" list of keys, then a
    /// period.
    /// </summary>
    public override string ToString()
    {
        var tableName = GetTableNameFromDataSource();

        string GetJoinKeys()
        {
            List<string> keysSegments = [];

            foreach (var key in JoinKeys.Nodes)
            {
                StringBuilder joinKeys = new StringBuilder();
                joinKeys.Append($"{key.LeftSelectedKey.Column.Name.Token.SurroundWith()}");
                joinKeys.Append(" =");
                // The right key is qualified with the bracketed source name so the reader can tell
                // the two sides apart.
                joinKeys.Append($"{" "}{"["}{tableName}{"]"}{"."}{key.RightSelectedKey.Column.Name.Token.SurroundWith()}");

                keysSegments.Add(joinKeys.ToString());
            }

            // Key segments are separated by " and" followed by a carriage return.
            return string.Join($" {"AND".ToLower()}\r", keysSegments);
        };

        var objectType = GetObjectTypeFromCommand();

        StringBuilder atlJoinQueryBuilder = new StringBuilder();
        var keyWordJoin = "join".ToLower();
        atlJoinQueryBuilder.Append($"{FormatJoinType(JoinType.GetDescription())}{keyWordJoin.SurroundWith(" ")}");
        atlJoinQueryBuilder.Append($"{"with".ToLower()} {objectType}");

        if (JoinKeys.Nodes.Any())
            atlJoinQueryBuilder.Append($" {"ON".ToLower()} {GetJoinKeys()}");

        atlJoinQueryBuilder.Append(".");

        return atlJoinQueryBuilder.ToString();
    }
}

/// <summary>
/// Represents key in a database for a given dataset.
/// </summary>
public class AtlDatasetColumnKey : AtlBase
{
    /// <summary>
    /// Gets dataset identifier.
    /// </summary>
    public AeIdentifier Dataset { get; init; }

    /// <summary>
    /// Gets column name.
    /// </summary>
    public AtlColumn Column { get; init; }

    public override void Accept(AtlVisitor visitor)
    {
        // Only the visitor callback runs here, and the dataset and column are not visited.
        visitor.DatasetColumnKey(this);
    }
}
