using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Loads each batch into Oracle with SQL*Loader: the batch is written to a comma-delimited file,
    /// a control file names the table and columns, and sqlldr (found on the PATH) reads the
    /// credentials from a parameter file so they never appear on its command line.
    /// </summary>
    internal class TableWriterOracleSqlLoader : TableWriterWithBulkDataContainer
    {
        public TableWriterOracleSqlLoader(TableWriterContext context) : base(context)
        {
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadDataContainerDelimitedFile(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            var dataFile = (BulkLoadDataContainerDelimitedFile)file;
            var controlFile = Path.ChangeExtension(dataFile.FilePath, ".ctl");
            var parameterFile = Path.ChangeExtension(dataFile.FilePath, ".par");

            try
            {
                File.WriteAllText(controlFile, BuildControlFile(dataFile));
                File.WriteAllText(parameterFile, BuildParameterFile(controlFile));

                var startInfo = new ProcessStartInfo("sqlldr", $"parfile=\"{parameterFile}\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };

                using var process = Process.Start(startInfo);
                var output = process.StandardOutput.ReadToEnd();
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();

                // sqlldr exits with 0 on success and 2 when some rows were rejected to the bad
                // file; any other code means the load failed.
                if (process.ExitCode != 0 && process.ExitCode != 2)
                {
                    throw new DbProviderException(string.Format(Messages.ErrorExecutingBulkInsert_P0.Text, string.IsNullOrWhiteSpace(error) ? output : error));
                }

                TraceWriter.WriteRecordTrace(TraceEvent.BatchInserted, DbLayout.Name,
                    Messages.BatchInsertExecuted_CountP0_SQLP1.Text, dataFile.WrittenCount, output);
            }
            catch (Exception e) when (e is not DbProviderException)
            {
                throw new DbProviderException(string.Format(Messages.ErrorExecutingBulkInsert_P0.Text, e.Message), e);
            }
            finally
            {
                File.Delete(controlFile);
                File.Delete(parameterFile);
            }
        }

        private string BuildControlFile(BulkLoadDataContainerDelimitedFile dataFile)
        {
            var columns = dataFile.DelimitedLayout.Fields
                .Cast<FileField>()
                .Where(item => item.IsWritable && (WriterContext.FieldFilter is null || WriterContext.FieldFilter(item)))
                .Select(item => Provider.BuildColumnName(item.Header))
                .ToDelimitedString(",\n");

            var sb = new StringBuilder();
            sb.AppendLine("LOAD DATA");
            sb.AppendLine($"INFILE '{dataFile.FilePath}'");
            sb.AppendLine($"APPEND INTO TABLE {WriterContext.TableName}");
            sb.AppendLine("FIELDS TERMINATED BY ',' OPTIONALLY ENCLOSED BY '\"'");
            sb.AppendLine("TRAILING NULLCOLS");
            sb.AppendLine($"({columns})");
            return sb.ToString();
        }

        private string BuildParameterFile(string controlFile)
        {
            var dbInfo = WriterContext.DbInfo;
            var sb = new StringBuilder();
            sb.AppendLine($"userid={dbInfo.User}/\"{dbInfo.Password}\"@{dbInfo.DataSource ?? dbInfo.Server}");
            sb.AppendLine($"control=\"{controlFile}\"");
            sb.AppendLine($"rows={WriterContext.BatchSize}");
            if (!string.IsNullOrEmpty(WriterContext.LogFilePath))
            {
                sb.AppendLine($"log=\"{WriterContext.LogFilePath}\"");
            }
            if (WriterContext.DirectLoad)
            {
                sb.AppendLine("direct=true");
            }
            return sb.ToString();
        }
    }
}
