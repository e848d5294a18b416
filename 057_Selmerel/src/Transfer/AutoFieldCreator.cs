/*
 * Derives field definitions for a report layout region from sample report lines. Each public entry
 * first stores its lines in Lines. AutoCreateFields also overlays every region instance into the
 * char Matrix: text that repeats in all instances survives, and columns that differ carry
 * MatrixBuilderBase.CHAR_NonRepeating. Runs of differing columns become fields, and the repeated
 * text before them becomes their labels. CreateFields then sizes, types and names each field,
 * finding names in the raw lines to the left of and above it through an int occupancy grid.
 * AssignFieldLabelsAndColumnTitles and GetFieldLabel read Matrix, so they need an earlier
 * AutoCreateFields call on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.DataProvider.ReportFile;

namespace Selmerel.Transfer
{
	internal class AutoFieldCreator
	{
		private UdDocument report;
		private ReportLayout layout;
		/// <summary>
		/// Caches IsRegionAGridRow's answer. It is never reset, so later calls on this instance
		/// reuse the first verdict even when Matrix has been rebuilt from other lines.
		/// </summary>
		private bool? _IsGridRow;
		private ReportLine[] Lines;
		/// <summary>
		/// One row per layout line and one column per character of region width. Only
		/// AutoCreateFields fills it.
		/// </summary>
		private char[,] Matrix;

		public AutoFieldCreator(UdDocument report, ReportLayout layout)
		{
			this.report = report;
			this.layout = layout;
		}

		/// <summary>
		/// Matrix must be built before GetNewFieldRanges, which scans it row by row; every field
		/// found this way spans a single line.
		/// </summary>
		public ReportLayoutField[] AutoCreateFields(ReportLine[] lines)
		{
			Lines = lines;
			Matrix = CreateMatrix();

			var fieldInfos = GetNewFieldRanges();
			var fields = CreateFields(fieldInfos);
			return fields;
		}

		/// <summary>
		/// Matrix is not built here. Each caller-supplied range gets a numbered label from
		/// Localizable.Strings.Field_P0 instead of repeated text.
		/// </summary>
		public ReportLayoutField[] AutoCreateEntityFields(ReportLine[] lines, List<FieldRange> ranges)
		{
			Lines = lines;
			var fieldInfos = GetNewEntityFieldRanges(ranges);
			var fields = CreateFields(fieldInfos);
			return fields;
		}

		private char[,] CreateMatrix()
		{
			// Multi-column regions use their narrowest column width; other regions use the longest
			// report line.
			var mInt = layout.IsMultiColumnRegion ? layout.MinColumnWidth : report.MaxLineLength;
			MatrixBuilderAutoFieldCreate matrixBuilderAutoFieldCreate = 
				new MatrixBuilderAutoFieldCreate(mInt, layout.LineCount);
			var matrix = matrixBuilderAutoFieldCreate.GetSkeletonMatrix(report, Lines);
			return matrix;
		}

		public ReportLayoutField[] AutoDetermineFieldNames(ReportLine[] lines)
		{
			Lines = lines;
			var fields = XmlConverter
				.CloneObject(layout)
				.Fields
				.Cast<ReportLayoutField>()
				.Where(field => field.CompositeComponentType == CompositeDataComponentType.None)
				.ToArray();
			var reader = new ReportArrayReader(lines);
			// Advances until the layout pattern matches at the reader's position or the lines run
			// out. GetRanges then reads the region from that position.
			while (reader.PeekLine(0) != null)
			{
				if (layout.MatchesPattern(reader))
				{
					break;
				}
				reader.ReadLine();
			}

			var region = layout.GetRanges(reader, report, true);
			var names = GetFieldNames(fields, region.FieldRanges.ToArray());
			int length = Math.Min(fields.Length, names.Length);
			// The two passes are kept apart so that every layout field with a proposed name
			// carries its index as a placeholder name before the first GetUniqueName call. Fields
			// whose proposal is blank keep their current names.
			for (int i = 0; i < length; i++)
			{
				if (!string.IsNullOrWhiteSpace(names[i]))
				{
					layout.Fields[i].Name = i.ToString();
				}
			}
			for (int i = 0; i < length; i++)
			{
				if (!string.IsNullOrWhiteSpace(names[i]))
				{
					fields[i].Name = layout.GetUniqueName(names[i]);
				}
			}
			return fields;
		}

		/// <summary>
		/// Renders each Matrix row as text, with differing columns shown as a backtick.
		/// ConditionalAttribute removes calls to it unless DEBUG is defined.
		/// </summary>
		[Conditional("DEBUG")]
		private void DebugCreateRegionLines()
		{
			var newLines = new string[layout.LineCount];
			for (int i = 0; i < layout.LineCount; i++)
			{
				int maxLineLength = layout.IsMultiColumnRegion ? layout.MinColumnWidth : report.MaxLineLength;
				var sb = new char[maxLineLength];
				for (int j = 0; j < maxLineLength; j++)
				{
					sb[j] = Matrix[i, j] == MatrixBuilderBase.CHAR_NonRepeating ? '`' : Matrix[i, j];
				}
				newLines[i] = new string(sb);
			}
		}

		/// <summary>
		/// Scans each Matrix row left to right, alternating between label text and a field. Example
		/// row "Id: ```  Qty: ``" (backtick = differing column): the first field covers columns 4–6
		/// with label "Id: ", and scanning resumes at column 8, where the next label begins.
		/// </summary>
		private FieldInfo[] GetNewFieldRanges()
		{
			var list = new List<FieldInfo>();

			for (int lineIndex = 0; lineIndex < Matrix.GetLength(0); lineIndex++)
			{
				int startAt = 0;
				while (true)
				{
					var fieldWasFound = GetFieldStart(Matrix, lineIndex, startAt);
					var startColumn = fieldWasFound.Item2;
					if (startColumn >= 0)
					{
						var endIndex = GetFieldEnd(lineIndex, startColumn);
						var range = new FieldRange(
							lineIndex, startColumn,
							lineIndex, endIndex
						);
						if (endIndex >= 0)
						{
							// endIndex was the field's inclusive last column. It now points at the
							// whitespace column after the field, and the next search starts one
							// column past that.
							endIndex++;
						}

						list.Add(new FieldInfo { Range = range, Label = fieldWasFound.Item1 });

						// -1 means the field reaches the end of the row, so nothing remains to
						// scan on this line.
						if (endIndex < 0)
						{
							break;
						}

						startAt = endIndex + 1;
					}

					if (startColumn < 0)
					{
						break;
					}
				}
			}

			return list.ToArray();
		}

		private FieldInfo[] GetNewEntityFieldRanges(List<FieldRange> ranges)
		{
			var list = new List<FieldInfo>();
			for (var i = 0; i < ranges.Count; i++)
			{
				list.Add(
					new FieldInfo
					{
						Range = ranges[i],
						Label = string.Format(Localizable.Strings.Field_P0, i)
					});
			}

			return list.ToArray();
		}

		/// <summary>
		/// Collects every character from startAt up to the first differing column as the label. It
		/// returns (null, -1) when the rest of the row has no differing column.
		/// </summary>
		private (string, int) GetFieldStart(char[,] matrix, int line, int startAt)
		{
			var startIndex = -1;
			var label = new StringBuilder();
			for (var i = startAt; i < matrix.GetLength(1); i++)
			{
				if (matrix[line, i] == MatrixBuilderBase.CHAR_NonRepeating)
				{
					startIndex = i;
					break;
				}
				label.Append(matrix[line, i]);
			}

			if (startIndex < 0) return (null, -1);

			// Pulls the start left over adjacent non-whitespace cells, so a shared prefix such as
			// "1" in "12" and "19" becomes part of the field. Those characters also stay in the
			// label.
			for (var i = startIndex - 1; i >= 0; i--)
			{
				if (!IsAcceptableFieldCharacter(line, i)) break;
				startIndex--;
			}

			return (label.ToString(), startIndex);
		}
		private bool IsAcceptableFieldCharacter(int line, int i)
		{
			var mc = Matrix[line, i];
			return !char.IsWhiteSpace(mc);
		}

		/// <summary>
		/// Returns the inclusive last column before the first repeated whitespace cell. It returns
		/// -1 when the field runs to the row end. Differing cells and non-whitespace repeated cells
		/// both count as part of the field.
		/// </summary>
		private int GetFieldEnd(int line, int startColumn)
		{
			for (int i = startColumn; i < Matrix.GetLength(1); i++)
			{
				var c = Matrix[line, i];
				if (c != MatrixBuilderBase.CHAR_NonRepeating && !IsAcceptableFieldCharacter(line, i))
				{
					if (i == startColumn) return i;
					return i - 1;
				}
			}
			return -1;
		}

		/// <summary>
		/// Treats the region as a table row when under 5% of the first Matrix row is repeated
		/// non-whitespace text. Example: width 100 with 4 such characters gives 4%, which makes it
		/// a grid; 5 characters gives 5%, which does not.
		/// </summary>
		private bool IsRegionAGridRow()
		{
			if (_IsGridRow.HasValue) return _IsGridRow.Value;
			double lineChars = 0;
			for (int i = 0; i < Matrix.GetLength(1); i++)
			{
				var c = Matrix[0, i];
				if (c != MatrixBuilderBase.CHAR_NonRepeating && !char.IsWhiteSpace(c))
				{
					lineChars++;
				}
			}
			_IsGridRow = lineChars * 100 / Matrix.GetLength(1) < 5;
			return _IsGridRow.Value;
		}

		/// <summary>
		/// Looks at up to five lines directly above the first region line, skipping lines that fall
		/// inside a range. It returns the first line accepted as a header, or null.
		/// </summary>
		private string[] GetGridColumnHeaders(ReportLayoutField[] fields, FieldRange[] fieldRanges)
		{
			var ranges = report.GetRanges(Lines, false, true).ToArray();
			var rangeLines = MatrixBuilderBase.GetRegionLines(report, Lines).SelectMany(item => item).ToArray();
			if (rangeLines.Length == 0) return null;
			if (rangeLines[0].LineIndex == 0) return null;
			for (int i = rangeLines[0].LineIndex - 1, count = 0; i >= 0 && count < 5; i--, count++)
			{
				var line = Lines[i];
				if (ranges.Any(item => item.Contains(line))) continue;
				var (recognized, headers) = IsGridHeaderLine(line, fieldRanges, fields);
				if (recognized) return headers;
			}
			return null;
		}

		/// <summary>
		/// Splits the line at the fields' start columns and rejects it unless it yields exactly one
		/// non-blank piece per field, no piece has an inner double space, no word crosses a split
		/// column, and no piece parses as a number or date.
		/// </summary>
		private (bool, string[]) IsGridHeaderLine(ReportLine line, FieldRange[] fieldRanges, ReportLayoutField[] fields)
		{
			var none = (false, (string[])null);
			if (string.IsNullOrWhiteSpace(line.Text)) return none;
			var fields2 = RmTextParsers.ParseLine(
				line, fieldRanges.Select(item => item.Start.Column).ToArray());
			if (fields2.Any(string.IsNullOrWhiteSpace) || fields2.Length != fields.Length) return none;
			if (fields2.Any(item => item.Trim().Contains("  "))) return none;
			// Each split must fall on whitespace on at least one side; otherwise a single word
			// straddles two columns.
			for (int i = 0; i < fields2.Length - 1; i++)
			{
				if (!char.IsWhiteSpace(fields2[i].Last()) && !char.IsWhiteSpace(fields2[i + 1].First())) 
					return none;
			}
			// Headers are expected to be text, so any piece that reads as a Real or a DateTime
			// marks the line as data.
			foreach (var item in fields2)
			{
				if (Common.IsDataValidForType(item, DataType.Real)
					|| ValueConverter.TryConvertIncomingData(item, typeof(DateTime), out _))
				{
					return none;
				}
			}
			return (true, fields2.ToArray());
		}

		/// <summary>
		/// Turns each FieldInfo into a layout field and guesses its data type from the values found
		/// in Lines. The GetValidName names are in place while GetFieldNames runs, which checks
		/// them for '$'; after that, the names found in the text replace them.
		/// </summary>
		private ReportLayoutField[] CreateFields(FieldInfo[] fieldInfos)
		{
			List<ReportLayoutField> result = new List<ReportLayoutField>();
			foreach (var fieldInfo in fieldInfos)
			{
				var range = fieldInfo.Range;
				var field = new ReportLayoutField
				{
					Name = GetValidName(fieldInfo.Label, result.Count),
					StartLine = range.Start.Line,
					StartColumn = range.Start.Column,
					LineCount = range.LineCount,
				};
				// An open end (-1) extends to the last report column. Example: start 4,
				// MaxLineLength 80 gives length 80 - 1 - 4 + 1 = 76.
				var endColumn = range.End.Column < 0 ? report.MaxLineLength - 1 : range.End.Column;
				field.Length = endColumn - range.Start.Column + 1;
				var values = report.GetValues(
					Lines, field.GetRange());
				FileLayoutBuilder.GuessFieldDataType(field, values);
				// A guessed type the layout field cannot hold falls back to Integer.
				if (!ReportLayoutField.IsDataTypeSupported(field.DataType))
				{
					field.DataType = DataType.Integer;
				}

				result.Add(field);
			}
			var fieldRanges = fieldInfos.Select(item => item.Range).ToArray();
			// names has one entry per field. A field with no name found in the text gets "Field_"
			// plus its position.
			var names = GetFieldNames(result.ToArray(), fieldRanges);			
			for (int i = 0; i < names.Length; i++)
			{
				result[i].Name = names[i] ?? $"Field_{i}";
			}
			return result.ToArray();
		}

		#region Change field names
		private string[] GetFieldNames(ReportLayoutField[] fields, FieldRange[] fieldRanges)
		{
			return GetFieldNamesFromLabelsLabels(fields, fieldRanges);
		}
		
		public string GetFieldNames(ReportLayoutField field, FieldRange fieldRange, ReportLine[] lines)
		{
			Lines = lines;
			return GetFieldNamesFromLabelsLabels(new[] { field }, new[] { fieldRange }).FirstOrDefault();
		}

		/// <summary>
		/// Needs Matrix from AutoCreateFields and at least as many ranges as fields. Table regions
		/// get grid headers; other regions get labels taken from the repeated text left of each
		/// field.
		/// </summary>
		public void AssignFieldLabelsAndColumnTitles(ReportLayoutField[] fields, FieldRange[] fieldRanges)
		{
			if (IsRegionAGridRow())
			{
				layout.RegionFormat = RegionFormat.Table;
				var headers = GetGridColumnHeaders(fields, fieldRanges);
				for (int i = 0; i < fields.Length; i++)
				{
					// When no header line is found, headers is null and every field gets a null
					// header, but its label position is still set to GridHeader.
					fields[i].GridColumnHeader = headers?[i];
					fields[i].FieldLabelPosition = FieldLabelPosition.GridHeader;
				}
			}
			else
			{
				layout.RegionFormat = RegionFormat.LabelValue;
				var labels = GetFieldLabels(fieldRanges);
				for (int i = 0; i < fields.Length; i++)
				{
					fields[i].FieldLabel = labels[i].label;
				}
			}
		}

		#region Old field name functions

		/// <summary>
		/// Sized from the first line's width. A cell value of 0 means no field occupies that cell.
		/// </summary>
		private int[][] createAndInitializeMatrix()
		{
			int lineWidth = Lines[0].Text.Length;
			int[][] matrix = new int[Lines.Length][];
			for (int i = 0; i < matrix.Length; i++)
			{
				matrix[i] = new int[lineWidth];
				for (int j = 0; j < matrix[i].Length; j++)
				{
					matrix[i][j] = 0;
				}
			}
			return matrix;
		}

		/// <summary>
		/// Stamps each field's 1-based index into every cell it covers in each region, so the name
		/// searches can tell free text from field area.
		/// </summary>
		private int[][] markFieldAreasInMatrix(int[][] matrix, ReportLayoutField[] fields,
			FieldRange[] fieldRanges, LayoutRange[] ranges)
		{
			int lineWidth = Lines[0].Text.Length;
			var indexCounter = 0;
			foreach (var f in fields)
			{
				// A field whose name contains '$' does not advance the counter, so it shares the
				// preceding field's index.
				if (!f.Name.Contains('$'))
					indexCounter++;
				foreach (var region in ranges)
				{
					if (region.End.Line > Lines.Length)
					{
						continue;
					}
					FieldRange autoRange = null;
					if (fieldRanges.Length != 0)
					{
						if (indexCounter > fieldRanges.Length)
						{
							continue;
						}
						autoRange = fieldRanges[indexCounter - 1];
					}
					// Coordinates are region-relative. Without an auto range they come from the
					// field's own start and length. The field reaches the region's last line when
					// there is no auto range or when it sizes TillRegionEnds.
					var endColumn = (autoRange == null) ? lineWidth : (autoRange.End.Column < 0) ? (lineWidth) : autoRange.End.Column;
					var startLine = region.Start.Line + (autoRange != null ? autoRange.Start.Line : f.StartLine);
					var endLine = (autoRange == null || (f.VerticalSizeType == FieldVerticalSizeType.TillRegionEnds))
						? region.End.Line
						: (region.Start.Line + autoRange.End.Line);
					var startColumn = region.Start.Column + ((autoRange != null) ? autoRange.Start.Column : f.StartColumn);
					var endWidth = region.Start.Column + ((autoRange == null) ? f.StartColumn + f.Length : endColumn);
					int lineCounter = startLine;
					if (lineCounter < matrix.Length)
					{
						for (int i = startColumn; ((lineCounter < matrix.Length) && (i < endWidth) && i < matrix[lineCounter].Length); i++)
						{
							lineCounter = startLine;
							for (; lineCounter < (endLine + 1); lineCounter++)
							{
								matrix[lineCounter][i] = indexCounter;
							}
						}
					}
				}
			}
			return matrix;
		}

		/// <summary>
		/// Uses only the first region. Each field's name is the text between it and the nearest
		/// claimed cell to its left, taken from every line the field spans.
		/// </summary>
		private string[] GetHorizontalNames(int[][] matrix, ReportLayoutField[] fields, 
			FieldRange[] fieldRanges, LayoutRange range, string[] names)
		{
			var lineWidth = Lines[0].Text.Length;
			var indexCounter = - 1;
			foreach (var f in fields)
			{
				if (!f.Name.Contains("$"))
					indexCounter++;
				FieldRange autoRange = null;
				if (fieldRanges.Length != 0)
				{
					if (indexCounter > fieldRanges.Length - 1)
					{
						continue;
					}
					autoRange = fieldRanges[indexCounter];
				}
				if (autoRange != null && autoRange.End.Column > lineWidth)
				{
					continue;
				}
				var startLine = range.Start.Line + (autoRange != null ? autoRange.Start.Line : f.StartLine);
				var endLine = (autoRange == null || (f.VerticalSizeType == FieldVerticalSizeType.TillRegionEnds))
					? range.End.Line
					: range.Start.Line + autoRange.End.Line;
				var startColumn = range.Start.Column + (autoRange != null ? autoRange.Start.Column : f.StartColumn);
				// Shave one element off the width to guarantee we're in the boundaries of the field.
				int i = startColumn - 1;
				var fieldFound = false;
				// Look along the x-axis left of the field until we find another field
				for (; i > 0; i--)
				{
					for (int counter = startLine; counter < (endLine + 1); counter++)
					{
						if (matrix[counter][i] != 0)
						{
							fieldFound = true;
							break;
						}
					}
					if (fieldFound) break;
				}
				// Stopping on a claimed column means the name starts one column to its right;
				// reaching column 0 keeps column 0.
				if (i != 0)
				{
					i += 1;
				}
				// Multi-line fields concatenate the text from each of their lines. Fields that
				// share an index through '$' append to the same name.
				for (var counter = startLine; counter < (endLine + 1); counter++)
				{
					names[indexCounter] += Lines[counter].Text.Substring(i, startColumn - i);
				}
			}
			// remove non-letter characters inside the names
			for (var i = 0; i < names.Length; i++)
			{
				if (names[i] == null)
				{
					continue;
				}
				names[i] = removeSpecials(names[i]);
			}
			return names;
		}

		/// <summary>
		/// Only fields still without a name are handled here. On every line from the top of Lines
		/// down to the line above the field, the field's column span is widened to word boundaries
		/// and that text is appended unless it overlaps a claimed cell.
		/// </summary>
		private string[] getVerticalNames(int[][] matrix, ReportLayoutField[] fields,
			FieldRange[] fieldRanges, LayoutRange range, string[] names)
		{
			var lineWidth = Lines[0].Text.Length;
			var indexCounter = -1;
			foreach (var field in fields)
			{
				if (!field.Name.Contains('$'))
					indexCounter++;
				
				FieldRange autoRange = null;
				if (fieldRanges.Length != 0)
				{
					if (indexCounter > fieldRanges.Length - 1)
					{
						continue;
					}
					autoRange = fieldRanges[indexCounter];
				}
				var endColumn = (autoRange == null) ? lineWidth : (autoRange.End.Column < 0) ? (lineWidth) : autoRange.End.Column;
				var startLine = range.Start.Line + (autoRange != null ? autoRange.Start.Line : field.StartLine);
				var startColumn = range.Start.Column + ((autoRange != null) ? autoRange.Start.Column : field.StartColumn);
				var endWidth = range.Start.Column + ((autoRange == null) ? field.StartColumn + field.Length : endColumn);
				var lineStartsAt = 0;
				if (string.IsNullOrWhiteSpace(names[indexCounter]))
				{
					for (var counter = lineStartsAt; counter < startLine; counter++)
					{
						var start = startColumn;
						var end = endWidth;
						var isWhiteSpaceStart = false;
						var isWhiteSpaceEnd = false;
						// Widens each side until it meets a space or the line edge. Example: above
						// "   Amount", a field spanning columns 4–6 widens to columns 3–8, giving
						// "Amount".
						while (!(isWhiteSpaceStart && isWhiteSpaceEnd))
						{
							if (start <= 0)
							{
								isWhiteSpaceStart = true;
							}
							if ((end - 1) >= (Lines[counter].Text.Length - 1))
							{
								isWhiteSpaceEnd = true;
							}
							if ((start - 1) >= 0 && Lines[counter].Text[start - 1] == ' ')
							{
								isWhiteSpaceStart = true;
							}
							if (end <= Lines[counter].Text.Length - 1 && Lines[counter].Text[(int)end] == ' ')
							{
								isWhiteSpaceEnd = true;
							}
							if (!isWhiteSpaceStart)
							{
								start--;
							}
							if (!isWhiteSpaceEnd)
							{
								end++;
							}
						}
						var otherFieldFound = false;
						if (end > Lines[counter].Text.Length)
						{
							end = Lines[counter].Text.Length;
						}
						// Look along the x-axis above the field until we find another field
						for (var i = start; i < end; i++)
						{
							// Text that overlaps any field cell on that line is treated as another
							// field's content, not a label.
							if (matrix[counter][i] > 0)
							{
								otherFieldFound = true;
							}
						}
						if (!otherFieldFound)
						{
							names[indexCounter] += Lines[counter].Text.Substring(start, (int)(end - start));
						}
					}
				}
			}
			return names;
		}

		/// <summary>
		/// A literal preceding string, one that is not a regular expression, overrides whatever
		/// name the text search found.
		/// </summary>
		private string[] checkPrecedingStrings(ReportLayoutField[] fields, string[] names)
		{
			for (int i = 0; i < names.Length; i++)
			{
				if (!string.IsNullOrEmpty(fields[i].PrecedingString) 
					&& !fields[i].RegularExpressionMatch)
				{
					names[i] = fields[i].PrecedingString;
				}
			}
			return names;
		}

		/// <summary>
		/// Keeps letters and spaces, trims the result, and takes what RSplit returns for a
		/// double-space separator. Spaces then become underscores and anything outside A–Z, a–z and
		/// '_' is dropped. Example: "Unit Price:" becomes "Unit_Price". A blank result becomes
		/// null.
		/// </summary>
		private string[] cleanUpStrings(string[] names)
		{
			for (int i = 0; i < names.Length; i++)
			{
				if (names[i] != null)
				{
					names[i] = removeSpecials(names[i]);
					string temp = names[i].TrimEnd(' ');
					string stripped = temp.TrimStart(' ');
					var field = stripped.RSplit("  ");
					if (!string.IsNullOrWhiteSpace(field))
					{
						names[i] = Regex.Replace(
							field.Replace(' ', '_'), "[^a-zA-Z_]", "").TrimStart('_').TrimEnd('_');
					}
					if (string.IsNullOrWhiteSpace(names[i]))
					{
						names[i] = null;
					}
				}
			}
			return names;
		}

		/// <summary>
		/// Runs the search in a fixed order: mark field cells, look left, look above for names
		/// still blank, apply preceding strings, clean up, then de-duplicate.
		/// </summary>
		private string[] GetFieldNamesFromLabelsLabels(ReportLayoutField[] fields, FieldRange[] fieldRanges)
		{
			string[] result = new string[fields.Length];
			int[][] matrix = createAndInitializeMatrix();
			var ranges = report.GetRanges(Lines, false, false);
			// Without any region there is nothing to search, so every name stays null.
			if (ranges.Length == 0)
			{
				return result;
			}
			matrix = markFieldAreasInMatrix(matrix, fields, fieldRanges, ranges);
			result = GetHorizontalNames(matrix, fields, fieldRanges, ranges[0], result);
			result = getVerticalNames(matrix, fields, fieldRanges, ranges[0], result);
			result = checkPrecedingStrings(fields, result);
			result = cleanUpStrings(result);
			return Determine_Duplicates(result);
		}
		#endregion

		/// <summary>
		/// Appends _1, _2 and so on to later copies and leaves the first one unchanged. Example:
		/// Qty, Qty, Qty becomes Qty, Qty_1, Qty_2. Null and empty names are never compared.
		/// </summary>
		private string[] Determine_Duplicates(string[] names)
		{
			for (int i = 0; i < names.Length; i++)
			{
				var counter = 1;
				for (int j = 0; j < names.Length; j++)
				{
					if (!string.IsNullOrEmpty(names[i])
						&& !string.IsNullOrEmpty(names[j])
						&& names[i].Equals(names[j])
						&& i != j)
					{
						names[j] = names[j] + "_" + counter;
						counter += 1;
					}
				}
			}
			return names;
		}

		/// <summary>
		/// Keeps characters whose lower- and upper-case forms differ, meaning cased letters, plus
		/// spaces. Digits, punctuation and uncased letters are dropped. Example: "Qty #1:" becomes
		/// "Qty ".
		/// </summary>
		private string removeSpecials(string str)
		{
			var tempLower = str.ToLower();
			var tempUpper = str.ToUpper();
			var o = "";
			for (int k = 0; k < tempLower.Length; k++)
			{
				if (tempLower[k] != tempUpper[k] || tempLower[k] == ' ')
					o += str[k];
			}
			return o;
		}
		#endregion

		private (string label, FieldLabelPosition pos)[] GetFieldLabels(FieldRange[] fieldRanges)
		{			
			return fieldRanges.Select(GetFieldLabel).ToArray();
		}
	
		/// <summary>
		/// Reads the Matrix row leftward from the column before the field until it reaches a
		/// differing column or column 0. The result is the repeated text between the previous field
		/// and this one. The position returned is always Below.
		/// </summary>
		private (string label, FieldLabelPosition pos) GetFieldLabel(FieldRange range)
		{
			var labelChars = new List<char>();
			for (int i = range.Start.Column - 1; i >= 0; i--)
			{
				if (Matrix[range.Start.Line, i] == MatrixBuilderBase.CHAR_NonRepeating) break;
				labelChars.Add(Matrix[range.Start.Line, i]);
			}
			labelChars.Reverse();
			return (new string(labelChars.ToArray()), FieldLabelPosition.Below);
		}

		/// <summary>
		/// A blank label becomes Localizable.Strings.Field1 plus the index. A trailing '#' becomes
		/// " Num", so "Acct#" becomes "Acct Num". Only letters, digits, whitespace, '-' and '_' are
		/// passed to MakeValidName.
		/// </summary>
		private static string GetValidName(string label, int index)
		{
			label = label.Compact();
			if (string.IsNullOrWhiteSpace(label.Trim()))
			{
				return Localizable.Strings.Field1 + index;
			}
			if (label.Last() == '#')
			{
				label = label[..^1] + " Num";
			}
			var validLabel = label
				.Where(cc =>{
					var valid = char.IsLetter(cc)
						|| char.IsDigit(cc)
						|| char.IsWhiteSpace(cc);
					valid = valid || (cc == '-' || cc == '_');
					return valid;
				})
				.ToArray();
			return Common.MakeValidName(new string(validLabel));
		}

		#region Auto-size
		/// <summary>
		/// Returns the longest non-empty value but does not set field.Length. If the range reports
		/// a left expansion, the field's StartColumn is moved left by that amount as a side effect.
		/// </summary>
		public int AutoSizeField(ReportLine[] lines, ReportLayoutField field)
		{
			int length = 0;
			var range = field.GetRange();
			foreach (var text in report.GetValues(layout, lines, range, true))
			{
				if (!string.IsNullOrEmpty(text))
				{
					length = Math.Max(length, text.Length);
				}
			}
			if (range.LeftExpand != 0)
			{
				field.StartColumn -= range.LeftExpand;
			}
			return length;
		}

		/// <summary>
		/// Each value counts only up to the earliest ignored suffix, compared case-insensitively,
		/// and the longest such prefix wins. Example: "12.50 USD" with suffix "USD" counts 6.
		/// </summary>
		public int AutoEndField(ReportLine[] lines, ReportLayoutField field)
		{
			var ignoreSuffixes = report.GetFilteredHeuristicSymbolsByField(Localizable.Strings.IgnoreFieldSuffixes, field);		
			var length = 0;
			foreach (var text in report.GetValues(lines, field.GetRange()))
			{
				if (!string.IsNullOrEmpty(text))
				{
					var ignoreIndex = text.Length;
					foreach (var suffix in ignoreSuffixes)
					{
						// An empty suffix matches at position 0, which makes every non-empty value
						// count as zero.
						for (var counter = 0; counter + suffix.Length <= text.Length; counter++)
						{
							var stringToCheck = text.Substring(counter, suffix.Length);
							if (stringToCheck.IndexOf(suffix, 0, StringComparison.OrdinalIgnoreCase) != -1)
							{
								ignoreIndex = Math.Min(counter, ignoreIndex);
							}
						}
					}
					length = Math.Max(length, ignoreIndex);
				}
			}

			return length;
		}

		/// <summary>
		/// Returns the smallest start position among the values, or MaxLineLength when there are
		/// none.
		/// </summary>
		public int AutoStartField(ReportLine[] lines, ReportLayoutField field)
		{
			int startCol = report.MaxLineLength;
			foreach (var index in report.GetStartValues(lines, field.GetRange()))
			{
				startCol = Math.Min(startCol, index);
			}
			return startCol;
		}
		#endregion

		/// <summary>
		/// Holds one detected field: its label text and its region-relative range.
		/// </summary>
		private class FieldInfo
		{
			public string Label;
			public FieldRange Range;
		}
	}
}
