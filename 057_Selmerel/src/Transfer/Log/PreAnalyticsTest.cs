/*
 * Collects records into an in-memory table, writes that table to a temp CSV, and runs an R script
 * that writes normality, Bptest, VIF and outlier results to four more CSVs. It then wraps those
 * results in one AObject. Add must supply records before getAObject, which reads the shared table
 * field. The five temp paths are fixed per instance, so every getAObject run reuses those same
 * files and deletes them at the end.
 */
using System;
using System.Data;
using Selmerel.Core;
using System.IO;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json.Linq;
namespace Selmerel.Transfer.Log;

[Serializable]
public class PreAnalyticsTest
{

 /// <summary>
 /// Each path comes from TempFileManager with its own prefix and a .csv extension.
 /// </summary>
 public PreAnalyticsTest()
    {
      SourceFilePath = TempFileManager.GetTempFileName("inputDataTesting", ".csv");  
      NormalityOutputPath = TempFileManager.GetTempFileName("outputNormality", ".csv");  
      BptestOutputPath = TempFileManager.GetTempFileName("outputBptest", ".csv");     
      VIFOutputPath = TempFileManager.GetTempFileName("outputVIF", ".csv");
      OutlierOutputPath = TempFileManager.GetTempFileName("outputOutlier", ".csv");
  }
 readonly string SourceFilePath;
  readonly string NormalityOutputPath;
  readonly string BptestOutputPath;
  readonly string VIFOutputPath;
  readonly string OutlierOutputPath;
  
 /// <summary>
 /// Built from the first record passed to Add, and null until then.
 /// </summary>
 DataTable table;

  internal AObject getAObject()
  {

  File.WriteAllText(SourceFilePath, Selmerel.Transfer.Server.DataTableExtensions.ToCSV(table));

  // Blocks until the script's output streams close, so the four result files are read only after
  // that.
  RunDataTestingRScript(SourceFilePath, NormalityOutputPath, BptestOutputPath, VIFOutputPath, OutlierOutputPath);

  DataTable NormalityDataTable = DataTableExtensionMethods.ConvertCSVtoDataTable(NormalityOutputPath);

  DataTable BptestDataTable = DataTableExtensionMethods.ConvertCSVtoDataTable(BptestOutputPath);

  DataTable VIFDataTable = DataTableExtensionMethods.ConvertCSVtoDataTable(VIFOutputPath);

  DataTable OutlierDataTable = DataTableExtensionMethods.ConvertCSVtoDataTable(OutlierOutputPath);

  // The result has one type with a Name column and four collection members, plus four rows in the
  // order Normality, Bp test, VIF and Outlier. The rows[0] to rows[3] indices below depend on that
  // order.
  AObject result = new AObject("Data Testing");

  NormalityDataTable.TableName = "Normality";
  AObject NormalityAObject = NormalityDataTable.ToAObject();

  BptestDataTable.TableName = "Bptest";
  AObject BptestAObject = BptestDataTable.ToAObject();

  VIFDataTable.TableName = "VIF";
  AObject VIFAObject = VIFDataTable.ToAObject();

  OutlierDataTable.TableName = "Outlier"; 
  AObject OutlierAObject = OutlierDataTable.ToAObject();

  
  AMember normalityMember = new AMember
  {
      Name = "Normality",
      typeName = "Normality",
      aType = NormalityAObject.Types[0],
      isCollection = true,
  };

  AMember bptestMember = new AMember
  {
      Name = "Bptest",
      typeName = "Bptest",
      aType = BptestAObject.Types[0],
      isCollection = true,
  };

  AMember VIFMember = new AMember
  {
      Name = "VIF",
      typeName = "VIF",
      aType = VIFAObject.Types[0],
      isCollection = true,
  };

  AMember outlierMember = new AMember
  {
      Name = "Outlier",
      typeName = "Outlier",
      aType = OutlierAObject.Types[0],
      isCollection = true,
  };


  AType type = new AType("Test Type");
  type.AddColumn("Name", DataType.String, null);
  type.members.Add(normalityMember);
  type.members.Add(bptestMember);
  type.members.Add(VIFMember);
  type.members.Add(outlierMember);

  result.Types.Add(type);

  result.AddRow(type, new object[] { "Normality" });

  // Each CSV row becomes a member row of the matching test row, with values in the column order
  // read from the file.
  for (int i = 0; i < NormalityDataTable.Rows.Count; i++)
  {
    result.rows[0].AddMember(normalityMember.aType, NormalityDataTable.Rows[i].ItemArray);
  }

  result.AddRow(type, new object[] { "Bp test" });

  for (int i = 0; i < BptestDataTable.Rows.Count; i++)
  {
    result.rows[1].AddMember(bptestMember.aType, BptestDataTable.Rows[i].ItemArray);
  }

  result.AddRow(type, new object[] { "VIF" });

  for (int i = 0; i < VIFDataTable.Rows.Count; i++)
  {
    result.rows[2].AddMember(VIFMember.aType, VIFDataTable.Rows[i].ItemArray);
  }

  result.AddRow(type, new object[] { "Outlier" });

  for (int i = 0; i < OutlierDataTable.Rows.Count; i++)
  {
    result.rows[3].AddMember(outlierMember.aType, OutlierDataTable.Rows[i].ItemArray);
  }

  // Deletion runs only after all four result files have been read and converted.
  FilePath.DeleteFile(SourceFilePath);
  FilePath.DeleteFile(NormalityOutputPath);
  FilePath.DeleteFile(BptestOutputPath);
  FilePath.DeleteFile(VIFOutputPath);
  FilePath.DeleteFile(OutlierOutputPath);

  return result;
  }

