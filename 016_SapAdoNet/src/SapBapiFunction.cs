/*
 * Wraps one SAP remote function: its parameter list, the live IRfcFunction container that values
 * are written to, and the destination it runs on. Callers fill inputs through SetValue, SetTable
 * or SetParameters, run Invoke, then read the outputs as DataTables, data objects or raw rows.
 * Each SetValue records the converted value in SentValues, so GetInputPropValue can report what
 * was sent; SetInputAndOutputParameters starts a new container and replays the inputs. After each
 * call, ProcessReturn inspects the return parameter and turns an error message into a
 * SapException. BuildSingleMeta turns the parameter list into a MetaObject tree.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using SAP.Middleware.Connector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Sap.Ado.Net
{
    public class SapBapiFunction : SapBapiFunctionInfo
    {
		#region Constants

		/// <summary>
		/// Any of these three names marks the return parameter; TYPE, ID, NUMBER and MESSAGE are
		/// the columns ProcessReturn reads from its first row.
		/// </summary>
		private const string RETURN = "RETURN";
		private const string ETRETURN = "ETRETURN";
		private const string ET_RETURN = "ET_RETURN";

		private const string TYPE = "TYPE";
		private const string ID = "ID";
		private const string NUMBER = "NUMBER";
		private const string MESSAGE = "MESSAGE";

		private const string Input = "Input";
		private const string Output = "Output";

		#endregion


		/// <summary>
		/// Holds this call's values; SetInputAndOutputParameters replaces it with a fresh
		/// container, so tables or structures fetched before then belong to the old one.
		/// </summary>
		internal IRfcFunction RfcFunction;
        internal SapDestination SapDestination;

		#region [ Property: RfcDestination]

		/// <summary>
		/// Null when no SapDestination is set, and Invoke passes it on as it is.
		/// </summary>
		internal RfcDestination RfcDestination 
		{
			get { return SapDestination?.Destination; }
		}

		#endregion

		#region [ Property: FunctionType ]

		public SapFuncType FunctionType { get; set; }

		#endregion

		#region [ Property: Parameters ]

        public SapParameterList Parameters { get; set; } = new SapParameterList();

        #endregion

        #region [ Property: TableParams ]

	    /// <summary>
	    /// These views are filtered again over Parameters on each access, so they reflect later
	    /// changes to the list.
	    /// </summary>
	    public IEnumerable<SapBapiFuncParam> TableParams => Parameters.Where(item => item.DataFormat == SapDataFormat.Table);

		#endregion

		#region [ Property: InputParams ]

		public IEnumerable<SapBapiFuncParam> InputParams => Parameters.Where(item => item.Direction == SapParamDirection.Input);

		#endregion

		#region [ Property: ReturnParam ]

		/// <summary>
		/// The first parameter in list order that has any of the three return names, or null when
		/// none exists.
		/// </summary>
		public SapBapiFuncParam ReturnParam => Parameters.FirstOrDefault(item => item.Name == RETURN || item.Name == ETRETURN || item.Name == ET_RETURN);

		#endregion

		#region [ Method: SetValue ]

		public void SetValue(string name, object value)
		{
			// The name is resolved through the parameter list; the value is sent to the container
			// by the parameter's Index and kept in SentValues under its name.
			var param = Parameters[name];
			RfcFunction.SetValue(param.Index, SentValues[param.Name] = ConvertValue(value, param.NetType));
		}

        /// <summary>
        /// Null, or a value already of netType, comes back unchanged; anything else goes through
        /// Convert.ChangeType, e.g. the int 1 for a string parameter becomes "1", and a value that
        /// cannot be converted throws.
        /// </summary>
        public object ConvertValue(object value, Type netType)
        {
            if (value == null || value.GetType() == netType)
            {
                return value;
            }

            return Convert.ChangeType(value, netType);
        }

		/// <summary>
		/// Sets all the table parameters that have a value 
		/// </summary>
		private void SetParameterValues()
		{
			// Table values are set by name without ConvertValue and are not recorded in
			// SentValues.
			foreach (var param in TableParams.Where(param => param.Value != null))
			{
				RfcFunction.SetValue(param.Name, param.Value);
			}
		}

		#endregion

		#region [ Method: Invoke ]

		public void Invoke()
		{
			try
			{
				// Table parameters held on the parameter objects are pushed into the container
				// just before the call.
				SetParameterValues();
				RfcFunction.Invoke(RfcDestination);
			}
			catch (Exception ex)
			{
				// Any failure in setting values or in the remote call is wrapped in a
				// SapException, with the original kept as the inner exception.
				throw new SapException(ex.Message, ex);
			}

			// Runs outside the try, so a SapException from an error return is not wrapped a second
			// time.
			ProcessReturn();
		}

		#endregion

		#region [ Method: SetInputAndOutputParameters, GetInputPropValue, CanRead ]

		/// <summary>
		/// Values sent to the function since the container was last reset, by parameter name.
		/// </summary>
		private readonly Dictionary<string, object> SentValues = new Dictionary<string, object>();

		/// <summary>
		/// Starts a call afresh: a new container from the function's metadata, which clears the
		/// outputs of the last call, filled with the values held on the input parameters.
		/// </summary>
		public void SetInputAndOutputParameters()
		{
			// A new container from the same metadata drops every value of the last call, and
			// SentValues is cleared to match so it does not report that call's values.
			RfcFunction = RfcFunction.Metadata.CreateFunction();
			SentValues.Clear();

			foreach (var param in InputParams.Where(param => param.Value != null))
			{
				SetValue(param.Name, param.Value);
			}
		}

		/// <summary>
		/// The value sent for the parameter, which for a changing parameter may differ from the one
		/// returned.
		/// </summary>
		public object GetInputPropValue(string name)
		{
			// Falls back to the container's current value when nothing was sent under that name.
			return SentValues.TryGetValue(name, out var value) ? value : GetValue(name);
		}

		/// <summary>
		/// Input-only and hidden parameters return nothing to read.
		/// </summary>
		public bool CanRead(SapBapiFuncParam param)
		{
			return param.Direction != SapParamDirection.Input && param.Direction != SapParamDirection.Hide;
		}

		#endregion

		#region [ Method: SetParameters ]

		public void SetParameters(IDataObject obj)
		{
			// Scalars go first, then structures, then tables; each step reads a different part of
			// obj's meta: Elements, Referenced and Children.
			SetElementParameters(obj);
			SetStructureParameters(obj);
			SetTableParameters(obj);
		}

		private void SetTableParameters(IDataObject obj)
		{
			// Child collection i of obj pairs with child meta i, whose name must be a parameter
			// name.
			for (int i = 0; i < obj.Meta.Children.Count; i++)
			{
				SetTableParameter(obj.GetChild(i), obj.Meta.GetChildAt(i).Name);
			}
		}

		private void SetElementParameters(IDataObject obj)
		{
			foreach (var element in obj.Meta.Elements)
			{
				var value = obj.GetValue(element.Name);
				SetValue(element.Name, value);
			}
		}

		private void SetStructureParameters(IDataObject obj)
		{
			for (int i = 0; i < obj.Meta.Referenced.Count; i++)
			{
				if (!obj.IsReferencedNull(i))
				{
					// Null referenced objects are skipped, and only Input or Both parameters are
					// sent.
					var param = Parameters[obj.Meta.GetReferencedAt(i).Name];
					if (param.Direction == SapParamDirection.Input || param.Direction == SapParamDirection.Both)
					{
						var structure = GetStructure(obj.GetReferenced(i), param);
						RfcFunction.SetValue(param.Index, structure);
					}
				}
			}
		}

		private void SetTableParameter(System.Collections.IEnumerable childCollection, string name)
		{
			var param = Parameters[name];
			// One structure per child object is appended to this table, and the table is then set
			// back on the parameter.
			var table = RfcFunction.GetTable(param.Index, true);

			foreach (IDataObject childObj in childCollection)
			{
				var structure = table.Metadata.LineType.CreateStructure();
				FillStructure(childObj, param, structure);
				table.Append(structure);
			}

			RfcFunction.SetValue(param.Index, table);
		}

		private IRfcStructure GetStructure(IDataObject obj, SapBapiFuncParam param)
		{
			var structure = RfcFunction.GetStructure(param.Index, true);
			FillStructure(obj, param, structure);
            return structure;
		}

		private void FillStructure(IDataObject obj, SapBapiFuncParam param, IRfcStructure structure)
		{
			// Values match by position: field i of the structure takes obj value i, converted to
			// the type of TableMetadata column i, so obj's elements must follow the structure's
			// field order.
			for (int i = 0; i < structure.ElementCount; i++)
			{
				structure.SetValue(i, ConvertValue(obj.GetValue(i), param.TableMetadata.Columns[i].Type));
			}
		}

		#endregion

		#region [ Method: GetDataTable ]

		public static DataTable GetDataTable(IRfcStructure structure, string name)
		{
			// A null structure gives an empty table that has only its name.
			if (structure == null)
			{
				return new DataTable(name);
			}

			// A structure becomes a table with one row.
			var table = CreateTable(structure.Metadata, name);
			AddDataTableRow(table, structure);
			return table;
		}

		public static DataTable GetDataTable(IRfcTable rfcTable, string name)
		{
			if (rfcTable == null)
			{
				return new DataTable(name);
			}

			var table = CreateTable(rfcTable.Metadata.LineType, name);

			foreach (var row in rfcTable)
			{
				AddDataTableRow(table, row);
			}

			return table;
		}

        private static DataTable CreateTable(RfcStructureMetadata structureMeta, string name)
        {
            var table = new DataTable { TableName = name };

            // Columns are added by name only, so they keep the DataColumn default type of string,
            // which matches the text AddDataTableRow stores.
            for (int i = 0; i < structureMeta.FieldCount; i++)
            {
                var field = structureMeta[i];
                table.Columns.Add(field.Name);
            }

            return table;
        }

        private static void AddDataTableRow(DataTable dataTable, IRfcStructure rfcRow)
        {
            DataRow row = dataTable.NewRow();

            for (int i = 0; i < rfcRow.Metadata.FieldCount; i++)
            {
                var field = rfcRow.Metadata[i];
                // Each field is read as text, whatever its SAP type.
                row[field.Name] = rfcRow.GetString(field.Name);
            }

            dataTable.Rows.Add(row);
        }

        private IEnumerable<object[]> GetTableRows(IRfcTable table)
		{
			// One array is reused for every row, so a caller that keeps a row past the next step
			// must copy it.
			object[] values = new object[table.ElementCount];

			foreach (IRfcStructure row in table)
			{
				for (int i = 0; i < values.Length; i++)
				{
					values[i] = row[i];
				}

				yield return values;
			}
		}

		#endregion

		#region [ Method: GetValue, SetValue ]

		public void SetValue(int index, object value)
		{
			// Works like the name overload, but picks the parameter by its position in the list.
			var param = Parameters[index];
			RfcFunction.SetValue(param.Index, SentValues[param.Name] = ConvertValue(value, param.NetType));
		}

		public object GetValue(int index)
		{
			// The index goes straight to the container and is not mapped through Parameters, as
			// SetValue(int) does.
			return RfcFunction.GetValue(index);
		}

		public object GetValue(string name)
		{
			return RfcFunction.GetValue(name);
		}

		#endregion

		#region [ Method: GetDataTable(int), GetDataTable(string) ]

		public DataTable GetDataTable(int index)
		{
			return GetDataTable(Parameters[index].Name);
		}

		public DataTable GetDataTable(string name)
		{
		    var dataFormat = Parameters[name].DataFormat;
		    // A structure parameter gives a one-row table; any other format is read as a table.
		    return dataFormat == SapDataFormat.Structure ? GetDataTable(RfcFunction.GetStructure(name), name) : GetDataTable(RfcFunction.GetTable(name), Parameters[name].Name);
		}

		#endregion

		#region [ Method: ProcessReturn ]

		public void ProcessReturn()
		{
			var retParam = ReturnParam;

			// If there is no return parameter, no row, or a TYPE other than "E", the check ends
			// without an error.
			if (retParam == null) return;

			var result = GetDataTable(retParam.Name);

			if (result.Rows.Count == 0) return;

			var retRow = result.Rows[0];

			// GetValueSafe yields null for a missing column, so a return without a TYPE column is
			// not treated as an error.
			if ((GetValueSafe(retRow, TYPE) as string) != "E") return;

			var id = GetValueSafe(retRow, ID) as string;
            var number = GetValueSafe(retRow, NUMBER) as string;
            // A number such as 123 becomes "(123)"; an empty or missing one adds nothing to the
            // message.
            number = string.IsNullOrEmpty(number) ? string.Empty : $"({number})";
			var message = GetValueSafe(retRow, MESSAGE);
           
            throw new SapException(string.Format(Messages.SAPErrorP0P1_MethodP2_P3.Text, id, number, Name, message));
		}

		private object GetValueSafe(DataRow row, string name)
		{
			// Returns null for a missing column instead of the exception the DataRow indexer would
			// throw.
			return row.Table.Columns.Contains(name) ? row[name] : null;
		}

		#endregion

		#region [ Method: SetTable(index), SetTable(name) ]

		public void SetTable(int index, DataTable table)
		{
			var rfcTable = RfcFunction.GetTable(index, true);
			CopyToRfcTable(table, rfcTable);			
		}

		public void SetTable(string name, DataTable table)
		{
			var rfcTable = RfcFunction.GetTable(name, true);
			CopyToRfcTable(table, rfcTable);
		}

		private static void CopyToRfcTable(DataTable table, IRfcTable rfcTable)
		{
			foreach (DataRow tableRow in table.Rows)
			{
				// Append adds an empty row, which is the last one, at RowCount - 1; columns are
				// copied into it by position, not by name.
				rfcTable.Append();
				IRfcStructure tableStructure = rfcTable[rfcTable.RowCount - 1];

				for (int i = 0; i < table.Columns.Count; i++)
				{
					tableStructure.SetValue(i, tableRow[i]);
				}
			}
		}

		private static void CopyToRfcTable(IRfcTable rfcTable, IEnumerable<IDataObject> objs)
		{
			foreach (var obj in objs)
			{
				rfcTable.Append();
				var row = rfcTable[rfcTable.RowCount - 1];

				// Only as many fields as the object's meta has elements are set, and they are set
				// by position.
				for (int i = 0; i < obj.Meta.Elements.Count; i++)
				{
					row.SetValue(i, obj.GetValue(i));
				}
			}
		}

		public void SetTable(int index, IEnumerable<IDataObject> rows)
		{
			var table = RfcFunction.GetTable(index, true);
			CopyToRfcTable(table, rows);
		}

		public void SetTable(string name, IEnumerable<IDataObject> rows)
		{
			var table = RfcFunction.GetTable(name, true);
			CopyToRfcTable(table, rows);
		}

		#endregion

		#region [ Method: RowCount ]

		public int RowCount(string paramName)
		{
			// Gives the row count of a table parameter in the current container.
			return RfcFunction[paramName].GetTable().RowCount;
		}

		#endregion

		#region [ Method: GetDataObjects ]

		public IEnumerable<IDataObject> GetDataObjects(int index, IMetaObject meta)
			{
				var returnTable = RfcFunction.GetTable(index);
				return BuildDataObjects(returnTable, meta);
			}

		public IEnumerable<CDataObject> GetDataObjects(string name, IMetaObject meta)
		{
			var returnTable = RfcFunction.GetTable(name);
			return BuildDataObjects(returnTable, meta);
		}

		public IDataObject GetDataObjectFromStructure(string name, IMetaObject meta)
        {
            var structure = RfcFunction.GetStructure(name);
            return BuildDataObject(structure, meta);            
		}

		private IEnumerable<CDataObject> BuildDataObjects(IRfcTable rfcTable, IMetaObject meta)
		{
            // Rows are converted lazily, as the result is enumerated.
            return rfcTable.Select(row => BuildDataObject(row, meta));			
		}

		private CDataObject BuildDataObject(IRfcStructure row, IMetaObject meta)
		{
			var obj = new CDataObject(meta);

			// Field i goes to value i of the new object, so meta must list its elements in the
			// row's field order.
			for (int i = 0; i < row.Count; i++)
			{
				var field = row[i];
				obj.SetValue(i, field.GetValue());
			}

			return obj;
		}

		#endregion

		#region [ Method: GetRows ]

		public IEnumerable<object[]> GetRows(int index)
		{
			var table = RfcFunction.GetTable(index);
			return GetTableRows(table);
		}

		public IEnumerable<object[]> GetRows(string name)
		{
			var table = RfcFunction.GetTable(name);
			return GetTableRows(table);
		}

		#endregion

		#region [ Method: BuildMetaObject ]

		public MetaObject BuildSingleMeta(string name)
		{
			// Only parameters with no parent table become top-level scalar elements;
			// BuildTableMetaObject attaches nested tables and structures.
			return BuildMetaObject(name, item => string.IsNullOrWhiteSpace(item.ParentTableParameterName));
		}

		private MetaObject BuildTableMetaObject(MetaObject meta, string parentTableParameter)
		{			
			// Picks the parameters with TableMetadata whose parent is parentTableParameter; a null
			// parent counts as the empty string, so top-level ones match the empty name passed
			// from BuildMetaObject. Recursing with each param's name attaches that parameter's own
			// nested parameters beneath it.
			foreach (var param in Parameters.Where(item => item.TableMetadata != null && (item.ParentTableParameterName ?? string.Empty).Equals(parentTableParameter)))
			{
                var tableMeta = new MetaObject(param.TableMetadata);

				// One-to-one structures become referenced objects, all others children.
				if (param.Cardinality == RelationshipCardinality.OneToOne)
				{
					meta.Referenced.Add(BuildTableMetaObject(tableMeta, param.Name));
				}
				else
				{
					meta.Children.Add(BuildTableMetaObject(tableMeta, param.Name));
				}
			}

			return meta;
		}

		private MetaObject BuildMetaObject(string name, Func<SapBapiFuncParam, bool> filter)
		{
			var meta = new MetaObject {Name = name};			

			foreach (var param in Parameters.Where(filter))
			{
				// Only scalars become elements here; table and structure parameters are left to
				// BuildTableMetaObject.
				if (param.DataFormat == SapDataFormat.Scalar)
				{
                    var element = CreateMetaElement(param);
					meta.Elements.Add(element);
				}
			}

			return BuildTableMetaObject(meta, string.Empty);			
		}

        private static MetaElement CreateMetaElement(SapBapiFuncParam param)
        {
            // Only Output parameters are readable, and only Input parameters are writable.
            return new MetaElement
            {
                Name = param.Name,
                DataType = param.DataType,
                Description = param.Description,
                CanRead = param.Direction == SapParamDirection.Output,
                CanWrite = param.Direction == SapParamDirection.Input
            };
        }

        #endregion
    }

    /// <summary>
    /// The parameter list, which callers index both by name and by position.
    /// </summary>
    public class SapParameterList : NamedObjectList<SapBapiFuncParam>
    {

    }       
}
