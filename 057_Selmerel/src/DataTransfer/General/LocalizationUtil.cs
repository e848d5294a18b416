/*
 * Exports translatable UI text to an Excel workbook for translators. GenerateExcelFile fills a
 * LocStrings with rule functions, wizard page titles and enum texts, adds one worksheet per text
 * category and saves the workbook as xlsx. Commands, controls, calendar names, messages and
 * literals are read as the new LocStrings instance already holds them. Each sheet gets a header
 * row and then one row per text. The source value goes in an even column, and the column to its
 * right is left blank for the translation. Styling is applied to each sheet only after its data
 * has been written.
 */
using System;
using System.Linq;
using System.Reflection;
using Selmerel.Core;
using Selmerel.Localization;
using GemBox.Spreadsheet;

namespace Selmerel.DataTransfer.General
{
    public class LocalizationUtil
    {
        public void GenerateExcelFile(string filePath)
        {
            // A null or empty path returns without building any data or creating a file.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            var locStrings = new LocStrings(false);
            LoadFunctionDescList(locStrings);
            LoadWizardPageList(locStrings);
            // Only functions, wizard pages and enums are loaded here. The other categories are
            // taken from whatever the new LocStrings instance holds.
            locStrings.Enums = EnumLocBuilder.Build();
            // GemBox needs its license set before the ExcelFile below is created and used.
            SpreadsheetInfo.SetLicense("GEMBOX-LICENSE-KEY");          

            var file = new ExcelFile();

            // The order of these calls sets the tab order: Functions, Enums, WizardPages, Command,
            // Control, Calendar, Message, Literals.
            AddWorksheetForLocaliseObject(LocaliseObject.Function, file, locStrings);
            AddWorksheetForLocaliseObject(LocaliseObject.Enumeration, file, locStrings);
            AddWorksheetForLocaliseObject(LocaliseObject.WizardPage, file, locStrings);
            AddWorksheetForLocaliseObject(LocaliseObject.Command, file, locStrings);
            AddWorksheetForLocaliseObject(LocaliseObject.Control, file, locStrings);
            AddWorksheetForLocaliseObject(LocaliseObject.Calendar, file, locStrings);
            AddWorksheetForLocaliseObject(LocaliseObject.Message, file, locStrings);
            AddWorksheetForLocaliseObject(LocaliseObject.Literal, file, locStrings);
            
            // SaveOptions.XlsxDefault writes xlsx format whatever extension filePath has.
            file.Save(filePath, SaveOptions.XlsxDefault);
        }

        private void LoadWizardPageList(LocStrings locStrings)
        {
            // Only attributes declared directly on a type count (inherit: false), both when
            // selecting types and when reading the attribute below.
            foreach (Type item in Localizable.GetTypesWith<PagePropertiesAttribute>(inherit: false))
            {
                var obj = new LocWizardPageDesc
                {
                    Name = item.FullName
                };
                var obj2 = (PagePropertiesAttribute)item.GetCustomAttributes(typeof(PagePropertiesAttribute), inherit: false).FirstOrDefault();
                // A page is added only when its attribute is found, so a type without one is
                // skipped rather than added with empty texts.
                if (obj2 != null)
                {
                    obj.Title = obj2.Title;
                    obj.Tooltip = obj2.Tooltip;
                    locStrings.WizardPages.Add(obj);
                }
            }
        }

        private void LoadFunctionDescList(LocStrings locStrings)
        {
            var functions = new LocFunctions();

            // Only RuleFunction entries are exported. Display fills both Name and
            // FunctionDisplayName.
            var functionDescList = JaldaLinContext.Functions.Functions
                .OfType<RulesEngine.RuleFunction>()
                .Select(x => new FunctionDesc()
                {
                    Name = x.Display,
                    Category = x.Category,
                    Class = x.ClassName,
                    Description = x.Description,
                    FunctionDisplayName = x.Display,
                    ReturnType = x.ReturnTypeText,
                    Returns = x.ReturnDescription,
                }).ToList();

            // The entries are added one by one to a new LocFunctions, which then replaces
            // locStrings.Functions completely.
            foreach (var item in functionDescList)
            {
                functions.Add(item);
            }

            locStrings.Functions = functions;
        }
        
