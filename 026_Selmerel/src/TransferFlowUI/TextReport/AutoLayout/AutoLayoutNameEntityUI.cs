using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AutoLayout;
using Newtonsoft.Json;
using System.IO;

namespace Selmerel.TransferFlowUI.TextReport.AutoLayout;

public class AutoLayoutNameEntityUI : AsyncTaskProgressReporter, IAutoLayoutCreate
{
    #region Properties
    /// <summary>
    /// Gets or sets holds the info like Pages, regions 
    /// </summary>
    public int Pages { get; set; }
    public int TableNo { get; set; }
    public bool IsAGLRunningInnerMethods { get; set; }
    private AutoLayoutStartPositionProperties AutoLayoutStartPositionInstance = new();

    /// <summary>
    /// Reset all values of nameValueParameter
    /// </summary>
    /// <param name="lines">pdf to text lines.</param>
    /// <param name="tabularLines">Lines that are  of  table data region.</param>
    /// <param name="removeBlankLine">Flag that defines whether should remove blank lines.</param>
    /// <param name="hasLastPageBreak">Flag that defines whether there is last page break line.</param>
    /// <param name="breakLinePageIndex">Last break page line no.</param>
    public void ReSetNameValueParameter(ReportLine[] lines, Dictionary<int, List<int>> tabularLines, bool removeBlankLine, bool hasLastPageBreak, int breakLinePageIndex)
    {
        ReInitilize();
        SetNonTabularLinesRegion(lines, tabularLines);
        HandleRemoveBlankLines(removeBlankLine, hasLastPageBreak, breakLinePageIndex);
    }

    /// <summary>
    /// Gets or sets lines that are not of table data region.
    /// </summary>
    List<string> NonTabularlines { get; set; } = new List<string>();
    /// <summary>
    /// Gets or sets line no corresponding to lines that are not of table region.
    /// </summary>
    public List<int> NonTabularLineIndex { get; set; } = new List<int>();
    /// <summary>Gets or sets page break lines.</summary>
    public List<int> BreakLinePages { get; set; } = new List<int>();
    /// <summary>Gets or sets lines that are of table data region.</summary>
    public List<int> TableLines { get; set; } = new List<int>();
    /// <summary>Gets or sets a collection of Column Range. </summary>
    public List<FieldRange> Ranges { get; set; } = new List<FieldRange>();
    /// <summary>Gets or sets name - value region lines that matches with text ""before table pattern.""</summary>
    public List<string> NameValueDataRegionPatternLines { get; set; } = new List<string>();

    #endregion

    /// <summary>
    /// Reinitialize all the variables with new value
    /// </summary>
    public void ReInitilize()
    {
        Pages = 0;
        TableNo = 0;
        NonTabularlines = new List<string>();
        NonTabularLineIndex = new List<int>();
        BreakLinePages = new List<int>();
        TableLines = new List<int>();
        Ranges = new List<FieldRange>();
        IsAGLRunningInnerMethods = true;
        NameValueDataRegionPatternLines = new();
    }

    /// <summary>
    /// Creates a temp file with all the non tabular lines.
    /// </summary>
    public string CreateListTextFile(string sourceFile)
    {
        sourceFile = TempFileManager.GetTempFileName(FilePath.GetFileNameWithoutExtension(sourceFile));

        using System.IO.TextWriter tw = new StreamWriter(sourceFile);

        foreach (var str in NonTabularlines)
        {
            tw.WriteLine(str);
        }

        tw.Close();

        return sourceFile;
    }

    /// <summary>
    /// Converts PDF to Json format
    /// </summary>
    /// <param name="filePath">file path.</param>
    /// <param name="token">cancellation token source</param>
    /// <returns>Returns json file path.</returns>
    public string PdfToJson(string filePath, CancellationTokenSource token)
    {
        string source = filePath;

        string destination = TempFileManager.GetTempFileName(Path.GetFileNameWithoutExtension(source));

        var sourceFile = CreateListTextFile(source);

        if (!File.Exists(destination))
        {
            var scriptHelper = new AutoLayoutScriptRunHelper(sourceFile, destination,
                                                                      PythonScriptType.NameEntity, token);

            scriptHelper.ConvertFile();
        }

        return destination;
    }

