/*
 * Configures a step that applies filter and sort parameters to records laid out by a user-defined
 * record layout. BuildInfo copies each layout field's name and data type into LayoutInfo. The two
 * Build...Expressions methods pass that list, with the caller's generation info, to builders that
 * produce WHERE and ORDER BY SQL expressions. CreateProcessor selects a filter, sort or combined
 * processor from ApplyFilter and ApplySort.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("ApplyQueryParams")]
    public class DataflowItemDataApplyQueryParams : DataflowItemDataWithLayout, IBuildDynamicExpressions
    {
        /// <summary>
        /// Stays null until BuildInfo runs. Both expression builders read the list BuildInfo last
        /// produced, so later layout changes are not seen until BuildInfo runs again.
        /// </summary>
        private List<ExpressionParamInfo> LayoutInfo;
        
        public bool ApplyFilter { get; set; } = true;
        
        public bool ApplySort { get; set; } = true;

        public DataflowItemDataApplyQueryParams()
        {
            Layout = new RecordLayout();
        }

        public override FieldPropertyTypes[] SupportedFieldProperties =>
            new[]
            {
                FieldPropertyTypes.Name,
                FieldPropertyTypes.DataType,
                FieldPropertyTypes.DefaultValue
            };

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;
        
        public override bool SupportsTreeLayout => true;

        public SqlExpressionList BuildWhereClauseExpressions(ParamExpressionGenerationInfo info)
        {
            var configuration = new ExpressionBuilderConfiguration(Name, LayoutInfo, info);
            
            var builder = new QueryStringFilterSqlBuilder(configuration);
            return builder.Expressions;
        }

        public SqlExpressionList BuildOrderByClauseExpressions(ParamExpressionGenerationInfo info)
        {
            var configuration = new ExpressionBuilderConfiguration(Name, LayoutInfo, info);
            
            var parser = new QueryStringSortExpressionParser(configuration);
            return parser.Keys.ToSqlExpressionList();
        }
        
        public void BuildInfo()
        {
            // Starts a new list on every call, so repeated calls replace the list rather than
            // append to it; only RecordField entries are included.
            LayoutInfo = new List<ExpressionParamInfo>();

            Layout.Fields.OfType<RecordField>().ForEach(field =>
            {
                LayoutInfo.Add(new ExpressionParamInfo()
                {
                    Name = field.Name,
                    DataType = field.DataType
                });
            });
        }

        public override MetaUsage GetPathUsage(ObjectPath path) => MetaUsage.Both;

        public override bool CanAddElement(string objectPath) => true;

        /// <summary>
        /// Flat layouts are keyed by field names and tree layouts by object paths resolved against
        /// OutboundMeta; in both cases the sort direction comes from the keys.
        /// </summary>
        public KeyComparer BuildComparer(SortKeyList keys)
        {
            if (!OutboundMeta.IsTree())
            {
                return KeyComparer.Create(OutboundMeta, keys.GetFieldNames(), true, keys.GetDescending());
            }

            return KeyComparer.Create(keys.GetPaths(new ObjectPath(OutboundMeta)), true, keys.GetDescending());
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // Both flags give the combined processor and only ApplyFilter gives the filter
            // processor; every other case, including both flags false, gets the sort processor.
            if (ApplyFilter && ApplySort)
            {
                return new QueryStringFilterSortProcessor(this, context);
            }

            if (ApplyFilter)
            {
                return new QueryStringFilterProcessor(this, context);
            }

            return new QueryStringSortProcessor(this, context);
        }
    }
}
