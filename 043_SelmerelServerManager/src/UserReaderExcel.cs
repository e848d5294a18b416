/*
 * Reads user rows from a spreadsheet into RegisterClientModel objects. The first row returned by
 * GetRows must be a header naming five columns in a fixed order: UserName, FirstName, MiddleName,
 * LastName, EmailAddress. Every later row becomes one model, read by column position. A file with
 * too few columns or a wrong header raises an exception with a localized message, and the caller
 * handles it.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.UiSupport;
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;

namespace Selmerel.ServerManager
{
    public class UserReaderExcel
    {
        private readonly string FilePath;
        public UserReaderExcel(string filePath)
        {
            FilePath = filePath;
        }

        public IEnumerable<RegisterClientModel> ReadFromExcel()
        {
            bool firstRow = true;
            var clients = new List<RegisterClientModel>();
            var excelFile = new SelmerelExcelFile(this.FilePath);
            excelFile.Load(null);
            // A file with fewer than five columns is rejected before any row is read.
            if (excelFile.GetNumberOfColumns(50) < 5)
                throw new Exception(Messages.UserExcelFile.Text);

            foreach (ExcelRow row in excelFile.GetRows(0, true))
            {
                if (firstRow)
                {
                    // Only the header row is checked. Data rows are not validated here, so blank
                    // cells become null fields that the importer checks later.
                    if(!VerifyExcelUserObjects(row))
                    {
                        throw new Exception(Messages.ExcelColumnIsNotCorrectFormat.Text);
                    }
                    firstRow = false;
                }
                else
                {

                    var client = MakeUserObject(row);
                    clients.Add(client);
                }
            }
            return clients;
        }

        private bool VerifyExcelUserObjects(ExcelRow row)
        {
            return CompareColumns(row.Cells[0].Value.ToString(), "UserName") &&
                CompareColumns(row.Cells[1].Value.ToString(), "FirstName") &&
                CompareColumns(row.Cells[2].Value.ToString(), "MiddleName") &&
                CompareColumns(row.Cells[3].Value.ToString(), "LastName") &&
                CompareColumns(row.Cells[4].Value.ToString(), "EmailAddress");
        }

        private bool CompareColumns(string col1, string col2)
        {
            // Spaces are removed and case is ignored, so "Email Address" and "emailaddress" both
            // match "EmailAddress".
            return col1.Replace(" ", "").Trim().Equals(col2, StringComparison.OrdinalIgnoreCase);
        }

        private RegisterClientModel MakeUserObject(ExcelRow row)
        {
            return new RegisterClientModel()
            {
                UserName = row.Cells[0]?.Value?.ToString(),
                FirstName = row.Cells[1]?.Value?.ToString(),
                MiddleName = row.Cells[2]?.Value?.ToString(),
                LastName = row.Cells[3]?.Value?.ToString(),
                Email = row.Cells[4]?.Value?.ToString()

            };
        }
    }
}