   /// <summary>
   /// Passes the script path and all five file paths as quoted arguments, so paths containing
   /// spaces stay single arguments.
   /// </summary>
   public void RunDataTestingRScript(string SourceFilePath, string NormalityOutputPath, string BptestOutputPath, string VIFOutputPath, string OutlierOutputPath)
        {

   // On Linux the name RScript is appended to the configured directory as is, so that setting
   // needs a trailing separator. On Windows a backslash is added before RScript.exe.
   string rExePath = $"{JaldaLinContext.ServerConnectPropertiesGeneral.RExeDirectory}{(JaldaLinContext.IsLinux ? "RScript" : @"\RScript.exe")}";
   // A relative path, resolved against the current directory because no WorkingDirectory is set.
   string path = Path.Combine("RScriptModels", "PreAnalyticsTesting.R");

        ProcessStartInfo start = new ProcessStartInfo(rExePath)
        {
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
        UseShellExecute = false,
        CreateNoWindow = true,
        Arguments = $"\"{path}\" \"{SourceFilePath}\" \"{NormalityOutputPath}\" \"{BptestOutputPath}\" \"{VIFOutputPath}\" \"{OutlierOutputPath}\""
        };

            Process process = new Process { StartInfo = start };
            process.Start();

            StreamReader output = process.StandardOutput;
            StreamReader error = process.StandardError;

            // stderr is drained in the background while stdout is read to the end.
            var errorTask = error.ReadToEndAsync();
            // Reading both pipes at once keeps the child from stalling on a full stderr buffer
            // while this side waits on stdout.
            string strOutput = output.ReadToEnd();

            string strError = errorTask.Result;
            // Text on stderr is treated as a failure only when the script wrote nothing to stdout;
            // otherwise it is ignored.
            if (!string.IsNullOrEmpty(strError))
            {
                if (string.IsNullOrEmpty(strOutput))
                    throw new Exception(strError);
            }
        }


  /// <summary>
  /// The first record fixes the columns: one string column per element header, so duplicate headers
  /// would throw. Later records must supply values in the same order and count.
  /// </summary>
  public void Add(RecordObject obj)
  {
    

    if(table == null)
    {
      table = new DataTable();

      foreach(BaseField field in obj.Meta.Elements)
      {
        table.Columns.Add(field.Header);
      }
    }

    table.Rows.Add(obj.GetValues().ToArray());
  }
  
}
