/*
 * Holds the settings and layout for a fuzzy record-matching step and derives its metadata.
 * BuildMeta builds one MetaObject and caches it as inbound, outbound and display meta at once. The
 * inputs depend on Settings.Mode: either an input layout, or a master and a lookup layout. Each
 * output type switched on in Settings.OutputTypes adds one output object. While the outputs are
 * built, OutputIndexHash records where each one sits. Any change to the name, layout elements or
 * the action clears the shared cache, and the next metadata read rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Match;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("Match")]
public class DataflowItemDataMatch : DataflowItemDataRecordTransformation, IBuildsMapGroups, IHasDbInfo, IAppliesSharedConnectionInfo
{
    /// <summary>
    /// Names of the referenced objects and elements in the match metadata; AddInputs and AddOutput
    /// use several of them.
    /// </summary>
    public const string STR_Record1 = "Record1";
    public const string STR_Record2 = "Record2";
    public const string STR_Record = "Record";
    public const string STR_Score = "Score";
    public const string STR_BaseScore = "BaseScore";
    public const string STR_Table = "Table";
    public const string STR_Level = "Level";
    public const string STR_Levels = "Levels";
    public const string STR_Scores = "Scores";
    private const string STR__MatchId = "_MatchId";
    private const string STR__Probability = "_Probability";
    public const string STR_Group = "Group";
    public const string STR_Main = "Master";
    public const string STR_Lookup = "Lookup";

    public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo();

    /// <summary>
    /// Initialize new instance of the match action
    /// </summary>
    public DataflowItemDataMatch()
    {
        // MatchLayout creates MatchLayoutField fields, which GetInputFields depends on when it
        // casts.
        Layout = new MatchLayout();
    }

    protected override RecordType RecordType => RecordType.FuzzyLookup;

    private MetaObject _DisplayMeta;
    public override IMetaObject InboundMeta
    {
        get
        {
            // All three cached properties share one instance, so a miss on any of them rebuilds
            // all of them.
            if (_InboundMeta == null) BuildMeta();
            return _InboundMeta;
        }
    }

    private MetaObject _InboundMeta;
    private MetaObject _OutboundMeta;

    public override IMetaObject OutboundMeta
    {
        get
        {
            if (_OutboundMeta == null) BuildMeta();
            return _OutboundMeta;
        }
    }

    public override IMetaObject DisplayMeta
    {
        get
        {
            if (_DisplayMeta == null) BuildMeta();
            return _DisplayMeta;
        }
    }

    public override string Name
    {
        set
        {
            base.Name = value;
            if (Layout != null)
            {
                // Keeps the layout's name in step with the step's name before the metadata is
                // rebuilt.
                Layout.Name = value;
            }
            ClearMeta();
            // DO NOT notify, causes deadlock
        }
    }

    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);
        ClearMeta();
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
    }

    public bool SharingConnection { get; set; }

    public string SharedConnectionName { get; set; }

    public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new MatchProcessor(this, context);
    }

    public override bool CanAddElement(string objectPath)
    {
        return IsNotOutboundPath(objectPath);
    }

    public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
    {
        // Adding an element changes Layout.Meta, so the cached metadata built from it is cleared.
        var el = base.AddElement(objectPath, template, prefix);
        ClearMeta();
        return el;
    }

    public override void RemoveElement(string elementPath)
    {
        base.RemoveElement(elementPath);
        ClearMeta();
    }

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);
        Layout.Name = newName;
        ClearMeta();
    }

    public override MetaUsage GetPathUsage(ObjectPath path)
    {
        // All inputs may be mapped, but only the "Output" object is an outbound path.
        return GetMultiInputSingleOutputPathUsage(path, "Output");
    }

    /// <summary>
    /// Maps each enabled output type to its index in the "Output" container. It is only filled
    /// while BuildMeta runs, so it is current only after one of the meta properties has been read
    /// since the last change.
    /// </summary>
    internal Dictionary<MatchOutputTypes, int> OutputIndexHash
        = new Dictionary<MatchOutputTypes, int>();

    public MatchSettings Settings = new MatchSettings();

    /// <summary>
    /// Clears the cache only. The next read of InboundMeta, OutboundMeta or DisplayMeta calls
    /// BuildMeta.
    /// </summary>
    void ClearMeta()
    {
        _InboundMeta = _OutboundMeta = _DisplayMeta = null;
    }

    /// <summary>
    /// Inputs are added before outputs, so input objects come first in meta.Referenced and the
    /// "Output" container comes last.
    /// </summary>
    void BuildMeta()
    {
        var meta = new MetaObject
        {
            Name = Name //set the name for the meta object, not so important
        };

        AddInputs(meta);
        AddOutputs(meta);

        //inbound outbound are the same
        _InboundMeta = _OutboundMeta = _DisplayMeta = meta;
    }

    void AddInputs(MetaObject meta)
    {
        // In lookup mode both inputs share the same layout and differ only by their object names.
        if (Settings.Mode == MatchMode.Lookup)
        {
            meta.Referenced.Add(MetaObjectBuilder.Build(Layout.Meta, STR_Main));
            meta.Referenced.Add(MetaObjectBuilder.Build(Layout.Meta, STR_Lookup));
        }
        else
        {
            var input = MetaObjectBuilder.Build(Layout.Meta, "Input");
            meta.Referenced.Add(input);
        }

    }

    void AddOutputs(MetaObject meta)
    {
        // Cleared first so that output types no longer enabled leave no stale indices.
        OutputIndexHash.Clear();
        var output = new MetaObject {Name = "Output" };

        // Output objects are added in the order GetOnFlags yields the set flags, and that order
        // fixes the indices in OutputIndexHash.
        var outputTypes = Settings.OutputTypes.GetOnFlags(Settings.OutputTypes);
        foreach (var outputType in outputTypes)
        {
            AddOutput(outputType, output);
        }

        meta.Referenced.Add(output);
    }

    /// <summary>
    /// Writes the current layout fields into Settings.InputFields as a side effect. A
    /// MatchDataPreprocessor built from those settings then supplies the engine field names.
    /// </summary>
    public string[] GetEngineFields()
    {
        Settings.InputFields = GetInputFields();
        var preProc = new MatchDataPreprocessor(Settings);
        return preProc.EngineFields.Select(field => field.Name).ToArray();
    }

    public MatchFieldInfo[] GetInputFields()
    {
        // Every layout field must be a MatchLayoutField, or the Cast throws InvalidCastException.
        return Layout.Fields.Cast<MatchLayoutField>().Select(field =>
                                                             new MatchFieldInfo
                                                             {
                                                                 Name      = field.Name,
                                                                 MinScore  = field.MinimumScore,
                                                                 MatchType = field.FieldMatchType
                                                             }).ToArray();
    }

    /// <summary>
    /// Append the layout for the specified data type to the container
    /// </summary>
    /// <param name="outputType">Data type index.</param>
    /// <param name="container">Meta object containing the outputs.</param>
    public void AddOutput(MatchOutputTypes outputType, MetaObject container)
    {
        // The output type's enum name becomes the output object's name.
        var name = outputType.ToString();
        var meta = new MetaObject { Name = name };


        switch (outputType)
        {
            case MatchOutputTypes.MatchingPairs:
                
                // Pairs output carries two integer IDs, the full layout twice (as Record1 and
                // Record2) and a real score.
                meta.AddElement("Record1ID", DataType.Integer);
                meta.AddElement("Record2ID", DataType.Integer);
                meta.Referenced.Add(MetaObjectBuilder.Build(Layout, STR_Record1));
                meta.Referenced.Add(MetaObjectBuilder.Build(Layout, STR_Record2));
                meta.AddElement(STR_Score, DataType.Real);
                break;

            case MatchOutputTypes.GroupMatchingPairs:
                meta.Referenced.Add(MetaObjectBuilder.Build(Layout, STR_Record1));
                meta.Referenced.Add(MetaObjectBuilder.Build(Layout, STR_Record2));
                meta.AddElement(STR_Score, DataType.Real);
                meta.AddElement(STR_Group, DataType.Real);
                meta.AddElement(STR_BaseScore, DataType.Real);
                break;

            case MatchOutputTypes.MatchingGroups:
                meta.AddElement(STR_Group, DataType.Real);
                meta.AddElement(STR_BaseScore, DataType.Real);
                meta.AddElement(STR_Table, DataType.Real);
                meta.Referenced.Add(MetaObjectBuilder.Build(Layout, STR_Record));
                break;

            // Both types emit only the record in its layout shape.
            case MatchOutputTypes.DedupedData:
            case MatchOutputTypes.DuplicateData:
                meta.Referenced.Add(MetaObjectBuilder.Build(Layout, STR_Record));
                break;

            default:
                // Output types without a case here cannot be enabled without breaking BuildMeta.
                throw new ArgumentOutOfRangeException("outputType");
        }

        // The index is read before the add, so it equals the new object's position. For example,
        // with MatchingPairs and DedupedData enabled, the first gets 0 and the second 1.
        OutputIndexHash[outputType] = container.Referenced.Count;
        container.Referenced.Add(meta);
    }

    #region IBuildsMapGroups Members

    public MapGroup[] GetMapGroups(IDataflowDocumentContext verifier, VerificationMessageList messages)
    {
        return GetMapGroupsForMultiInputOneOutput(verifier, messages, true, true);
    }

    public bool BuildMapGroups => true;

    #endregion
}