        private void AddWorksheetForLocaliseObject(LocaliseObject localiseObject, ExcelFile excelFile, LocStrings locStrings)
        {
            // GemBox measures column width in 1/256 of a character, so the default 6400 is 25
            // characters. Functions widen to 7680 (30 characters), and messages and literals to
            // 12800 (50 characters) for longer text.
            object[] columnNames = null;
            var columnWidth = 6400;
            ExcelWorksheet excelWorksheet = null;

            // Every value passed in needs a case here, because the styling below uses the
            // worksheet that a case creates.
            switch (localiseObject)
            {
                case LocaliseObject.Enumeration:
                    // Headers come in source/translation pairs. The data writer puts sources in
                    // columns 0, 2, 4 and so on, so each translation column to their right stays
                    // empty.
                    columnNames = new object[] { "Name", "Name-Translation", "Description", "Description-Translation" };
                    excelWorksheet = excelFile.Worksheets.Add("Enums");
                    AddLocaliseObjectDataToWorksheet(LocaliseObject.Enumeration, locStrings, excelWorksheet, columnNames);
                    break;
                case LocaliseObject.Function:
                    columnNames = new object[] { "FunctionDisplayName", "FunctionDisplayName-Translation", "Description", "Description-Translation", "Returns", "Returns-Translation", "Category", "Category-Translation" };
                    excelWorksheet = excelFile.Worksheets.Add("Functions");
                    columnWidth = 7680;
                    AddLocaliseObjectDataToWorksheet(LocaliseObject.Function, locStrings, excelWorksheet, columnNames);
                    break;
                case LocaliseObject.WizardPage:
                    columnNames = new object[] { "Title", "Title-Translation", "Tooltip", "Tooltip-Translation" };
                    excelWorksheet = excelFile.Worksheets.Add("WizardPages");
                    AddLocaliseObjectDataToWorksheet(LocaliseObject.WizardPage, locStrings, excelWorksheet, columnNames);
                    break;
                case LocaliseObject.Command:
                    columnNames = new object[] { "MenuItem", "MenuItem-Translation", "Tooltip", "Tooltip-Translation" };
                    excelWorksheet = excelFile.Worksheets.Add("Command");
                    AddLocaliseObjectDataToWorksheet(LocaliseObject.Command, locStrings, excelWorksheet, columnNames);
                    break;
                case LocaliseObject.Control:
                    columnNames = new object[] { "ControlText", "ControlText-Translation" };
                    excelWorksheet = excelFile.Worksheets.Add("Control");
                    AddLocaliseObjectDataToWorksheet(LocaliseObject.Control, locStrings, excelWorksheet, columnNames);
                    break;
                case LocaliseObject.Calendar:
                    columnNames = new object[] { "Name", "Name-Translation", "ShortName", "ShortName-Translation" };
                    excelWorksheet = excelFile.Worksheets.Add("Calendar");
                    AddLocaliseObjectDataToWorksheet(LocaliseObject.Calendar, locStrings, excelWorksheet, columnNames);
                    break;
                case LocaliseObject.Message:
                    columnNames = new object[] { "Text", "Text-Translation" };
                    excelWorksheet = excelFile.Worksheets.Add("Message");
                    columnWidth = 12800;
                    AddLocaliseObjectDataToWorksheet(LocaliseObject.Message, locStrings, excelWorksheet, columnNames);
                    break;
                case LocaliseObject.Literal:
                    columnNames = new object[] { "Text", "Text-Translation" };
                    excelWorksheet = excelFile.Worksheets.Add("Literals");
                    columnWidth = 12800;
                    AddLocaliseObjectDataToWorksheet(LocaliseObject.Literal, locStrings, excelWorksheet, columnNames);
                    break;
            }

            excelWorksheet.DefaultColumnWidth = columnWidth;
            var cellStyle = new CellStyle() { WrapText = true, HorizontalAlignment = HorizontalAlignmentStyle.Left, VerticalAlignment = VerticalAlignmentStyle.Top };
            // The sheet-wide style is set before the header row style. Row 0 therefore ends up
            // centred and bold, and all other cells wrap and align top-left.
            excelWorksheet.Cells.Style = cellStyle;

            var headerCellStyle = new CellStyle();
            headerCellStyle.HorizontalAlignment = HorizontalAlignmentStyle.Center;
            headerCellStyle.VerticalAlignment = VerticalAlignmentStyle.Top;
            headerCellStyle.Font = new ExcelFont() { Weight = ExcelFont.BoldWeight };
            excelWorksheet.Rows[0].Style = headerCellStyle;
        }