    /// <summary>
    /// Gets the AGL name value json file.
    /// </summary>
    /// <param name="filepath">file path.</param>
    /// <param name="token">cancellation token source</param>
    /// <returns>Returns the pdf document entity</returns>
    public PdfEntityDoc GetAGLNameValueJSONFile(string filepath, CancellationTokenSource token)
    {
        var intPdfDoc = new PdfEntityDoc();

        var jsonFilePath = PdfToJson(filepath, token);

        try
        {
            using (var fs = new FileStream(jsonFilePath, System.IO.FileMode.Open))
            {
                using (var sr = new System.IO.StreamReader(fs))
                {
                    using (var reader = new JsonTextReader(sr))
                    {
                        var serializer = new JsonSerializer();

                        intPdfDoc = serializer.Deserialize(reader, typeof(PdfEntityDoc)) as PdfEntityDoc;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"{ex.Message}");
        }

        return intPdfDoc;

    }

    /// <summary>
    /// Sets the  non tabular lines region.
    /// </summary>
    /// <param name="lines">text lines in string format.</param>
    /// <param name="tabularLines">table data region lines.</param>
    public void SetNonTabularLinesRegion(ReportLine[] lines, Dictionary<int, List<int>> tabularLines)
    {
        if (tabularLines.Keys.Count != 00)
        {
            SetTableLines(tabularLines);
        }

        for (int line = 0; line < lines.Length; line++)
        {
            if (lines[line].IsPageBreak)
            {
                BreakLinePages.Add(line);
            }

            if (!TableLines.Contains(line))
            {
                SetNonTabularLines(lines, line);
            }
        }
    }

    /// <summary>
    /// Filter non tabular lines
    /// </summary>
    /// <param name="lines">text lines in string format.</param>
    /// <param name="line">index of text line.</param>
    public void SetNonTabularLines(ReportLine[] lines, int line)
    {
        NonTabularlines.Add(lines[line].Text);
        NonTabularLineIndex.Add(line);
    }

    /// <summary>
    /// Sets the table lines.
    /// </summary>
    /// <param name="tabularLines">table data region lines.</param>
    public void SetTableLines(Dictionary<int, List<int>> tabularLines)
    {
        foreach (var key in tabularLines.Keys)
        {
            foreach (var line_no in tabularLines[key])
            {
                TableLines.Add(line_no);
            }
        }
    }

    /// <summary>
    /// Handles the remove blank lines.
    /// </summary>
    /// <param name="removeBlankLine">Flag that defines whether should remove blank lines.</param>
    /// <param name="hasLastPageBreak">Flag that defines whether there is last page break line.</param>
    /// <param name="breakLinePageIndex">Last break page line no.</param>
    public void HandleRemoveBlankLines(bool removeBlankLine, bool hasLastPageBreak, int breakLinePageIndex)
    {
        if (removeBlankLine || !hasLastPageBreak)
        {
            BreakLinePages.Add(breakLinePageIndex);
        }
    }

    /// <summary>
    /// Sets the field ranges information.
    /// </summary>
    /// <param name="startLineNo">report start line.</param>
    /// <param name="tableRegionLine">table region.</param>
    /// <param name="value">text value.</param>
    /// <param name="currentLineNo">current line no.</param>
    /// <param name="lineText">text line.</param>
    /// <returns>Returns line number.</returns>
    public int SetFieldRangesInformation(int startLineNo, int tableRegionLine, string value, int currentLineNo, string lineText)
    {
        var startPosition = 0; var endPosition = 0;

        // Maps a position in the non-table list back to a layout-relative row by removing the
        // report start, the pages already counted and the table rows. For example, index 40 with
        // start 10, 1 page and 5 table rows gives row 24.
        var lineNo = NonTabularLineIndex[currentLineNo] - startLineNo - Pages - tableRegionLine;

        startPosition = FieldStartAndEndPosition(value, lineText, startPosition, out endPosition);

        FieldRange fieldRange = new(lineNo, startPosition, lineNo, endPosition);

        Ranges.Add(fieldRange);

        return lineNo;
    }

    /// <summary>
    /// Field start position on each line.
    /// </summary>
    /// <param name="value">text value.</param>
    /// <param name="lineText">text line.</param>
    /// <param name="startAt">starting position.</param>
    /// <param name="endPosition">ending position.</param>
    /// <returns>
    /// Returns column no.
    /// </returns>
    private int FieldStartAndEndPosition(string value, string lineText, int startAt, out int endPosition)
    {
        // The start comes from the first word of the value and the end from its last word, so a
        // value of several words spans from the first word's start to the last word's end.
        startAt = FindStartEntityPosition(value.Trim(), lineText);

        endPosition = FindEndEntityPosition(value.Trim().Split(' ').Last(), lineText);

        // Negative columns are made positive so that the swap below and the range built from them
        // work on magnitudes.
        if (startAt < 0)
            startAt *= -1;

        if (endPosition < 0)
            endPosition *= -1;

        // The two ends are swapped when needed, so the returned start is never greater than
        // endPosition.
        if (startAt > endPosition)
        {
            var tempValue = startAt;

            startAt = endPosition;

            endPosition = tempValue;

        }

        return startAt;
    }

    /// <summary>
    /// Find the start position of entity in lines.
    /// </summary>
    /// <param name="v">text to find.</param>
    /// <param name="lineText">text line.</param>
    /// <returns></returns>
    private int FindStartEntityPosition(string v, string lineText)
    {
        string a = v;

        a = a.Split(' ').First();

        // GetEntityCol returns the column of the word's last character, counted from 1, so this
        // gives the word's first column. For example, "Total" ending at column 12 starts at 12 - 5
        // + 1 = 8.
        return GetEntityCol(lineText, a) - a.Length + 1;
    }

    /// <summary>
    /// Find the ending position of entity in lines.
    /// </summary>
    /// <param name="v">text to find.</param>
    /// <param name="lineText">text line.</param>
    /// <returns></returns>
    private int FindEndEntityPosition(string v, string lineText)
    {

        string a = v;

        return GetEntityCol(lineText, a);
    }

    /// <summary>
    /// Gets the position of entity in lines.
    /// </summary>
    /// <param name="lineText">text line.</param>
    /// <param name="word">word or text.</param>
    /// <returns>Returns the position of text in word.</returns> 
    private int GetEntityCol(string lineText, string word)
    {
        int wordLength = word.Length;

        int position = 0;

        int positionCounter = 0;

        var str = lineText;

        // On a mismatch, matching restarts one character after where the partial match began.
        for (int i = 0; i < str.Length; positionCounter++, i++)
        {
            // An empty word makes word[position] throw here whenever the line is not empty.
            if (str[i] == word[position])
            {
                position++;

                if (position < wordLength)
                {
                    continue;
                }

                break;
            }

            i -= position;
            positionCounter -= position;
            position = 0;
        }

        // On a full match, positionCounter stops at the index of the word's last character. When
        // there is no match, 1 is returned, which the callers treat as a real column.
        if (wordLength == position)
        {
            return positionCounter;
        }

        // Also reached for an empty line with an empty word, because the loop never runs and
        // position stays 0.
        return 1;
    }

    /// <summary>
    /// Converts int datatype to string.
    /// </summary>
    /// <param name="length">position value.</param>
    /// <returns>returns string with empty spaces that equals to length of each enitity.</returns>
    private string IntToStringSpaces(int length)
    {
        string s = string.Empty;

        if (length < 0)
        {
            length *= -1;
        }

        for (int i = 0; i < length; i++)
        {
            s += " ";
        }

        return s;
    }

    /// <summary>
    /// Gets value of prceding string.
    /// </summary>
    /// <param name="lineText">text line.</param>
    /// <returns>returns the preceding string value</returns>
    public string GetPatternText(string lineText)
    {
        // Split() with no arguments splits on any whitespace. Trimming first keeps wordList[0]
        // from being empty unless the line is blank.
        string[] wordList = lineText.Trim().Split();

        var range = GetEntityCol(lineText, wordList[0]) - wordList[0].Length + 1;

        // The first word is padded with as many spaces as its start column, which keeps its
        // horizontal place in the pattern text.
        return IntToStringSpaces(range) + wordList[0];
    }

    /// <summary>
    /// Adds values to the  AGL name value data fields.
    /// </summary>
    /// <param name="ranges">Collection of  Column Ranges.</param>
    /// <param name="report"> document that contains the UI information.</param>
    /// <param name="currentLayout"> region currently selected.</param>
    /// <param name="lines">report lines.</param>
    public void AddTableEnitityDataField(List<FieldRange> ranges, UdDocument report, ReportLayout currentLayout, ReportLine[] lines)
    {
        // The order matters: fields are created from the ranges first, then their positions are
        // refined, names are set, and only then are FollowString preceding strings turned into
        // regular expressions.
        report.AutoCreateEntityFields(lines, currentLayout, ranges, IsAGLRunningInnerMethods);

        UpdateStartPosition(currentLayout, lines);

        report.AutoDetermineFieldNames(lines, currentLayout, IsAGLRunningInnerMethods);

        UseRegularExpressionForWhiteSpaces(currentLayout);
    }

    /// <summary>
    /// Adds the name value fields.
    /// </summary>
    /// <param name="report">document that contains the UI information.</param>
    /// <param name="currentLayout">region currently selected.</param>
    /// <param name="lines">report lines.</param>
    /// <param name="isBeforeTable">bool flag that defines whether the name value data before table was detected.</param>
    public void AddNameValueFields(UdDocument report, ReportLayout currentLayout, ReportLine[] lines, bool isBeforeTable)
    {
        AddTableEnitityDataField(Ranges, report, currentLayout, lines);

        // Ranges is cleared after each table so that the next group of fields starts empty.
        // TableNo and Pages feed the row offset in SetFieldRangesInformation.
        Ranges.Clear();

        TableNo++;

        if (isBeforeTable)
        {
            Pages++;
        }
    }

    /// <summary>
    /// Updates the start position.
    /// </summary>
    /// <param name="layout">region currently selected.</param>
    /// <param name="lines">report lines.</param>
    public void UpdateStartPosition(ReportLayout layout, ReportLine[] lines)
    {
        // The fields are copied into a list, so removing fields from layout.Fields in
        // DeleteRedundantField does not change the collection being looped over.
        var layoutFields = layout.Fields.Cast<ReportLayoutField>().ToList();

        foreach (var field in layoutFields)
        {
            var lineNo = layout.autoLayoutFields.StartingLineNumber + field.StartLine;

            var lineText = lines[lineNo].Text;

            // A separator to the left of the value means its label sits on the same line, so the
            // text on the left becomes the preceding string.
            if (AutoLayoutStartPositionInstance.ContainsSepratorOnLeft(lineText, field.StartColumn))
            {
                UseFollowStringInCurrentLine(lineText, field);
            }
            else if (AutoLayoutStartPositionInstance.ContainsSepratorOnRight(lineText, field.StartColumn + (int)field.Length))
            {
                int rightStartingPosition = 0; int rightEndingPostion = 0;

                // The value sits to the right of a trailing separator, so the field is moved to
                // that value and set as a string.
                if (AutoLayoutStartPositionInstance.IsValueOnRight(lineText, field.StartColumn + (int)field.Length, out rightStartingPosition, out rightEndingPostion))
                {
                    field.StartColumn = rightStartingPosition;

                    field.Length = rightEndingPostion;

                    field.DataType = DataType.String;

                    UseFollowStringInCurrentLine(lineText, field);
                }
                else
                {
                    // No value follows the separator, so the value is expected on the next line
                    // below the label. This reads one line past the field, which must exist in
                    // lines.
                    var nextLine = lines[layout.autoLayoutFields.StartingLineNumber + field.StartLine + 1].Text;

                    UseFollowStringInPreviousLine(layout, lineText, nextLine, field);
                }
            }

            // A field is set to Fixed when at least two fields share its name prefix and its own
            // name ends in a number after an underscore, such as "Amount_1" and "Amount_2".
            if (ContainsSimilarField(field, layoutFields.ToList()))
            {
                ChangePositionToFixed(lineText, field);
            }

            // Runs after the position type is set, so two fields with the same type, preceding
            // string and line are compared in their final state, and only the later one is
            // removed.
            DeleteRedundantField(layout, field);

        }
    }

    /// <summary>
    /// Changes the position to fixed.
    /// </summary>
    /// <param name="lineText">text line.</param>
    /// <param name="field">field currently selected.</param>
    private void ChangePositionToFixed(string lineText, ReportLayoutField field)
    {
        field.PositionType = FieldPositionType.Specified;
    }

    /// <summary>
    /// Checks for the similar field.
    /// </summary>
    /// <param name="field">field currently selected.</param>
    /// <param name="reportLayoutFields">current layout fields.</param>
    /// <returns>Returns whether the current field contains similar field.</returns>
    public bool ContainsSimilarField(ReportLayoutField field, List<ReportLayoutField> reportLayoutFields)
    {
        int counter = 0;

        // Names without an underscore are never treated as numbered duplicates.
        if (!field.Name.Contains('_'))
            return false;

        var fieldName = field.Name.Split('_');

        var lastField = fieldName[fieldName.Count() - 1];

        foreach (var layoutField in reportLayoutFields)
        {
            var name = layoutField.Name.Split('_');

            // The count includes the field itself, so a value of 2 means there is at least one
            // other field with the same prefix.
            if (lastField.All(char.IsDigit) && name[0].Equals(fieldName[0]))
                counter++;

            if (counter >= 2)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends a whitespace pattern to the preceding string of follow string fields.
    /// </summary>
    /// <param name="layout">region currently selected.</param>
    public void UseRegularExpressionForWhiteSpaces(ReportLayout layout)
    {
        var whiteSpaceLayoutFields = layout.Fields.Cast<ReportLayoutField>().Where(e_field => e_field.PositionType.Equals(FieldPositionType.FollowString));

        foreach (var field in whiteSpaceLayoutFields)
        {
            // This must run only once per field, because each call appends another \s* to the
            // preceding string.
            field.PrecedingString += @"\s*";

            field.RegularExpressionMatch = true;
        }
    }

    /// <summary>
    /// Deletes the redundant field.
    /// </summary>
    /// <param name="layout">region currently selected.</param>
    /// <param name="field">field currently selected.</param>
    private void DeleteRedundantField(ReportLayout layout, ReportLayoutField field)
    {
        if (layout.Fields.Cast<ReportLayoutField>().Any(layoutField => layoutField != field &&
                                                                      layoutField.PositionType == field.PositionType &&
                                                                      layoutField.PrecedingString == field.PrecedingString &&
                                                                      layoutField.StartLine == field.StartLine))
        {
            layout.Fields.Remove(field.Name);
        }
    }

    /// <summary>
    /// uses the following string of current line to assign the precending string.
    /// </summary>
    /// <param name="lineText">text line.</param>
    /// <param name="field">Field currently selected.</param>
    private void UseFollowStringInCurrentLine(string lineText, ReportLayoutField field)
    {
        var key = AutoLayoutStartPositionInstance.GetKeyFromLeft(lineText, field.StartColumn);

        // A key made only of spaces gives no label, so the field keeps its current position type.
        if (!key.AreAllEqual(' '))
        {
            // "$" is handled before the brackets are escaped. HandleDollarKeyCase adds the \s*\$
            // suffix, and running it after bracket escaping would reorder what it trims.
            if (key.Contains("$"))
            {
                key = HandleDollarKeyCase(key);
            }

            if (key.Contains("(")
                || key.Contains(")")
                || key.Contains("{")
                || key.EndsWith("}")
                || key.Contains("[")
                || key.Contains("]"))
            {
                key = HandleBracketCase(key);
            }

            field.PrecedingString = key;

            field.PositionType = FieldPositionType.FollowString;
        }

    }

    /// <summary>
    /// Handles the bracket key case.
    /// </summary>
    /// <param name="key">key.</param>
    /// <returns>returns string the excapes surrounding special brackets.</returns>
    public string HandleBracketCase(string key)
    {
        if (key.Contains('('))
        {
            key = key.Replace("(", @"\(");
        }
        if (key.Contains(')'))
        {
            key = key.Replace(")", @"\)");
        }
        if (key.Contains('{'))
        {
            key = key.Replace("{", @"\{");
        }
        if (key.Contains('}'))
        {
            key = key.Replace("}", @"\}");
        }
        if (key.Contains('['))
        {
            key = key.Replace("[", @"\[");
        }
        if (key.Contains(']'))
        {
            key = key.Replace("]", @"\]");
        }
        return key;
    }

    /// <summary>
    /// Handles the dollar key case.
    /// </summary>
    /// <param name="key">key.</param>
    /// <returns>return string with \s* and an escaped dollar appended.</returns>
    public string HandleDollarKeyCase(string key)
    {
        // Every "$" is removed and one escaped "$" is put at the end, allowing spaces before it.
        // For example, "Total $" becomes "Total\s*\$".
        return key.Replace("$", "").Trim() + @"\s*\$";
    }

    /// <summary>
    /// uses the following string of next line to assign the precending string.
    /// </summary>
    /// <param name="layout">current layout selected.</param>
    /// <param name="lineText">text line.</param>
    /// <param name="nextLine">text line next to the selected text line.</param>
    /// <param name="field">field selected.</param>
    private void UseFollowStringInPreviousLine(ReportLayout layout, string lineText, string nextLine, ReportLayoutField field)
    {
        var value = AutoLayoutStartPositionInstance.GetValueFromRight(nextLine, field.StartColumn, out int startPos, true);

        if (value != null)
        {
            // The label is read from the left of the column just past the field's end on the label
            // line, while the value itself is on the next line.
            field.PrecedingString = AutoLayoutStartPositionInstance.GetKeyFromLeft(lineText, field.StartColumn + (int)field.Length + 1);

            // The field is widened to the longer value found below and never narrowed.
            if (value.Length > field.Length)
            {
                field.Length = value.Length;
            }

            field.PositionType = FieldPositionType.FollowStringFromTop;

            // The layout is given one more line when the field's value line would fall outside it.
            if (layout.LineCount == field.StartLine + 1)
            {
                layout.LineCount++;
            }
        }

    }

    /// <summary>
    /// Gets the key that follows previous line.
    /// </summary>
    /// <param name="lineText">text line.</param>
    /// <returns>returns the key that follows the next line.</returns>
    private string GetKeyThatFollowsPreviousLine(string lineText)
    {
        if (AutoLayoutStartPositionInstance.ContainsSeprator(lineText))
        {
            // idx is the first separator. The key counts only when nothing follows that separator
            // on the same line, which means the value belongs to the line below.
            int idx = lineText.IndexOf((character) => AutoLayoutStartPositionInstance.IsSeprator(character));

            if (AutoLayoutStartPositionInstance.GetValueFromRight(lineText, idx, out int startPos, false) == null)
            {
                return AutoLayoutStartPositionInstance.GetKeyFromLeft(lineText, idx);
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Extracts the key that follows previous line.
    /// </summary>
    /// <param name="lineText">text line.</param>
    /// <param name="lineNo">line no.</param>
    /// <param name="startLine">Starting report's line.</param>
    /// <returns></returns>
    public string ExtractKeyThatFollowsPreviousLine(string lineText, int lineNo, ref int startLine)
    {
        var val = GetKeyThatFollowsPreviousLine(lineText);

        // startLine holds the smallest line number seen so far that has a key whose value follows
        // on the next line.
        if (val != string.Empty && lineNo < startLine)
        {
            startLine = lineNo;
        }

        return val;
    }

    /// <summary>
    /// Determines whether the specified layout is duplicate.
    /// </summary>
    /// <param name="layout">current region selected.</param>
    /// <returns>returns the boolean bool whether the layout contains duplicate.</returns>
    public bool IsDuplicate(ReportLayout layout)
    {
        // This assumes Parent is a ReportLayout and that every sibling has a LinePattern.
        // Otherwise the cast gives null and the call throws.
        var parent = layout.Parent as ReportLayout;

        // Collection layouts are compared with their sibling children, and other layouts with the
        // parent's referenced layouts.
        if (layout.IsCollection())
        {
            return parent.Children.Cast<ReportLayout>().Any((region => region != layout && (region.Pattern as LinePattern).PatternText.Equals((layout.Pattern as LinePattern).PatternText)));
        }

        return parent.Referenced.Cast<ReportLayout>().Any(region => region != layout && (region.Pattern as LinePattern).PatternText.Equals((layout.Pattern as LinePattern).PatternText));
    }
}
