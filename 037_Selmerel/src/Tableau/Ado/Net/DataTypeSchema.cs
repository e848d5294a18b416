using System.Data;
using Selmerel.Core;
using TableauType = global::Tableau.Type;

namespace Tableau.Ado.Net
{
    /// <summary>
    /// The column types an extract table takes: one row per Tableau type, with its value as SQL_TYPE
    /// and the CoreDbType name it maps to.
    /// </summary>
    public class DataTypeSchema
    {
        public static DataTable GetSchema()
        {
            var dataTable = new DataTable("DataTypes");

            dataTable.Columns.Add("TypeName", typeof(string));
            dataTable.Columns.Add("SQL_TYPE", typeof(int));
            dataTable.Columns.Add("CORE_DB_TYPE", typeof(string));

            dataTable.Rows.Add(TableauType.Integer.ToString(), (int)TableauType.Integer, CoreDbType.Int32.ToString());
            dataTable.Rows.Add(TableauType.Double.ToString(), (int)TableauType.Double, CoreDbType.Double.ToString());
            dataTable.Rows.Add(TableauType.Boolean.ToString(), (int)TableauType.Boolean, CoreDbType.Boolean.ToString());
            dataTable.Rows.Add(TableauType.Date.ToString(), (int)TableauType.Date, CoreDbType.Date.ToString());
            dataTable.Rows.Add(TableauType.DateTime.ToString(), (int)TableauType.DateTime, CoreDbType.DateTime.ToString());
            dataTable.Rows.Add(TableauType.Duration.ToString(), (int)TableauType.Duration, CoreDbType.Time.ToString());
            dataTable.Rows.Add(TableauType.CharString.ToString(), (int)TableauType.CharString, CoreDbType.VarChar.ToString());
            dataTable.Rows.Add(TableauType.UnicodeString.ToString(), (int)TableauType.UnicodeString, CoreDbType.NVarChar.ToString());

            return dataTable;
        }
    }
}
