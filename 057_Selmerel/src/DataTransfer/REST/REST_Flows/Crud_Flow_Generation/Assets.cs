/*
 * Extension helpers for generating CRUD flows. They decide which data types need quoting and pick
 * SQL comparison operators to match. They turn a table into a record layout or a request-body
 * meta. They also map a CRUD operation type to whether it takes parameters or a body, to its
 * database inbound name, and to the prefix of the action that comes before filtering or the
 * response. Both body builders read the table's columns, and the database one asks
 * UsesParamAndBody whether to leave a column out.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    internal static class Assets
    {
        /// <summary>
        /// Only Integer, Real, Boolean and Decimal are treated as unquoted; every other data type
        /// counts as quoted.
        /// </summary>
        public static bool RequireQuotes(this DataType datatype)
        {
            return !(datatype == DataType.Integer ||
                     datatype == DataType.Real ||
                     datatype == DataType.Boolean ||
                     datatype == DataType.Decimal);
        }

        /// <summary>
        /// Quoted types go through StrTypeOperator and the others through SqlOperator; for example
        /// Integer with "&gt;=" gives GreaterThanEqual.
        /// </summary>
        public static SqlBinaryOperatorType GetSqlBinaryOperatorType(this DataType dataType, string operatorr = "=")
        {
            return dataType.RequireQuotes() ? StrTypeOperator(operatorr) : SqlOperator(operatorr);
        }

        /// <summary>
        /// Unrecognised operator strings, null included, fall back to Equal rather than throwing.
        /// </summary>
        private static SqlBinaryOperatorType SqlOperator(string operatorr = "=")
        {
            return operatorr switch
            {
                "=" => SqlBinaryOperatorType.Equal,
                "!=" => SqlBinaryOperatorType.NotEqual,
                ">" => SqlBinaryOperatorType.GreaterThan,
                "<" => SqlBinaryOperatorType.LessThan,
                ">=" => SqlBinaryOperatorType.GreaterThanEqual,
                "<=" => SqlBinaryOperatorType.LessThanOrEqual,
                _ => SqlBinaryOperatorType.Equal
            };
        }

        /// <summary>
        /// Only "=" and "!=" have string-specific cases; any other operator on a quoted type, such
        /// as "&gt;", resolves through SqlOperator("=") to plain Equal, not StringEqual.
        /// </summary>
        private static SqlBinaryOperatorType StrTypeOperator(string operatorr = "=")
        {
            return operatorr switch
            {
                "=" => SqlBinaryOperatorType.StringEqual,
                "!=" => SqlBinaryOperatorType.NotEqual,
                _ => SqlOperator("=")
            };
        }

        /// <summary>
        /// The meta is named after the table and gets one element per column, in column order, with
        /// each column's name and data type.
        /// </summary>
        public static RecordLayout ToRecordLayout(this Table table)
        {
            MetaObject meta = new MetaObject(table.Name);
            table.Columns.ForEach(x => meta.AddElement(x.Name, x.DataType));
            return new RecordLayout(meta);
        }

        public static MetaObject GetBodyMeta(this DbEndpointCrudInfo info)
        {
            // The placeholder is expected to hold its inner object at Referenced[0]; columns are
            // added there, and the parent link ties that inner object back to the Body wrapper.
            MetaObject body = RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");
            body.Referenced[0].Parent = body;
            
            info.Table.Columns.ForEach(column =>
            {
                // For a PUT the key column is sent as a request parameter, so it is left out of
                // the body; with columns Id and Name and key Id, the body gets only Name.
                if (UsesParamAndBody(info, column.Name))
                {
                    return;
                }
                body.Referenced[0].Elements.Add(new MetaElement(column.Name, column.DataType));
            });
            return body;
        }

        public static MetaObject GetBodyMeta(this FileEndpointCrudInfo info)
        {
            // Unlike the database variant, no column is excluded here, whatever the method.
            MetaObject body = RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");
            body.Referenced[0].Parent = body;
            
            info.Table.Columns.ForEach(column =>
            {
                body.Referenced[0].Elements.Add(new MetaElement(column.Name, column.DataType));
            });
            return body;
        }
        
        /// <summary>
        /// True only for a PUT whose key column has this name; a null KeyColumn yields null, which
        /// never equals a real column name.
        /// </summary>
        public static bool UsesParamAndBody(this DbEndpointCrudInfo info, string column)
        {
            if (info.Method == RestMethod.Put)
            {
                return column == info.KeyColumn?.Name;
            }

            return false;
        }
        
        /// <summary>
        /// Only the operations addressed by id take request parameters; Post does not.
        /// </summary>
        public static bool CanHaveRequestParams(this CrudOperationType type)
        {
            return type == CrudOperationType.GetById ||
                   type  == CrudOperationType.PutById || 
                   type  == CrudOperationType.DeleteById;
        }

        public static bool CanHaveRequestBody(this CrudOperationType type)
        {
            return type == CrudOperationType.Post || 
                   type  == CrudOperationType.PutById;
        }
        
        /// <summary>
        /// PutById maps to Input_Update and DeleteById to Input_Delete; every other type, Post and
        /// GetById included, maps to Input_Insert.
        /// </summary>
        public static string GetDbInboundName(this CrudOperationType type)
        {
            return type == CrudOperationType.PutById ? "Input_Update" : (type == CrudOperationType.DeleteById ? "Input_Delete" : "Input_Insert");
        }
        
        /// <summary>
        /// Relies on the enum's declared order: GetById and every member before it get the database
        /// source prefix, and every later member gets the database destination prefix.
        /// </summary>
        public static string GetPreSortFilterActionName(this CrudOperationType type)
        {
            return type <= CrudOperationType.GetById ? Localizable.FlowTemplates.DatabaseSource.Prefix : Localizable.FlowTemplates.DatabaseDest.Prefix;
        }
        /// <summary>
        /// When filtering or sorting is on, the response follows the query-parameter action;
        /// otherwise it follows the source or destination action chosen by the operation type.
        /// </summary>
        public static string GetPreResponseActionName(this DbEndpointCrudInfo info)
        {
            bool isQueryParamIncluded = info.EnableFilter || info.EnableSort;
            if (!isQueryParamIncluded)
            {
                return info.Crudtype.GetPreSortFilterActionName();
            }

            return Localizable.FlowTemplates.ApplyQueryParams.Prefix;
        }
        public static bool IsPost(this DbEndpointCrudInfo info)
        {
            return info.Crudtype == CrudOperationType.Post;
        }
        public static bool IsDelete(this DbEndpointCrudInfo info)
        {
            return info.Crudtype == CrudOperationType.DeleteById;
        }
        public static bool IsPut(this DbEndpointCrudInfo info)
        {
            return info.Crudtype == CrudOperationType.PutById;
        }
        public static bool IsGet(this DbEndpointCrudInfo info)
        {
            return info.Crudtype == CrudOperationType.GetById || info.Crudtype == CrudOperationType.GetById;
        }
    }
}
