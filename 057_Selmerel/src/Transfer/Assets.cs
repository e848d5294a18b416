/*
 * Extension helpers for generating database-backed REST CRUD flows. They choose SQL comparison
 * operators from a column's data type and build record or request-body metadata from a table's
 * columns. They also classify a CrudOperationType or DbEndpointCrudInfo so callers can tell which
 * parameters, bodies and action names a flow needs. The action-name helpers return localized
 * prefixes such as DatabaseDest.Prefix, which the action generators also use as item names.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.Transfer
{
	internal static class Assets
	{
		/// <summary>
		/// Integer, Real, Date and Boolean values are compared unquoted; every other type,
		/// including text, returns true.
		/// </summary>
		public static bool RequireQuotes(this DataType datatype)
		{
			switch (datatype)
			{
			case DataType.Integer:
			case DataType.Real:
			case DataType.Date:
				return false;
			}
			return datatype != DataType.Boolean;
		}

		/// <summary>
		/// Quoted types go through StrTypeOperator, so "=" on text becomes Like, while unquoted
		/// types get a plain comparison.
		/// </summary>
		public static SqlBinaryOperatorType GetSqlBinaryOperatorType(this DataType dataType, string operatorr = "=")
		{
			if (!dataType.RequireQuotes())
			{
				return SqlOperator(operatorr);
			}
			return StrTypeOperator(operatorr);
		}

		private static SqlBinaryOperatorType SqlOperator(string operatorr = "=")
		{
			return operatorr switch
			{
				"!=" => SqlBinaryOperatorType.NotEqual, 
				">" => SqlBinaryOperatorType.GreaterThan, 
				"<" => SqlBinaryOperatorType.LessThan, 
				">=" => SqlBinaryOperatorType.GreaterThanEqual, 
				"<=" => SqlBinaryOperatorType.LessThanOrEqual, 
				_ => SqlBinaryOperatorType.Equal, 
			};
		}

		/// <summary>
		/// Only "=" and "!=" get their own mapping; any other operator calls SqlOperator with its
		/// default, so "&gt;" on a text column maps to Equal.
		/// </summary>
		private static SqlBinaryOperatorType StrTypeOperator(string operatorr = "=")
		{
			return operatorr switch
			{
				"=" => SqlBinaryOperatorType.Like, 
				"!=" => SqlBinaryOperatorType.NotEqual, 
				_ => SqlOperator(), 
			};
		}

		public static RecordLayout ToRecordLayout(this Table table)
		{
			MetaObject meta = new MetaObject(table.Name);
			table.Columns.ForEach(delegate(TableColumn x)
			{
				meta.AddElement(x.Name, x.DataType);
			});
			return new RecordLayout(meta);
		}

		public static MetaObject GetBodyMeta(this DbEndpointCrudInfo info)
		{
			// The placeholder's first referenced object holds the body fields, and its Parent is
			// pointed back at the placeholder before any columns are added.
			MetaObject body = RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");
			body.Referenced[0].Parent = body;
			info.Table.Columns.ForEach(delegate(TableColumn column)
			{
				if (!info.UsesParamAndBody(column.Name))
				{
					body.Referenced[0].Elements.Add(new MetaElement(column.Name, column.DataType));
				}
			});
			return body;
		}

		/// <summary>
		/// Only PUT sends a column both ways: the key column travels as a request parameter, so
		/// GetBodyMeta leaves it out of the body. With no KeyColumn, a non-null column name never
		/// matches.
		/// </summary>
		public static bool UsesParamAndBody(this DbEndpointCrudInfo info, string column)
		{
			if (info.Method == RestMethod.Put)
			{
				return column == info.KeyColumn?.Name;
			}
			return false;
		}

		public static bool CanHaveRequestParams(this CrudOperationType type)
		{
			if (type != CrudOperationType.GetById && type != CrudOperationType.DeleteById)
			{
				return type == CrudOperationType.PutById;
			}
			return true;
		}

		public static bool CanHaveRequestBody(this CrudOperationType type)
		{
			if (type != CrudOperationType.Post)
			{
				return type == CrudOperationType.PutById;
			}
			return true;
		}

		/// <summary>
		/// Update and Delete get their own inbound names; every other type, including the Get
		/// types, falls back to Input_Insert.
		/// </summary>
		public static string GetDbInboundName(this CrudOperationType type)
		{
			if (type == CrudOperationType.PutById)
			{
				return "Input_Update";
			}
			if (type == CrudOperationType.DeleteById)
			{
				return "Input_Delete";
			}
			return "Input_Insert";
		}

		public static string GetPreSortFilterActionName(this CrudOperationType type)
		{
			if (type != CrudOperationType.GetAll && type != CrudOperationType.GetById)
			{
				return Localizable.FlowTemplates.DatabaseDest.Prefix;
			}
			return Localizable.FlowTemplates.DatabaseSource.Prefix;
		}

		/// <summary>
		/// When filtering or sorting is on, the query-parameter step comes before the response;
		/// otherwise the name of the database source or destination action is returned.
		/// </summary>
		public static string GetPreResponseActionName(this DbEndpointCrudInfo info)
		{
			if (!info.EnableFilter && !info.EnableSort)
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
			if (info.Crudtype != CrudOperationType.GetAll)
			{
				return info.Crudtype == CrudOperationType.GetById;
			}
			return true;
		}
	}
}
