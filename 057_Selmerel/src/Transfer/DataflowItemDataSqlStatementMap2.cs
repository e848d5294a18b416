/*
 * Implements the current SQL lookup action, whose layout is built by running its SQL against the
 * database description and whose input fields sit directly in that layout. BuildLayout chooses one
 * of two paths. A statement with parameters gets its format string refreshed, its result columns
 * discovered with placeholder arguments and one input field added per distinct parameter. A
 * statement without parameters is resolved against document parameters and built with lookup
 * conditions. SqlFormatStatement is shared state between UpdateParameterization and the
 * parameterized build. Verification adds checks that apply only to parameterized statements: cache
 * type, load type, conditions and parameter count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Extensions;
using Selmerel.Transfer.UiSupport;
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
    /// <summary>
    /// This is the new SQLLookup with inbound fields right off the layout. Now inbound fields can be directly edited.
    /// </summary>
    [FlowTemplateName("SQLLookup")]
    [PreviousType(typeof(DataflowItemDataSqlStatementMap), typeof(SqlStatementConverter))]
    public class DataflowItemDataSqlStatementMap2 : DataflowItemDataSqlMapWithConditions,
        IHasUnrestrictedLocalAccess, IHasFilePaths, IHasDbProviderFilter
    {
        #region Properties

        public bool NeedsRebuildingLayout { get; set; }

        public string SqlStatement { get; set; }

        /// <summary>
        /// Not serialized, so after loading it stays empty until UpdateFormatStatement or
        /// UpdateParameterization fills it from SqlStatement.
        /// </summary>
        [XmlIgnore]
        public string SqlFormatStatement { get; set; }

        [XmlIgnore] [JsonIgnore]
        public IEnumerable<DataProviderType> ProviderFilters
        {
            // Each read overwrites the provider filter on DbInfo with the supported-provider
            // filter before returning it.
            get
            {
                DbInfo.providerFilter = Selmerel.Core.Common.GetFilterForSupportedProviders();
                return DbInfo.providerFilter;
            }
        }

        /// <summary>
        /// Defaults to an empty array rather than null.
        /// </summary>
        public string[] ParameterTestValues { get; set; } = Array.Empty<string>();

        #endregion

        #region Methods

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new SqlStatementProcessor(context, this);
        }

        public override BaseLayout BuildLayout(IFlowContext context)
        {
            // IsParametered is cleared on every build and set again only by the parameterized
            // path, so the verification rules below follow the most recent build.
            IsParametered = false;

            var layout = ParameteredString.IsParameterized(SqlStatement)
                ? BuildLayoutParameterd(context)
                : BuildLayoutWithConditions(context);

            return layout;
        }

        protected virtual BaseLayout BuildLayoutWithConditions(IFlowContext context)
        {
            // Returns no layout for blank SQL.
            if (string.IsNullOrWhiteSpace(SqlStatement)) return null;

            // Document-level parameters in the SQL are resolved against an instance built from the
            // document's start meta before the statement is sent to the layout builder.
            var di = new DocumentInstance(context.DocumentContext.Document, context.DocumentContext.Document.MapStartMeta);
            string parameterizedSQL = ParameterContext.Resolve(SqlStatement, di, Name);

            var newLayout = BuildLayout(parameterizedSQL, context);
            // On a first build, with no current Layout, the new layout is returned as is;
            // otherwise AddUserFields is applied to it before it is returned.
            if (Layout == null)
                return newLayout;

            AddUserFields(newLayout);

            return newLayout;
        }

        private BaseLayout BuildLayout(string sql, IFlowContext context)
        {
            var layoutBuilder = new SqlQueryLayoutBuider(DbInfo, sql);
            var newLayout = (SqlQueryLayout) layoutBuilder.Build(context);
            // Every column the query returns is a lookup result, so none is an input and each gets
            // the Lookup role added to its existing roles.
            foreach (BaseField field in newLayout.Fields)
            {
                field.IsInput = false;
                field.FieldRoles = field.FieldRoles.Add(FieldRoles.Lookup);
            }

            return newLayout;
        }

        private BaseLayout BuildLayoutParameterd(IFlowContext context)
        {
            IsParametered = true;
            // SqlFormatStatement is checked before UpdateParameterization refreshes it, so this
            // path returns null while SqlFormatStatement is still blank.
            if (string.IsNullOrWhiteSpace(SqlStatement) || string.IsNullOrWhiteSpace(SqlFormatStatement)) return null;

            // The statement is parsed after document parameters are resolved, and its format
            // string is then stored in SqlFormatStatement.
            var pstr = GetParameteredString(context);
            UpdateParameterization(context, pstr);

            var paramsList = new object[pstr.Parameters.Length];
            for (var i = 0; i < paramsList.Length; i++)
            {
                paramsList[i] = DbInfo.GetProvider().GetParameterName("IN_" + pstr.Parameters[i]);         
            }

            for (int i = 0; i < paramsList.Length; i++)
                paramsList[i] = "0"; // Try with dummy value, true provider tokens are may not be supported.

            // The query run to discover result columns has every parameter replaced, so only its
            // shape matters here.
            var formatStatment = string.Format(SqlFormatStatement, paramsList);
            var newLayout = BuildLayout(formatStatment, context);

            // Distinct removes repeated names, so a statement using A, A and B adds two input
            // fields, not three.
            var cleanParams = pstr.Parameters.Distinct();
            foreach (var param in cleanParams)
            {
                var field = BuildParamField(param, newLayout);
                newLayout.Fields.Add(field);
            }
            
            return newLayout;
        }

        private ParameteredString GetParameteredString(IFlowContext context)
        {
            // Returns null for blank SQL; UpdateParameterization takes the format string from the
            // result it gets back.
            if (string.IsNullOrWhiteSpace(SqlStatement)) return null;
            
            var di = new DocumentInstance(context.DocumentContext.Document,
                context.DocumentContext.Document.MapStartMeta);
            string parameterizedSQL = ParameterContext.Resolve(SqlStatement, di, Name);
            
            var pstr = new ParameteredString(parameterizedSQL);
            return pstr;
        }

        public void UpdateParameterization(IFlowContext context, ParameteredString parameteredStatement = null)
        {
            IsParametered = true;
            // A caller that already parsed the statement passes it in to avoid resolving and
            // parsing it twice.
            parameteredStatement ??= GetParameteredString(context);
            SqlFormatStatement = parameteredStatement.FormatStatement;
        }

        public void UpdateFormatStatement(IFlowContext context)
        {
            if (string.IsNullOrWhiteSpace(SqlStatement))
                return;
            
            // Does nothing for blank SQL; otherwise resolves, parses and stores the format string,
            // and also sets IsParametered.
            var pstr = GetParameteredString(context);
            UpdateParameterization(context, pstr);
        }

        public override void ProcessParameters(ParameterContext context)
        {
            // The base parameters are processed first, then SqlStatement is replaced by its
            // processed text, with the action name and property name passed along for context.
            base.ProcessParameters(context);

            var paramInfo = new ParameterInfo()
            {
                ActionName = Name,
                ParameterStr = SqlStatement,
                ParameterName = nameof(SqlStatement)
            };
            SqlStatement = context.Process(paramInfo);
        }

        protected DbLayoutField BuildParamField(string param, BaseLayout layout)
        {
            // Adds "IN_" when the name clashes with a result column or lacks the prefix. For
            // example "Id" becomes "IN_Id", "IN_Id" stays "IN_Id", and "IN_Id" becomes "IN_IN_Id"
            // if the layout already has a column named "IN_Id".
            var paramName = layout.Fields.Contains(param) || !param.StartsWith("IN_")
                ? "IN_" + param
                : param;

            // Parameter fields are typed as strings and flagged as both input and output.
            var field = new DbLayoutField
            {
                Name = paramName,
                DataType = DataType.String,
                IsInput = true,
                IsOutput = true
            };

            return field;
        }

        public override ObjectPath[] GetSourcePaths(NetInterpreter interpreter)
        {
            var pstr = new BracketedParameteredString(SqlStatement);
            var paths = new List<ObjectPath>();
            var pathsInSql = pstr.GetPaths(interpreter);

            // Paths with no nodes are skipped; each remaining path gets its first node renamed to
            // that node's meta name.
            foreach (var path in pathsInSql.Where(path => path.Nodes.Count != 0))
            {
                // no path is also a valid result. This can happen when expressing a constant value and not a path
                path.Nodes.SetName(0, path.FirstNode.Meta.Name);
                paths.Add(path);
            }

            return paths.ToArray();
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            if (string.IsNullOrEmpty(SqlStatement))
            {
                verifier.AddMessage(name, Localizable.Messages.SQLStatementIsNotSpecified.Text, MessageType.Warning);
            }
        }

        protected override void VerifyParametered(string name, FlowDocumentVerifier verifier)
        {
            // These rules apply only when the last BuildLayout took the parameterized path.
            if (!IsParametered) return;

            // Dynamic-style cache types are rejected. Persisted passes this check but is warned
            // about below whenever caching is on.
            if (CacheType is not LookupCacheType.None and not LookupCacheType.Static and not LookupCacheType.Persisted)
            {
                verifier.AddMessage(name,
                    string.Format(
                        Localizable.Messages.InvalidLookupCacheTypeP0_DynamicCacheIsNotAllowedForSQLLookup
                            .Text, CacheType), MessageType.Warning);
            }

            // Lookup conditions are used only by the non-parameterized build, so any that are
            // present are reported.
            if (LookupConditions.Count > 0)
            {
                verifier.AddMessage(name,
                    Localizable.Messages.LookupConditionsAreNotAllowedWithParameteredSQLStatements.Text,
                    MessageType.Warning);
            }

            if (IsCaching)
            {
                if (LoadType == LookupCacheLoadType.LoadAtStart)
                {
                    verifier.AddMessage(name,
                        Localizable.Messages
                            .CacheLoadTypeLoadAtStartIsNotAllowedWithParameteredSQLStatements.Text,
                        MessageType.Warning);
                }

                if (CacheType == LookupCacheType.Persisted)
                {
                    verifier.AddMessage(name,
                        Localizable.Messages.PersistedCacheIsNotAllowedWithParameteredSQLStatements.Text,
                        MessageType.Warning);
                }
            }

            if (string.IsNullOrWhiteSpace(SqlStatement))
                return;

            // The parameters are counted from the stored SqlStatement as written, without
            // resolving document parameters, and compared with the layout's input field count.
            var pstr = new ParameteredString(SqlStatement);
            if (pstr.Parameters.Length != InputFields.Length)
            {
                verifier.AddMessage(name,
                    Localizable.Messages.InputFieldCountDoesNotMatchParametersInSQLStatement.Text,
                    MessageType.Warning);
            }
        }
        
    #endregion
    }
}
