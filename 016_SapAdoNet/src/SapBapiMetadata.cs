/*
 * Reads function metadata from an SAP system over RFC and turns it into SapBapiFunction objects.
 * GetFunctionInfos calls SWO_QUERY_API_METHODS to list API methods. GetFunction asks the
 * destination's repository for one function, wraps it with BuildFunction and adds a
 * SapBapiFuncParam per RFC parameter, attaching column metadata to table and structure parameters.
 * Private extension methods translate RFC enums into container type, direction, data format,
 * DataType and .NET type. An RFC type with no mapping throws ArgumentOutOfRangeException, which
 * GetFunction rewraps as SapException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using SAP.Middleware.Connector;
using Sap.Ado.Net.DataTypes;
using Selmerel.Localization;

namespace Sap.Ado.Net {
	public static class SapBapiMetadata {
		/// <summary>
		/// Name of the RFC function that is queried, its input flag, its result table and the
		/// result columns that CreateFunctioInfo reads.
		/// </summary>
		private const string SWO_QUERY_API_METHODS = "SWO_QUERY_API_METHODS";
		private const string WITH_TEXTS = "WITH_TEXTS";
		private const string API_METHODS = "API_METHODS";
		private const string OBJTYPE = "OBJTYPE";
		private const string METHOD = "METHOD";
		private const string METHODNAME = "METHODNAME";
		private const string DESCRIPT = "DESCRIPT";
		private const string SHORTTEXT = "SHORTTEXT";
		private const string FUNCTION = "FUNCTION";
		private const string CLASSVERB = "CLASSVERB";
		private const string APITYPE = "APITYPE";
		private const string OBJECTNAME = "OBJECTNAME";
		private const string FUNCNAME = "FUNCNAME";

		/// <summary>
		/// Select is deferred, so rows are mapped only when the caller enumerates, after this try
		/// block has returned. Errors raised while reading a row at that point are not wrapped in
		/// SapException.
		/// </summary>
		public static IEnumerable<SapBapiFunctionInfo> GetFunctionInfos(SapDestination dest) {
			try {
				var rfcFunction = dest.Destination.Repository.CreateFunction(SWO_QUERY_API_METHODS);
				// "X" is the ABAP convention for a set flag.
				rfcFunction.SetValue(WITH_TEXTS, "X");
				rfcFunction.Invoke(dest.Destination);
				var funcTable = rfcFunction.GetTable(API_METHODS);
				return funcTable.Select(CreateFunctioInfo);
			} catch (Exception ex) {
				throw new SapException(ex.Message, ex);
			}
		}

		public static SapBapiFunction GetFunction(SapDestination dest, string functionName) {
			try {
				var rfcFunction = dest.Destination.Repository.CreateFunction(functionName);
				var sapFunction = BuildFunction(dest, rfcFunction);
				// Parameters are added after BuildFunction, so the same IRfcFunction both backs
				// the result and supplies the parameter list. A parameter of an unmapped RFC type
				// throws inside CreateParameter and aborts the whole call.
				AddParameters(rfcFunction, sapFunction);
				return sapFunction;
			} catch (Exception ex) {
				throw new SapException(ex.Message, ex);
			}
		}

		private static SapBapiFunction BuildFunction(SapDestination dest, IRfcFunction rfcFunction) {
			return new SapBapiFunction {
				Name = rfcFunction.Metadata.Name,
				Description = rfcFunction.Metadata.GetDescription(),
				ContainerType = rfcFunction.Metadata.ContainerType.GetContainerType(),
				RfcFunction = rfcFunction,
				SapDestination = dest
			};
		}

		private static void AddParameters(IRfcFunction rfcFunction, SapBapiFunction func) {
            // Counts every parameter in enumeration order starting at 0, so the fourth parameter
            // gets 3.
            var index = 0;
			foreach (var rfcParam in rfcFunction) {
				var param = CreateParameter(index++, rfcParam);
				// Only TABLE and STRUCTURE parameters get TableMetadata and a TableName. Scalar
				// parameters leave both null and keep the enum's default cardinality.
				if (rfcParam.Metadata.DataType == RfcDataType.TABLE) {
					param.TableMetadata = GetTableMetadata(rfcParam);
					// The metadata table is named after the parameter, while TableName takes the
					// line type's name. The null-conditional chain leaves TableName null if any
					// step in it is null.
					param.TableName = rfcParam.GetTable()?.Metadata?.LineType?.Name;
					param.Cardinality = RelationshipCardinality.OneToMany;
				} else if (rfcParam.Metadata.DataType == RfcDataType.STRUCTURE) {
					param.TableMetadata = GetStructureMetadata(rfcParam.GetStructure().Metadata, param.Name);
					param.TableName = rfcParam.GetStructure().Metadata.Name;
					param.Cardinality = RelationshipCardinality.OneToOne;
				}
				func.Parameters.Add(param);
			}
		}

		/// <summary>
		/// Length and NetType use NucLength, the non-Unicode length, whereas the columns built in
		/// GetStructureMetadata use UcLength.
		/// </summary>
		private static SapBapiFuncParam CreateParameter(int index, IRfcParameter rfcParam) {
			return new SapBapiFuncParam {
				Name = rfcParam.Metadata.Name,
				DataType = rfcParam.Metadata.DataType.GetDataType(rfcParam.Metadata.NucLength),
				Description = rfcParam.Metadata.Documentation,
				Direction = rfcParam.Metadata.Direction.GetParamDirection(),
				DataFormat = rfcParam.Metadata.DataType.GetDataFormat(),
				SapReturnTypeStr = rfcParam.Metadata.DataType.ToString(),
				IsOptional = rfcParam.Metadata.Optional,
				Length = rfcParam.Metadata.NucLength,
				Decimal = rfcParam.Metadata.Decimals,
				NetType =rfcParam.Metadata.DataType.GetNetType(rfcParam.Metadata.NucLength),
				Index = index,
			};
		}

		private static SapBapiFunction CreateFunctioInfo(IRfcStructure row) {
			return new SapBapiFunction {
				Name = row.GetString(FUNCTION),
				MethodName = row.GetString(METHODNAME),
				Description = row.GetString(DESCRIPT),
				ApiType = row.GetString(APITYPE),
				ObjectName = row.GetString(OBJECTNAME),
				ClassVerb = row.GetString(CLASSVERB),
				ObjectType = row.GetString(OBJTYPE),
			};
		}

		/// <summary>
		/// Columns come from the table's line type, and the parameter's documentation becomes the
		/// table description.
		/// </summary>
		private static Table GetTableMetadata(IRfcParameter param) {
			var tableInfo = GetStructureMetadata(param.Metadata.ValueMetadataAsTableMetadata.LineType, param.Metadata.Name);
			tableInfo.Descriptor = new TableDescriptor { Description = param.Metadata.Documentation };
			return tableInfo;
		}

		internal static Table GetStructureMetadata(RfcStructureMetadata rfcStruct, string name) {
			var table = new Table() { Name = name };
			for (var i = 0; i < rfcStruct.FieldCount; i++) {
				var columnInfo = rfcStruct[i];

				// Fields become columns in field order. DbDataTypeName keeps the RfcDataType enum
				// name, for example CHAR.
				var column = new TableColumn {
					Name = columnInfo.Name,
					Length = columnInfo.UcLength,
					DataType = columnInfo.DataType.GetDataType(columnInfo.UcLength),
					Description = columnInfo.Documentation,
					DecimalLength = columnInfo.Decimals,
					DbDataTypeName = columnInfo.DataType.ToString(),
					Type = columnInfo.DataType.GetNetType(columnInfo.UcLength)
				};
				table.Columns.Add(column);
			}
			return table;
		}

		private static SapContainerType GetContainerType(this RfcContainerType containerType) {
			switch (containerType) {
				case RfcContainerType.STRUCTURE:
					return SapContainerType.Structure;
				case RfcContainerType.TABLE:
					return SapContainerType.Table;
				// ABAP_OBJECT containers are mapped to Table as well.
				case RfcContainerType.ABAP_OBJECT:
					return SapContainerType.Table;
				case RfcContainerType.FUNCTION:
					return SapContainerType.Function;
				default:
					throw new ArgumentOutOfRangeException("containerType");
			}
		}

		private static SapParamDirection GetParamDirection(this RfcDirection direction) {
			switch (direction) {
				case RfcDirection.IMPORT:
					return SapParamDirection.Input;
				case RfcDirection.EXPORT:
					return SapParamDirection.Output;
				case RfcDirection.CHANGING:
					return SapParamDirection.Both;
				// TABLES maps to Unknown rather than to Both.
				case RfcDirection.TABLES:
					return SapParamDirection.Unknown;
				default:
					throw new ArgumentOutOfRangeException("direction");
			}
		}

		private static SapDataFormat GetDataFormat(this RfcDataType rfcType ) {
			if (rfcType == RfcDataType.TABLE) {
				return SapDataFormat.Table;
			}
			else if (rfcType == RfcDataType.STRUCTURE) {
				return SapDataFormat.Structure;
			}
			else {
				return SapDataFormat.Scalar;
			}
		}

		/// <summary>
		/// NUM takes its .NET type from its digit count instead of from its DataType. A 25-digit
		/// NUM therefore has DataType.Real but the .NET type string.
		/// </summary>
		private static Type GetNetType(this RfcDataType rfcType, int length) {
			var type = rfcType.GetDataType(length);
			if (rfcType == RfcDataType.NUM) {
				return GetTypeForInteger(length);
			}
			return type.GetSystemType();
		}

		/// <summary>
		/// Picks a type from the digit count: up to 9 digits gives int, 10 to 19 gives long, and
		/// more than 19 gives string. For example, length 12 gives long.
		/// </summary>
		private static Type GetTypeForInteger(int length)
		{
			if (length > 19)
			{
				return typeof(string);
			}
			if (length > 9)
			{
				return typeof(long);
			}
			return typeof(int);
		}

		private static DataType GetDataType(this RfcDataType rfcType, int length) {
			switch (rfcType) {
				case RfcDataType.BCD:
				case RfcDataType.FLOAT:
					return DataType.Real;
				case RfcDataType.NUM:
					// Both NUM branches up to 19 digits give Integer; longer NUM values are
					// classed as Real.
					if (length <= 9) {
						return DataType.Integer;
					} else if (length <= 19) {
						return DataType.Integer;
					} else {
						return DataType.Real;
					}
				case RfcDataType.CHAR:
				case RfcDataType.STRING:
					return DataType.String;
				case RfcDataType.DATE:
				case RfcDataType.TIME:
				case RfcDataType.UTCLONG:
				case RfcDataType.UTCSECOND:
				case RfcDataType.UTCMINUTE:
				case RfcDataType.DTDAY:
				case RfcDataType.DTWEEK:
				case RfcDataType.DTMONTH:
				case RfcDataType.TSECOND:
				case RfcDataType.TMINUTE:
				case RfcDataType.CDAY:
					return DataType.Date;
				case RfcDataType.INT1:
				case RfcDataType.INT2:
				case RfcDataType.INT4:
				case RfcDataType.INT8:
					return DataType.Integer;
				case RfcDataType.BYTE:
				case RfcDataType.XSTRING:
					return DataType.ByteArray;
				case RfcDataType.DECF16:
				case RfcDataType.DECF34:
					return DataType.Real;
				case RfcDataType.STRUCTURE:
				case RfcDataType.TABLE:
					return DataType.Entity;
				// CLASS and every unlisted type throw, with the type name placed in a localized
				// message.
				case RfcDataType.CLASS:
				default:
					throw new ArgumentOutOfRangeException(String.Format(Localizable.Messages.UnsupportedSAPTypeP0.Text, rfcType));
			}
		}
	}
}
