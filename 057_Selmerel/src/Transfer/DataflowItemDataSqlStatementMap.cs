/*
 * Declares a SQL-statement lookup whose input elements come from the parameters named in its SQL
 * text and whose output shape comes from a layout built by running that SQL against the database
 * description. InboundMeta, DisplayMeta and DetachedParameters are all derived from SqlStatement
 * and Layout, and the first two are cached in private fields. OnRenamed and ActionModified clear
 * those caches so the next read rebuilds them. Verify reports warnings for a missing statement,
 * unsupported cache settings, a detached lookup whose output is not exactly one column, an empty
 * input list and a default-value option used with more than one output column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Extensions;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Lookup action driven by a free-form SQL statement, built on the cached database lookup base
    /// and exposing a scope input path for scoped use.
    /// </summary>
    public class DataflowItemDataSqlStatementMap : DataflowItemDataCachedLookupMapDb, IDeterminesProcessorType, ISupportsScope, IProvidesScopeInboundPath
    {
        /// <summary>
        /// Returned as is by DetachedParameters when set; when it is null, the getter builds a new
        /// array on every read.
        /// </summary>
        private IMetaElement[] _DetachedParameters;
        /// <summary>
        /// Cached combination of the input and output metas; cleared on rename and on modification
        /// so it follows the current layout.
        /// </summary>
        private MetaObject _DisplayMeta;
        /// <summary>
        /// Cached result of BuildInboundMeta; cleared on rename and rebuilt on every read while
        /// NeedsRebuildingLayout is true.
        /// </summary>
        private MetaObject _InboundMeta;

        public readonly List<LookupConditionList> LookupConditions = new List<LookupConditionList>();

        /// <summary>
        /// While true, every InboundMeta read parses SqlStatement again instead of reusing the
        /// cached meta.
        /// </summary>
        public bool NeedsRebuildingLayout = false;
      
        [Parameterize(20, SupportsInterpolation = true)]
        public string SqlStatement { get; set; }
        public string[] ParameterTestValues { get; set; }

        /// <summary>
        /// Set as a side effect of BuildInboundMeta to the parsed statement's format string, so it
        /// is current only after InboundMeta has been built.
        /// </summary>
        internal string FormatStatement = string.Empty;

        public override IMetaObject OutboundMeta
        {
            get
            {
                // Without a built layout the output falls back to one String element named
                // "Value", so callers always get a meta here.
                return (IMetaObject)Layout ?? CreateSingleValueMeta("Value", DataType.String, null);
            }
        }

        // If the RaiseErrorForUnmappedValue setting is checked AND the UMValueOption is NOT ignore.
        [XmlIgnore]
        public bool IsRaisingWarningForUnmappedValue => RaiseErrorForUnmappedValue && UnmappedValueOption != UnmappedValueOption.None;

        // If the RaiseErrorForUnmappedValue setting is checked but, the UMValueOption is ignore. 
        [XmlIgnore]
        public bool IsRaisingErrorForUnmappedValue => RaiseErrorForUnmappedValue && UnmappedValueOption == UnmappedValueOption.None;

        public override IMetaObject InboundMeta
        {
            get
            {
                // The rebuild creates a new MetaObject and also refreshes FormatStatement.
                if (_InboundMeta == null || NeedsRebuildingLayout) _InboundMeta = BuildInboundMeta();
                return _InboundMeta;
            }
        }

        public override KeyComparerFlat Comparer
        {
            get
            {
                // Keys on every input column in order: three SQL parameters give the column list
                // [0, 1, 2].
                int[] column_List = new int[InboundMeta.Elements.Count];
                for(int i = 0; i < InboundMeta.Elements.Count; i++)
                {
                    column_List[i] = i;
                }
                return KeyComparer.Create(column_List, true);
            }
        }

        public override IMetaObject DisplayMeta
        {
            get
            {
                // Built lazily on first read. The Input part is taken from InboundMeta and the
                // Output part from OutboundMeta at that moment.
                if (_DisplayMeta == null)
                {
                    _DisplayMeta = new MetaObject(Name);

                    _DisplayMeta.Referenced.Add(MetaObjectBuilder.Build(InboundMeta, "Input", true));
                    _DisplayMeta.Referenced.Add(MetaObjectBuilder.Build(OutboundMeta, "Output", true));
                }

                return _DisplayMeta;
            }
        }

        public bool MayReturnMultipleRecords { get; set; }
        public override bool SupportsLoadAtStart => false;

        public virtual BaseLayout Layout { get; set; }
        
        [XmlIgnore]
        public override IMetaElement[] DetachedParameters
        {
            get
            {
                // Detached lookups do not have a parent so the inbound meta of this lookup serve as the parameters.
                if (_DetachedParameters != null) return _DetachedParameters;

                // Uses the input elements in the same order as InboundMeta, one parameter per
                // distinct SQL parameter name.
                var parameters = new List<IMetaElement>();
                foreach (var inboundElement in InboundMeta.Elements)
                    parameters.Add(inboundElement);

                return parameters.ToArray();
            }
        }

        public override DataType DetachedReturnDataType
        {
            get
            {
                var meta = OutboundMeta;

                // A detached lookup returns the type of the first output column, or the DataType
                // default when the output meta has no elements.
                return meta.Elements.Count != 0 ? meta.Elements[0].DataType : default;
            }
        }
        
        /// <summary>
        /// Any multiple-match option other than ReturnAll lets the lookup act as a single-record
        /// processor.
        /// </summary>
        public bool IsSingleProcessor => MultipleMatchesFoundOption != MultipleRecordsFoundOption.ReturnAll;
        
        public string ScopeInboundPath => Name + ".Input";
        public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrMorePerSource;

        public override ObjectPath[] GetSourcePaths(NetInterpreter interpreter)
        {
            // Evaluates the bracketed parameters in the SQL text with the interpreter to find the
            // object paths the statement reads from.
            var pstr = new BracketedParameteredString(SqlStatement);
            var paths = new List<ObjectPath>();
            var pathsInSql = pstr.GetPaths(interpreter);
            foreach (var path in pathsInSql)
                // no path is also a valid result. This can happen when expressing a constant value and not a path
                if (path.Nodes.Count != 0)
                {
                    //Add a root name
                    path.Nodes.SetName(0, path.FirstNode.Meta.Name);
                    // The first node has just been renamed to its meta name, so every returned
                    // path starts at a named root.
                    paths.Add(path);
                }

            return paths.ToArray();
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            // Keeps the layout's name matching the action name, since BuildOutputLayout gives the
            // layout the action's name.
            if (Layout != null) Layout.Name = newName;

            // Both metas are built under the action name, so they are dropped and rebuilt on the
            // next read.
            _InboundMeta = _DisplayMeta = null;
        }

        public override void ActionModified(DesignerContext context)
        {
            // The base handling runs first, then the output layout is rebuilt from the current
            // SQL, and only then is DisplayMeta cleared so its Output part picks up the new
            // layout.
            base.ActionModified(context);
            BuildOutputLayout(context);
            _DisplayMeta = null;
            _DetachedParameters = null;
        }

        public void BuildOutputLayout(DesignerContext context)
        {
            try
            {
                // Builds the result layout from the connection description and the raw
                // SqlStatement. If building throws, the exception is caught and Layout keeps its
                // previous value.
                var layoutBuilder = new SqlQueryLayoutBuider(DbInfo, SqlStatement);
                var layout = (SqlQueryLayout) layoutBuilder.Build(context);
                layout.Name = Name;
                Layout = layout;
            }
            catch (Exception)
            {
                
            }
        }

        private string GetResolvedSQLStatement(string sqlCommandStatement)
        {
            // Blank input gives null instead of a formatted string.
            if (string.IsNullOrWhiteSpace(sqlCommandStatement)) return null;

            var pstr = new ParameteredString(sqlCommandStatement);
            // One argument per parsed parameter, each set to the text "0", then substituted into
            // the format string by string.Format.
            var paramsList = new object[pstr.Parameters.Length];

            for (var i = 0; i < paramsList.Length; i++)
            {
                paramsList[i] = "0"; // Try with dummy value, true provider tokens are may not be supported.
            }

            return string.Format(pstr.FormatStatement, paramsList);
        }

        public MetaObject BuildInboundMeta()
        {
            // The meta is named after the action and holds one String element per parameter name.
            // It stays empty when SqlStatement is null or empty.
            var metaObject = new MetaObject(Name);

            if (!string.IsNullOrEmpty(SqlStatement))
            {
                var pstr = new ParameteredString(SqlStatement);
                FormatStatement = pstr.FormatStatement;

                // The Contains check skips a parameter name already added, so a name used twice in
                // the SQL gives only one element.
                foreach (var param in pstr.Parameters)
                    if (!metaObject.Elements.Contains(param))
                        metaObject.Elements.Add(new MetaElement(param, DataType.String));
            }

            return metaObject;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return null;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Missing SQL is only a warning; the checks below still run.
            if (string.IsNullOrEmpty(SqlStatement))
            {
                verifier.AddMessage(name, Localizable.Messages.SQLStatementIsNotSpecified.Text, MessageType.Warning);
            }

            verifier.VerifyParameteredString(name, SqlStatement, nameof(SqlStatement));

            // Only None or Static caching is accepted. The load-type check is an else branch, so
            // it runs only when the cache type passes, and then it requires LoadOnFirstUse.
            if (CacheType is not LookupCacheType.None and not LookupCacheType.Static)
            {
                verifier.AddMessage(name,
                    string.Format(
                        Localizable.Messages.InvalidLookupCacheTypeP0_OnlyStaticCacheIsAllowedForSQLLookup.Text,
                        CacheType), MessageType.Warning);
            }
            else if (LoadType != LookupCacheLoadType.LoadOnFirstUse)
            {
                verifier.AddMessage(name,
                    string.Format(Localizable.Messages.InvalidCacheLoadTypeP0_OnlyCacheAfterFirstUseIsAllowed.Text,
                        LoadType),
                    MessageType.Warning);
            }

            if (OutboundMeta == null) return;

            // A detached lookup returns a single value, so its output must have exactly one
            // column.
            if (IsDetached)
                if (OutboundMeta == null || OutboundMeta.Elements.Count != 1)
                {
                    verifier.AddMessage(name,
                        string.Format(
                            Localizable.Messages
                                .DetachedSQLLookupMayReturnOnlyOneElement_P0ReturnsP1.Text,
                            name, OutboundMeta.Elements.Count), MessageType.Warning);
                }

            // The lookup has nothing to match on unless the SQL names at least one parameter.
            if (InboundMeta == null || InboundMeta.Elements.Count == 0)
                verifier.AddMessage(name,
                    Localizable.Messages.SQLStatementLookupMustSpecifyAtLeastOneInputElement.Text,
                    MessageType.Warning);

            // Assigning a default value for an unmapped key needs a single target column, so more
            // than one output column is warned about.
            if (UnmappedValueOption == UnmappedValueOption.SetToDefault && OutboundMeta.Elements.Count != 1)
                verifier.AddMessage(name,
                    Localizable.Messages
                        .AssignThisValueOptionIsValidOnlyForLookupsWithASingleColumnOutput.Text,
                    MessageType.Warning);
        }
    }
}
