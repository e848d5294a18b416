/*
 * Integration tests that run SapBapiMetadata and SapBapiFunction against a live SAP destination.
 * CreateConnection runs before each test and builds the DatabaseInfo and SapDestination that every
 * test uses; CloseConnection does nothing. Most tests pass as long as loading, invoking and
 * reading the function's tables raise no exception; their results are not asserted.
 * WriteFunctionMetadata instead writes the parameters of every function to a tab-separated file.
 */
#region References
using Selmerel.Core;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Data;
using System.IO;
using System.Linq;
#endregion

namespace Sap.Ado.Net
{
    [TestClass]
    public class SapBapiConnectorTest
    {
        private const string RFC_READ_TABLE = "RFC_READ_TABLE";
        private const string BAPI_USER_GETLIST = "BAPI_USER_GETLIST";
        private const string BAPI_PO_GET_LIST = "BAPI_PO_GET_LIST";

        public DatabaseInfo DbInfo;

		#region [ Property: Destination ]

  		public SapDestination Destination { get; private set; }

  		#endregion

        [TestInitialize]
        public void CreateConnection()
        {
             DbInfo = new DatabaseInfo
            {
               Client = "001",
               DestinationName = "RFC_TEST_1",
               Password = "<password>",
               User = "SAP*",
               SystemNumber = "00",
               SystemID = "ECC",
               Server = "sapserver.example"
            };

            Destination = new SapDestination(DbInfo);
        }

        [TestCleanup()]
        public void CloseConnection()
        {

        }


        [TestMethod()]
        public void LoadFunctions()
        {
            // Passes if the function list can be read; ToArray forces the whole sequence to be
            // read.
            SapBapiFunctionInfo[] functions = SapBapiMetadata.GetFunctionInfos(Destination).ToArray();
        }

        [TestMethod()]
        public void GetFunctionDetail()
        {
			SapBapiMetadata.GetFunction(Destination, RFC_READ_TABLE);
        }

        [TestMethod()]
        public void ExecuteTable()
        {
            var function = SapBapiMetadata.GetFunction(Destination, "SWO_QUERY_API_METHODS");
            function.Invoke();

            // Reads every table parameter after a single call, to check that each one converts to
            // a DataTable.
            foreach (var parameter in function.TableParams)
            {
                DataTable tableResult = function.GetDataTable(parameter.Name);                
            }
        }

		[TestMethod()]
		public void SelectionExpression()
		{
			var function = SapBapiMetadata.GetFunction(Destination, BAPI_USER_GETLIST);
			function.Invoke();
		}

        [TestMethod()]
        public void ImportParameter()
        {
            var function = SapBapiMetadata.GetFunction(Destination, RFC_READ_TABLE);
            // Values are set by position in InputParams order, which follows the function's
            // parameter list; if that order changes, each value lands on a different parameter.
            var parameters = function.InputParams.ToArray();
            parameters[0].Value = ",";
            parameters[2].Value = "DD02L";
            parameters[3].Value = 1;
            parameters[4].Value = 0;


            // The function is invoked again for each table parameter, so each read follows its own
            // call with the same inputs.
            foreach (var parameter in function.TableParams)
            {								
                function.Invoke();
                DataTable tableResult = function.GetDataTable(parameter.Name);
                
            }
        }

        [TestMethod()]
        public void GetAllTables()
        {
            int rowCount = 1000;  // 0 = all rows
            int skip = 0;


            var function = SapBapiMetadata.GetFunction(Destination, RFC_READ_TABLE);
            // SetValue looks each parameter up by name and converts the value to the parameter's
            // .NET type before sending it.
            function.SetValue("QUERY_TABLE", "FUPARAREF ");
            function.SetValue("ROWCOUNT", rowCount);
            function.SetValue("ROWSKIPS", skip);
            function.SetValue("DELIMITER", ",");
            function.Invoke();

            foreach( var table in function.TableParams)
            {
                DataTable tableResult = function.GetDataTable(table.Name);
            }
        }

        [TestMethod()]
        public void WriteFunctionMetadata()
        {
	        var fileName = FilePath.Combine(JaldaLinContext.Paths.TestData, "SapFuncParams.csv");
			// The old file is removed first, so each run writes a fresh one.
			FilePath.DeleteFile(fileName);

	        using (var writer = new StreamWriter(fileName))
	        {
                // The header names seven tab-separated columns; WriteParameter may add an eighth
                // that lists table column names.
                writer.WriteLine("Function\tParameter\tDesc\tDataType\tSapDataType\tTableName\tDirection");

		        foreach (var functionInfo in SapBapiMetadata.GetFunctionInfos(Destination))
		        {
			        // Each listed function is loaded in full to reach its parameters, which means
			        // one lookup per function.
			        var function = SapBapiMetadata.GetFunction(Destination, functionInfo.Name);

			        foreach (var param in function.Parameters)
			        {
				        WriteParameter(writer, function.Name, param);
			        }
		        }
	        }
        }

        private void WriteParameter(StreamWriter writer, string name, SapBapiFuncParam param)
        {
	        var line = $"{name}\t{param.Name}\t{param.Description}\t{param.DataType}\t{param.SapReturnTypeStr}\t{param.TableName}\t{param.Direction}";

	        // Only parameters that have TableMetadata get the extra field listing their column
	        // names.
	        if (param.TableMetadata != null)
	        {
		        line += "\t" + param.TableMetadata.Columns.Select(item => item.Name).ToDelimitedString();
	        }

	        writer.WriteLine(line);
        }
    } 
}