        /// <summary>
        /// Writes the header row at row 0 and data from row 1 downward. columnNames must match the
        /// layout that the chosen case writes. For example, a function row puts FunctionDisplayName
        /// in column 0, Description in 2, Returns in 4 and Category in 6, which lines up with the
        /// eight function headers.
        /// </summary>
        private void AddLocaliseObjectDataToWorksheet(LocaliseObject localiseObject, 
            LocStrings locStrings, ExcelWorksheet excelWorksheet, object[] columnNames)
        {
            var rowIndex = 0;
            var columnIndex = 0;

            //Add column names
            for (columnIndex = 0; columnIndex < columnNames.Length; columnIndex++)
            {
                excelWorksheet.Cells[rowIndex, columnIndex].Value = columnNames[columnIndex];
            }

            // Data rows start directly under the header row.
            rowIndex = 1;

            switch (localiseObject)
            {
                case LocaliseObject.Enumeration:
                    // All enums are flattened into one list. Each enum item becomes a row with its
                    // Name in column 0 and its Description in column 2. The enum itself gets no
                    // row.
                    foreach (LocEnum enumItem in locStrings?.Enums)
                    {
                        foreach (LocEnumItem item in enumItem.Items)
                        {
                            columnIndex = 0;
                            excelWorksheet.Cells[rowIndex, columnIndex].Value = item.Name;
                            columnIndex += 2;
                            excelWorksheet.Cells[rowIndex, columnIndex].Value = item.Description;
                            rowIndex++;
                        }
                    }

                    break;

                case LocaliseObject.Function:
                    foreach (var item in locStrings?.Functions?.Items)
                    {
                        columnIndex = 0;
                        excelWorksheet.Cells[rowIndex, columnIndex].Value = item.FunctionDisplayName;
                        columnIndex += 2;
                        excelWorksheet.Cells[rowIndex, columnIndex].Value = item.Description;
                        columnIndex += 2;
                        excelWorksheet.Cells[rowIndex, columnIndex].Value = item.Returns;
                        columnIndex += 2;
                        excelWorksheet.Cells[rowIndex, columnIndex].Value = item.Category;

                        rowIndex++;
                    }

                    break;
                case LocaliseObject.WizardPage:
                    foreach (var item in locStrings?.WizardPages?.Items)
                    {
                        columnIndex = 0;
                        excelWorksheet.Cells[rowIndex, columnIndex].Value = item.Title;
                        columnIndex += 2;
                        excelWorksheet.Cells[rowIndex, columnIndex].Value = item.Tooltip;

                        rowIndex++;
                    }
                    break;

                case LocaliseObject.Command:
                    var commands = locStrings?.Commands;

                    if (commands != null)
                    {
                        // Rows come from the public fields of the Commands object, read by
                        // reflection. Only fields holding a LocalizableCommand write a row; other
                        // fields are skipped without advancing rowIndex. Row order follows
                        // Type.GetFields, which .NET does not guarantee to be declaration order.
                        var type = commands.GetType();

                        foreach (var item in type.GetFields())
                        {
                            var localizableCommand = type.GetField(item.Name).GetValue(commands) as LocalizableCommand;

                            if (localizableCommand != null)
                            {
                                columnIndex = 0;
                                excelWorksheet.Cells[rowIndex, columnIndex].Value = localizableCommand.MenuItemText;
                                columnIndex += 2;
                                excelWorksheet.Cells[rowIndex, columnIndex].Value = localizableCommand.TooltipText;

                                rowIndex++;
                            }
                        }
                    }

                    break;

                case LocaliseObject.Control:
                    var controls = locStrings?.Controls;

                    if (controls != null)
                    {
                        var type = controls.GetType();
                        var fieldInfos = type.GetFields();
                        object value = null;
                        // Every non-null public field value is written unchanged into column 0,
                        // whatever its type. columnIndex stays 0 for the whole loop.
                        columnIndex = 0;

                        foreach (var item in fieldInfos)
                        {
                            value = type.GetField(item.Name).GetValue(controls);

                            if (value != null)
                            {
                                excelWorksheet.Cells[rowIndex, columnIndex].Value = value;
                                rowIndex++;
                            }
                        }
                    }

                    break;

                case LocaliseObject.Calendar:
                    // Days and months share one running rowIndex. Week days fill rows first, and
                    // months continue directly under the last day.
                    var calendarWeeks = locStrings?.Calendar?.Week;
                    var calendarYears = locStrings?.Calendar?.Year;

                    if (calendarWeeks != null)
                    {
                        var type = calendarWeeks.GetType();
                        foreach (var item in type.GetFields())
                        {
                            // Each public field of Week is read as a LocDay. Its Name goes in
                            // column 0 and its ShortName in column 2.
                            var calendarDay = type.GetField(item.Name).GetValue(calendarWeeks) as LocDay;
                            columnIndex = 0;
                            excelWorksheet.Cells[rowIndex, columnIndex].Value = calendarDay.Name;
                            columnIndex += 2;
                            excelWorksheet.Cells[rowIndex, columnIndex].Value = calendarDay.ShortName;

                            rowIndex++;
                        }
                    }

                    if (calendarYears != null)
                    {
                        var type = calendarYears.GetType();

                        foreach (var item in type.GetFields())
                        {
                            // Months follow the same two-column layout, starting on the row after
                            // the last day.
                            var calendarMonth = type.GetField(item.Name).GetValue(calendarYears) as LocMonth;
                            columnIndex = 0;
                            excelWorksheet.Cells[rowIndex, columnIndex].Value = calendarMonth.Name;
                            columnIndex += 2;
                            excelWorksheet.Cells[rowIndex, columnIndex].Value = calendarMonth.ShortName;

                            rowIndex++;
                        }
                    }

                    break;

                case LocaliseObject.Message:
                    var messages = locStrings?.Messages;

                    if (messages != null)
                    {
                        var type = messages.GetType();
                        var fieldInfos = type.GetFields();
                        columnIndex = 0;

                        foreach (var item in fieldInfos)
                        {
                            // Only fields holding a LocalizableMessage give a row, and that row
                            // holds just the message Text in column 0.
                            var message = type.GetField(item.Name).GetValue(messages) as LocalizableMessage;
                            if (message != null)
                            {
                                excelWorksheet.Cells[rowIndex, columnIndex].Value = message.Text;
                                rowIndex++;
                            }
                        }
                    }

                    break;

                case LocaliseObject.Literal:
                    var literals = locStrings?.Strings;

                    if (literals != null)
                    {
                        var type = literals.GetType();
                        var fieldInfos = type.GetFields();
                        object value = null;
                        columnIndex = 0;

                        foreach (var item in fieldInfos)
                        {
                            // As with controls, every non-null field value is written unchanged
                            // into column 0, and rowIndex advances only for those values.
                            value = type.GetField(item.Name).GetValue(literals);

                            if (value != null)
                            {
                                excelWorksheet.Cells[rowIndex, columnIndex].Value = value;
                                rowIndex++;
                            }
                        }
                    }

                    break;
            }
        }
    }
}
