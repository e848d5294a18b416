/*
 * Describes one region of a fixed-layout text report and reads records out of it. A region is
 * recognised by its line patterns; FindMatchingLayout tries this region first and then its child
 * and referenced regions in order. When a region matches at the reader's current position,
 * GetRanges or GetRangesForMultiColumn builds a LayoutRange: it adds rows taken up by page breaks
 * and embedded page headers or footers, and picks the end line according to EndType. GetData then
 * reads each field's text from that range into a RecordObject. The last record read is kept so
 * that an empty field can reuse the previous record's value. Multi-column settings pass down to
 * descendant regions, whose pattern text is trimmed by the column offset before matching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.AutoLayout;
using Selmerel.DataProvider.ReportFile;

namespace Selmerel.Transfer
{
	[DebuggerDisplay("{Name}")]
	[DebuggerTypeProxy(typeof(ReportLayoutDebuggerView))]
	public class ReportLayout : UdLayout
	{
		/// <summary>
		/// Set by every successful GetData call and read by ProcessForDefault, so the "use value
		/// from previous record" rule depends on the order in which records are read.
		/// </summary>
		private RecordObject _PreviousObject;
		public List<LinePatternBase> Patterns { get; } = new List<LinePatternBase>();
		public int LineCount { get; set; } = 1;
		/// <summary>
		/// End marker used by the SpecificText and RegularExpression end types; for SpecificText it
		/// is split at commas into alternative strings.
		/// </summary>
		public string patternRegionEnd { get; set; } = string.Empty;

		public RegionEndType EndType;

		public RegionFormat RegionFormat;

		/// <summary>
		/// Character positions where each column starts in a multi-column region; when there is
		/// more than one entry, the first entry is the offset that GetOffset returns.
		/// </summary>
		public List<int> RegionColumnStarts { get; set; } = new List<int>();

		public AutoLayoutFields autoLayoutFields = new AutoLayoutFields();

		[XmlIgnore]
		public List<LinePatternBase> PatternsForMatching => !IsInMultiColumnRegion ? Patterns : GetPatternsWIthOffset();

		[XmlIgnore]
		public bool IsExpanded = true;

		[XmlIgnore]
		public override bool HasElementsWithDefaultValues => CheckIfDefaultValuesPresent(this);

		/// <summary>
		/// Reading the getter on an empty list adds a new empty LinePattern, so even a read can
		/// change Patterns; the setter replaces the first pattern or adds one.
		/// </summary>
		public LinePatternBase Pattern
		{
			get
			{
				if (Patterns.Count == 0)
				{
					Patterns.Add(new LinePattern());
				}

				return Patterns[0];
			}
			set
			{
				if (Patterns.Count > 0)
				{
					Patterns[0] = value;
				}
				else
				{
					Patterns.Add(value);
				}
			}
		}

		/// <summary>
		/// Checks the list directly, so unlike Pattern it never adds an empty pattern.
		/// </summary>
		public bool IsPatternEmpty => Patterns.Count == 0 || Patterns[0].IsEmpty;
		public override bool IsTreeLayout => true;
		public override RecordType RecordType => RecordType.ReportMiningDefinition;
		public UdContentType ContentType { get; set; }
		public RegionType RegionType { get; set; }
		public bool IsContainer { get; set; }
		public bool IsOverlappedContainer { get; set; }

		public bool IsHeaderOrFooter => RegionType is RegionType.PageHeader or RegionType.PageFooter;

		public bool FieldPositionsMayBeOff { get; set; }
		public int MaxFieldStartAdjustment { get; set; }

		public bool IsMultiColumnRegion { get; set; }

		/// <summary>
		/// True when this region or any ancestor is marked multi-column; the check walks up the
		/// Parent chain recursively.
		/// </summary>
		public bool IsInMultiColumnRegion => IsMultiColumnRegion || (Parent != null && (ReportLayout)Parent != null && ((ReportLayout)Parent).IsInMultiColumnRegion);

		[XmlIgnore]
		public bool IsAppendRegion => RegionType is RegionType.Append or RegionType.AppendPreceding;

		/// <summary>
		/// Narrowest gap between sorted column starts, e.g. starts {40, 0, 90} sort to 0, 40, 90
		/// and give widths 40 and 50, so 40. A width of 0 from a duplicate start is replaced by the
		/// next width because 0 means "not set yet". With fewer than two starts it falls back to
		/// the first pattern's LineLength, and reading Pattern may add an empty pattern.
		/// </summary>
		public int MinColumnWidth
		{
			get
			{
				if (!IsMultiColumnRegion || RegionColumnStarts.Count < 2)
				{
					return ((Pattern as LinePattern)?.LineLength) ?? 0;
				}

				int[] sortedColumns = RegionColumnStarts.OrderBy(item => item).ToArray();
				int max = 0;
				for (int i = 1; i < sortedColumns.Length; i++)
				{
					int w = sortedColumns[i] - sortedColumns[i - 1];
					max = max == 0 ? w : Math.Min(w, max);
				}

				return max;
			}
		}

		public bool HasFloatingPattern => PatternsForMatching.Any(linePattern => linePattern is { IsFloatingPattern: true, FloatFields: true });

		/// <summary>
		/// Clones each pattern through XML serialization so the stored patterns keep their text,
		/// then removes the first offset characters from each clone, e.g. offset 40 on a
		/// 60-character pattern keeps the last 20. Text shorter than the offset is left whole.
		/// Every entry must be a LinePattern because of the cast.
		/// </summary>
		private List<LinePatternBase> GetPatternsWIthOffset()
		{
			var offSet = GetOffset();
			if (offSet > 0)
			{
				var patterns = new List<LinePatternBase>();
				foreach (var linePattern in Patterns.Cast<LinePattern>().Select(item => item.CloneWithXmlSerialization()))
				{
					linePattern.PatternText = linePattern.PatternText.Length >= offSet
						? linePattern.PatternText.Substring(offSet)
						: linePattern.PatternText;

					patterns.Add(linePattern);
				}

				return patterns;
			}

			return Patterns;
		}

		/// <summary>
		/// The region's own first column start counts only when it lists more than one start;
		/// otherwise the nearest ancestor decides, and a root region with no starts gives 0.
		/// </summary>
		int GetOffset()
		{
			if (RegionColumnStarts.Count > 1)
			{
				return RegionColumnStarts[0];
			}
			if (Parent != null)
			{
				return ((ReportLayout)Parent).GetOffset();
			}

			return 0;
		}

		public override BaseLayout CreateLayout()
		{
			return new ReportLayout { };
		}

		public override BaseField CreateField()
		{
			return new ReportLayoutField { };
		}

		/// <summary>
		/// A null Parent makes the comparison null &gt;= 0, which is false, so a root region never
		/// counts as a collection.
		/// </summary>
		public bool IsCollection() => Parent?.GetChildIndex(Name) >= 0;

		/// <summary>
		/// An applyToIndex of -1 lets each pattern test its own ApplyToLine. A page header with an
		/// empty pattern also matches whenever the next line follows a page break.
		/// </summary>
		private bool IsMatch(IReportReader lines, int applyToIndex = -1)
		{
			if (IsPatternEmpty && RegionType == RegionType.PageHeader)
			{
				var line = lines.PeekLine(0);

				if (line.FollowsPageBreak)
				{
					return true;
				}

				return PatternsForMatching.Any(linePattern => linePattern.IsMatch(lines, applyToIndex == -1 ? linePattern.ApplyToLine : applyToIndex));
			}

			return PatternsForMatching.Any(linePattern => linePattern.IsMatch(lines, applyToIndex == -1 ? linePattern.ApplyToLine : applyToIndex));
		}

		/// <summary>
		/// Patterns are deep-cloned so edits to the returned properties do not reach this layout,
		/// but RegionColumnStarts is handed over as the same list instance.
		/// </summary>
		public KeyRegionProperties GetKeyProperties()
		{
			KeyRegionProperties prop = new KeyRegionProperties
			{
				Patterns = GetPatterns(), LineCount = LineCount, IsCollection = IsCollection(), IsMultiColumnRegion = IsMultiColumnRegion, RegionColumnStarts = RegionColumnStarts
			};

			return prop;
		}

		/// <summary>
		/// Searches depth-first through fields, then referenced regions, then child regions, and
		/// stops at the first field with a non-blank default value.
		/// </summary>
		bool CheckIfDefaultValuesPresent(BaseLayout layout)
		{
			if (layout.Fields.Cast<object>().Any(element => element is IHasDefaultValue hasDefaultValue && !string.IsNullOrWhiteSpace(hasDefaultValue.DefaultValue)))
			{
				return true;
			}

			foreach (BaseLayout child in layout.Referenced)
			{
				if (CheckIfDefaultValuesPresent(child))
				{
					return true;
				}
			}

			foreach (BaseLayout child in layout.Children)
			{
				if (CheckIfDefaultValuesPresent(child))
				{
					return true;
				}
			}

			return false;
		}

		private List<LinePattern> GetPatterns()
		{
			return Patterns.Cast<LinePattern>().Select(linePattern => linePattern.CloneWithXmlSerialization()).ToList();
		}

		/// <summary>
		/// RegionColumnStarts takes the given list instance itself, so the properties object and
		/// this layout share it afterwards.
		/// </summary>
		public void SetKeyProperties(KeyRegionProperties prop)
		{
			SetPatternProps(prop);
			LineCount = prop.LineCount;
			IsMultiColumnRegion = prop.IsMultiColumnRegion;
			RegionColumnStarts = prop.RegionColumnStarts;
		}

		/// <summary>
		/// Copies values onto the existing pattern objects rather than replacing them, so their
		/// other properties and identity are kept. The list grows or shrinks to the incoming count,
		/// and existing entries must be LinePattern for the cast to succeed.
		/// </summary>
		void SetPatternProps(KeyRegionProperties prop)
		{
			while (Patterns.Count < prop.Patterns.Count)
			{
				Patterns.Add(new LinePattern { });
			}

			for (int i = 0; i < prop.Patterns.Count; i++)
			{
				LinePattern pattern = (LinePattern)Patterns[i];
				LinePattern propPattern = prop.Patterns[i];
				pattern.PatternText = propPattern.PatternText;
				pattern.IsCaseSensitiveMatch = propPattern.IsCaseSensitiveMatch;
				pattern.IsRegEx = propPattern.IsRegEx;
				pattern.ApplyToLine = propPattern.ApplyToLine;
				pattern.IsFloatingPattern = propPattern.IsFloatingPattern;
				pattern.FloatFields = propPattern.FloatFields;
			}

			if (Patterns.Count > prop.Patterns.Count)
			{
				Patterns.RemoveRange(prop.Patterns.Count, (Patterns.Count - prop.Patterns.Count));
			}
		}

		public LayoutRange[] GetRangesForMultiColumn(ReportArrayReader reader, UdDocument report, bool includeFields = false)
		{
			LayoutRange range = GetRanges(reader, report, includeFields);

			List<LayoutRange> ranges = new List<LayoutRange>();

			ReportLine endLine = reader.PeekLine(0);

			if ((reader.CurrentPosition + 1) / reader.ColumnHeight != (reader.CurrentPosition + range.LineCount) / reader.ColumnHeight)
			{
				var newRange = new LayoutRange(0, endLine.StartPos, reader.ColumnHeight - (reader.CurrentPosition % reader.ColumnHeight + 1), endLine.EndPos);
				endLine = reader.PeekLine(range.LineCount - 1);

				LayoutRange secondRange = null;

				if (endLine != null)
				{
					secondRange = new LayoutRange(0, endLine.StartPos, range.LineCount - (reader.ColumnHeight - reader.CurrentPosition % reader.ColumnHeight + 1), endLine.EndPos);
				}

				foreach (var fieldRange in range.FieldRanges)
				{
					fieldRange.Start = new TextPosition { Column = fieldRange.Start.Column + fieldRange.StartPos, Line = fieldRange.Start.Line };
					fieldRange.End = new TextPosition { Column = fieldRange.End.Column + fieldRange.StartPos, Line = fieldRange.End.Line };

					if (newRange.Contains(fieldRange))
					{
						newRange.FieldRanges.Add(fieldRange);
					}
					else
					{
						secondRange?.FieldRanges.Add(fieldRange);
					}
				}

				ranges.Add(newRange);

				if (secondRange != null)
				{
					ranges.Add(secondRange);
				}

				return ranges.ToArray();
			}
			
			// Without a split, a single range covers all the lines, and field ranges outside it
			// are dropped. Field ranges are only present when includeFields was set.
			var newRange2 = new LayoutRange(0, endLine.StartPos, range.LineCount - 1, endLine.EndPos + 1);

			foreach (var fieldRange in range.FieldRanges)
			{
				fieldRange.Start = new TextPosition { Column = fieldRange.Start.Column + fieldRange.StartPos, Line = fieldRange.Start.Line };
				fieldRange.End = new TextPosition { Column = fieldRange.End.Column + fieldRange.StartPos, Line = fieldRange.End.Line };

				if (newRange2.Contains(fieldRange))
				{
					newRange2.FieldRanges.Add(fieldRange);
				}
			}

			newRange2.Layout = range.Layout;
			ranges.Add(newRange2);
			return ranges.ToArray();
		}

		/// <summary>
		/// The range starts as LineCount lines and is first widened by embedded header and footer
		/// rows. For the end types that search forward, the end is found first without field
		/// ranges. The header and footer scan is then rerun on a copy over the longer range, and
		/// the copy's list is used if it found a different row count.
		/// </summary>
		public LayoutRange GetRanges(IReportReader reader, UdDocument report, bool includeFields = false)
		{
			LayoutRange range = new LayoutRange(0, 0, LineCount - 1, -1) { Layout = this };

			AdjustForHeaderFooter(reader, range, report);

			FieldRange[] fieldRanges;

			if (EndType is RegionEndType.BlankLine or RegionEndType.AnotherRegionBegins or RegionEndType.SpecificText or RegionEndType.RegularExpression)
			{
				ComputeRangeEnd(reader, report, range, null);
				var clonedRange = range.CloneWithXmlSerialization();
				clonedRange.EmbeddedHeaderFooters.Clear();

				AdjustForHeaderFooter(reader, clonedRange, report);

				if (clonedRange.HeaderFooterRowCount != range.HeaderFooterRowCount)
				{
					range.EmbeddedHeaderFooters = clonedRange.EmbeddedHeaderFooters;
				}
			}

			// Field ranges are always computed because the end calculation below needs them, but
			// they are attached to the range only when includeFields is set.
			fieldRanges = GetFieldRanges(reader, range);
			if (includeFields)
			{
				range.FieldRanges.AddRange(fieldRanges);
			}

			// These two end types already have their final end; the others are recomputed now that
			// field ranges are known, which LastFieldEnds needs.
			if (EndType is RegionEndType.BlankLine or RegionEndType.AnotherRegionBegins)
			{
				return range;
			}

			ComputeRangeEnd(reader, report, range, fieldRanges);
			return range;
		}

		/// <summary>
		/// Line indexes are relative to the reader, with PeekLine(0) as the first line of the
		/// range; an end column of -1 marks a whole-line end.
		/// </summary>
		public void ComputeRangeEnd(IReportReader reader, UdDocument report, LayoutRange range, FieldRange[] fieldRanges)
		{
			int index;
			switch (EndType)
			{
				default:
					// Do nothing, as the end at this point is either not specified or
					// depends on what part of the document the region will be tried to match to.
					break;

				case RegionEndType.LineCount:
					// Make the range continuous.
					range.End = new TextPosition((LineCount - 1) + (range.HeaderFooterRowCount), -1);
					break;

				case RegionEndType.BlankLine:
					// On the first call from GetRanges fieldRanges is null, so lastField is 0 and
					// only the blank line decides.
					int lastField = GetMaxFieldEnd(range, fieldRanges);
					index = FindBlankLine(reader, range);

					// The end never cuts through a field. For example, a blank line at 5 with the
					// last field ending at 2 gives end 4; a blank line at 1 with the last field
					// ending at 3 gives index 4 and end 3.
					if (index < lastField)
					{
						index = lastField + 1;
					}

					range.End = index > 0 ? new TextPosition(index - 1, -1) : new TextPosition(index, -1);
					break;

				case RegionEndType.LastFieldEnds:
					range.End = new TextPosition(GetMaxFieldEnd(range, fieldRanges), -1);
					break;

				case RegionEndType.AnotherRegionBegins:
					range.End = new TextPosition(FindNextRange(range, report, reader), -1);
					break;

				case RegionEndType.SpecificText:
					index = FindSpecificTextRegionEnd(reader, range, (range.HeaderFooterRowCount) + LineCount - 1);
					if (index == ((range.HeaderFooterRowCount)) + LineCount - 1)
					{
						range.End = new TextPosition(index, -1);
					}
					else if (string.IsNullOrWhiteSpace(patternRegionEnd) || index == -1 || index < range.Start.Line + LineCount)
					{
						range.End = new TextPosition((LineCount - 1) + (range.HeaderFooterRowCount), -1);
					}
					else
					{
						range.End = new TextPosition(index, -1);
					}
					break;

				case RegionEndType.RegularExpression:
					// Same selection as SpecificText, with an invalid or missing expression
					// arriving here as -1.
					index = FindPatternRegionEnd(reader, range, (range.HeaderFooterRowCount) + LineCount - 1);
					if (index == ((range.HeaderFooterRowCount)) + LineCount - 1)
					{
						range.End = new TextPosition(index, -1);
					}
					else if (string.IsNullOrWhiteSpace(patternRegionEnd) || index == -1 || index < range.Start.Line + LineCount)
					{
						range.End = new TextPosition((LineCount - 1) + (range.HeaderFooterRowCount), -1);
					}
					else
					{
						range.End = new TextPosition(index, -1);
					}
					break;
			}
		}

		/// <summary>
		/// Uses a comma as the delimiter and a double quote as the quote character, so one setting
		/// can list several alternative end strings.
		/// </summary>
		private string[] BreakStringsAtDelimiter(string inputString)
		{
			ArrayList patternStrings = new ArrayList();
			DelimitedReader.BreakAtDelimiters(patternStrings, inputString, ",", '"', false);

			var listPatternStrings = new List<string>();
			foreach (var str in patternStrings)
			{
				listPatternStrings.Add(str.ToString());
			}
			return listPatternStrings.ToArray();
		}

		private int FindNextRange(LayoutRange range, UdDocument report, IReportReader reader)
		{
			int tracker = 0;
			for (int i = Math.Max(1, range.LineCount); reader.PeekLine(i) != null; i++)
			{
				if (tracker++ > 100)
				{
					return 99;
				}

				var foundMatch = report.FindMatchingLayout(reader, i, range.Layout.IsContainer ? range.Layout : null, true);
				if (foundMatch != null)
				{
					return Math.Max(0, i - 1 - foundMatch.Pattern.ApplyToLine);
				}
			}

			return 100;
		}

		/// <summary>
		/// Header and footer regions do not scan for themselves; for other regions the end line
		/// moves down by the rows found.
		/// </summary>
		void AdjustForHeaderFooter(IReportReader reader, LayoutRange range, UdDocument report)
		{
			if (IsHeaderOrFooter)
			{
				return;
			}

			ProcessHeaderFooters(reader, range, report, 0, 0);
			range.End = new TextPosition(range.End.Line + range.HeaderFooterRowCount, range.End.Column);
		}

		static void ProcessHeaderFooters(IReportReader reader, LayoutRange range, UdDocument report, int startLine, int verticalShift)
		{
			EmbeddedHeaderFooterInfo embeddedHeaderFooterInfo = new EmbeddedHeaderFooterInfo();

			int start = startLine;
			int adjustedLineCount = range.LineCount - (startLine - verticalShift);
			
			ProcessHeaderFooter(reader, embeddedHeaderFooterInfo, report.FooterLayout, start, adjustedLineCount);

			if (embeddedHeaderFooterInfo.HeaderFooterRowCount > 0)
			{
				start = embeddedHeaderFooterInfo.HeaderFooterStartRow + embeddedHeaderFooterInfo.HeaderFooterRowCount;
				adjustedLineCount -= embeddedHeaderFooterInfo.HeaderFooterStartRow - startLine;
			}

			ProcessHeaderFooter(reader, embeddedHeaderFooterInfo, report.HeaderLayout, start, adjustedLineCount);

			if (embeddedHeaderFooterInfo.HeaderFooterRowCount > 0)
			{
				range.EmbeddedHeaderFooters.Add(embeddedHeaderFooterInfo);

				start = embeddedHeaderFooterInfo.HeaderFooterStartRow + embeddedHeaderFooterInfo.HeaderFooterRowCount;

				verticalShift += embeddedHeaderFooterInfo.HeaderFooterRowCount;

				ProcessHeaderFooters(reader, range, report, start, verticalShift);
			}
		}

		static void ProcessHeaderFooter(IReportReader reader, EmbeddedHeaderFooterInfo info, ReportLayout headerFooter, int start, int lineCount)
		{
			if (info.HeaderFooterRowCount > 0)
			{
				// look for one header footer at a time
				lineCount = 1;
			}

			bool firstPageBreakFound = false;
			
			for (int i = Math.Max(start, 1); i < start + lineCount; i++)
			{
				ReportLine line = reader.PeekLine(i);

				if (line == null)
				{
					break;
				}

				// A page break counts as a header or footer row and widens the window by one so
				// the region still covers its own lines; a second page break ends the scan.
				if (line.IsPageBreak)
				{
					if (firstPageBreakFound)
					{
						break;
					}

					lineCount++;
					info.HeaderFooterRowCount++;
					if (info.HeaderFooterStartRow == 0)
					{
						info.HeaderFooterStartRow = i;
					}
					firstPageBreakFound = true;
				}
				else if (headerFooter?.IsMatch(reader, i + headerFooter.Pattern.ApplyToLine) ?? false)
				{
					if (info.HeaderFooterStartRow == 0)
					{
						info.HeaderFooterStartRow = i;
					}

					info.HeaderFooterRowCount += headerFooter.LineCount;

					break;
				}
			}
		}

		/// <summary>
		/// Gathers up to LineCount lines from the range start and stops early at the end of input,
		/// but LineCount in the result still reports the range's count.
		/// </summary>
		private static UdRecordInfo GetRecordInfo(IReportReader reader, LayoutRange range)
		{
			var lines = new List<ReportLine>(range.LineCount);
			for (int i = 0; i < range.LineCount; i++)
			{
				int lineIndex = range.Start.Line + i;
				ReportLine reportLine = reader.PeekLine(lineIndex);
				if (reportLine == null)
				{
					break;
				}

				lines.Add(reportLine);
			}

			return new UdRecordInfo
			{
				Lines = lines.ToArray(),
				StartLine = range.Start.Line + reader.CurrentPosition + 1,
				LineCount = range.LineCount,
				PageNumber = reader.PageNumber
			};
		}

		/// <summary>
		/// Each field is read with embedded header and footer lines skipped, passed through the
		/// default rules, and stored at its field index. The record then becomes the previous
		/// record for the next call; an empty range returns null and leaves the previous record
		/// unchanged.
		/// </summary>
		public RecordObject GetData(IReportReader reader, LayoutRange layoutRange)
		{
			if (layoutRange.IsEmpty)
			{
				return null;
			}

			// We need to get the value from the file now, rather than later when the value gets read, as we need
			// the date from "left field" stuff after this is triggered.
			string errorMessage = string.Empty;
			RecordObject retVal = new RecordObject(this);
			foreach (FieldRange fieldRange in layoutRange.FieldRanges)
			{
				var localFieldRange = fieldRange;
				var strValue = GetValueStr(reader, localFieldRange, false, 
				                           layoutRange.EmbeddedHeaderFooters);

				retVal.SetValue(localFieldRange.Field.Index, ProcessForDefault(fieldRange.Field, strValue));

				if (!string.IsNullOrEmpty(errorMessage))
				{
					// Attach the error message to the return record.
					retVal.Messages.Add(new LogMessageInfo(localFieldRange.Field.Index, localFieldRange.Field.Name, errorMessage, "ReportSource"));
				}
			}

			retVal.Tag = GetRecordInfo(reader, layoutRange);

			_PreviousObject = retVal;
			return retVal;
		}

		/// <summary>
		/// Non-blank text is kept as read. Otherwise the specified default or the previous record's
		/// value is used; the latter only once a record exists. If neither applies, whitespace-only
		/// text is kept and empty text becomes null, e.g. "   " stays "   ".
		/// </summary>
		private object ProcessForDefault(ReportLayoutField field, string valueStr)
		{
			if (!string.IsNullOrWhiteSpace(valueStr))
			{
				return valueStr;
			}

			if (field.ValueIfNull == FieldValueIfNullType.ApplySpecifiedDefault)
			{
				return field.DefaultValue;
			}

			if (field.ValueIfNull == FieldValueIfNullType.UseFromPreviousRecord && _PreviousObject != null)
			{
				return _PreviousObject.GetValue(field.Index);
			}

			return string.IsNullOrEmpty(valueStr) ? null : valueStr;
		}

		/// <summary>
		/// Field error texts are refreshed first, and the context gets an interpreter built from
		/// ReportFileReader functions before base verification runs. Pattern checks apply only to
		/// non-root regions, and the multi-column warning only to regions that have a grandparent.
		/// Children and referenced regions are verified recursively, but a root's referenced
		/// regions are not checked for being data regions.
		/// </summary>
		public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			SetErrorInfo();
			context.Interpreter = LayoutExpressions.BuildCompileInterpreter(this, Selmerel.RulesEngine.FunctionList.GetFunctions(typeof(ReportFileReader)).ToArray(), true, true);
			base.Verify(context, contextIndex, contextType);

			if (Parent != null)
			{
				VerifyPattern(context);
			}

			if (IsContainer && Children.Count > 0)
			{
				context.AddMessage(Localizable.Messages.ContainerRegionP0CannotHaveACollectionRegionAsAContainedRegion_AContainerCanHaveOnlyReferencedRegions.Text, Name);
			}

			if (IsOverlappedContainer && Children.Count > 0)
			{
				context.AddMessage(Localizable.Messages.OverlappingRegionP0CannotHaveACollectionRegionAsAnOverlappingRegion_TheOverlappingRegionMustBeAReferencedRegion.Text, Name);
			}

			if (IsOverlappedContainer && Referenced.Count > 1)
			{
				context.AddMessage(Localizable.Messages.AnOverlappingRegionCannotOverlapWithMoreThanOneRegion_TheOverlappingRegionP0ContainsMoreThanOneReferencedRegions.Text, Name);
			}
			
			if (this.IsMultiColumnRegion && RegionColumnStarts.Count < 2)
			{
				context.AddMessage(Localizable.Messages.ThereMustBeAtLeastTwoColumnStartPoints.Text, Name);
			}

			if (IsMultiColumnRegion)
			{
				if (Parent?.Parent != null)
				{
					context.AddMessage(Localizable.Messages.MulticolumnrRegionWarning.Text, Name);
				}
			}

			if (EndType == RegionEndType.RegularExpression && string.IsNullOrEmpty(patternRegionEnd))
			{
				context.AddMessage(Localizable.Messages.RegionEndTypeRegexButNoPatternDefined.Text, Name);
			}

			if (EndType == RegionEndType.SpecificText && string.IsNullOrEmpty(patternRegionEnd))
			{
				context.AddMessage(Localizable.Messages.RegionEndTypeStringButNoStringDefined.Text, Name);
			}

			foreach (ReportLayout layout in Children)
			{
				if (layout.RegionType != RegionType.Data)
				{
					context.AddMessage(Localizable.Messages.ChildRegionP0OfRegionP1IsNotADataRegion_OnlyDataRegionsAreAllowedAsChildrenOfThisRegion.Text, layout.Name,
					                   Name);
				}

				layout.Verify(context);
			}

			foreach (ReportLayout layout in Referenced)
			{
				if (Parent != null && layout.RegionType != RegionType.Data)
				{
					context.AddMessage(Localizable.Messages.ReferencedRegionP0OfRegionP1IsNotADataRegion_OnlyDataRegionsAreAllowedAsReferencedRegionsForThisRegion.Text, layout.Name,
					                   Name);
				}

				layout.Verify(context);
			}
		}

		/// <summary>
		/// Only the first pattern is checked, and reading Pattern adds an empty one if there are
		/// none.
		/// </summary>
		private void VerifyPattern(VerificationContext context)
		{
			if (LineCount <= 0)
			{
				context.AddMessage(Localizable.Messages.RegionP0LineCountMustBeGreaterThanZero.Text, Name);
			}

			if (Pattern.ApplyToLine >= LineCount)
			{
				context.AddMessage(Localizable.Messages.RegionP0ApplyPatternToLineIsGreaterThanRegionLineCount.Text, Name);
			}

			Pattern.Verify(context, this);
		}

		/// <summary>
		/// The start line is included so the result is never below it when ranges exist; null
		/// ranges give 0.
		/// </summary>
		private static int GetMaxFieldEnd(LayoutRange range, IEnumerable<FieldRange> fieldRanges)
		{
			if (fieldRanges != null)
			{
				return fieldRanges.Select(fieldRange => fieldRange.End.Line)
				                  .Concat(new[] {range.Start.Line})
				                  .Max();
			}

			return 0;
		}

		private int FindBlankLine(IReportReader reader, LayoutRange range)
		{
			int index = 0;
			ReportLine line;
			while ((line = reader.PeekLine(index)) != null)
			{
				if (range.IsHeaderFooterRow(index))
				{
					index++;
					continue;
				}

				string value = line.Text;

				if (string.IsNullOrEmpty(value) || (value.Trim()).Length == 0)
				{
					return index;
				}

				index++;
			}

			return index + 1;
		}

		/// <summary>
		/// Uses case-sensitive string.Contains on each alternative. A match before lineCountIndex
		/// is only noted, and the first match at or after it is returned. If only early matches
		/// were seen, lineCountIndex is returned; if none were seen, -1.
		/// </summary>
		private int FindSpecificTextRegionEnd(IReportReader reader, LayoutRange range, int lineCountIndex)
		{
			ReportLine line;
			string value;
			bool foundFirstMatch = false;
			string[] listPatternStrings = BreakStringsAtDelimiter(patternRegionEnd);
			int index = 0;

			while ((line = reader.PeekLine(index)) != null)
			{
				if (range.IsHeaderFooterRow(index))
				{
					index++;
					continue;
				}

				value = line.Text;
				foreach (string pt in listPatternStrings)
				{
					if (value.Contains(pt))
					{
						if (index < lineCountIndex)
						{
							foundFirstMatch = true;
						}
						else
						{
							return index;
						}
					}
				}

				index++;
			}

			if (foundFirstMatch)
			{
				return lineCountIndex;
			}

			return -1;
		}

		private int FindPatternRegionEnd(IReportReader reader, LayoutRange range, int lineCountIndex)
		{
			try
			{
				// The pattern is trimmed before use; an invalid or null pattern throws, and the
				// catch turns that into -1.
				Regex rx = new Regex(patternRegionEnd.Trim());

				ReportLine line;
				string value;
				bool foundFirstMatch = false;
				int index = 0;
				while ((line = reader.PeekLine(index)) != null)
				{
					if (range.IsHeaderFooterRow(index))
					{
						index++;
						continue;
					}

					value = line.Text;
					if (rx.IsMatch(value))
					{
						if (index < lineCountIndex)
						{
							foundFirstMatch = true;
						}
						else
						{
							// this is the end of the region                     
							return index;
						}
					}

					index++;
				}

				if (foundFirstMatch)
				{
					return lineCountIndex;
				}

				return -1;
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// For a floating pattern, the first matching pattern gives the horizontal shift, taken
		/// from its line's FloatingOffset only when that pattern floats fields. No match or no line
		/// means no fields.
		/// </summary>
		public FieldRange[] GetFieldRanges(IReportReader reader, LayoutRange regionRange)
		{
			int floatingOffset = 0;
			if (HasFloatingPattern)
			{
				var matchingPattern = GetMatchingPattern(reader);

				if (matchingPattern == null)
				{
					return Array.Empty<FieldRange>();
				}

				var line = reader.PeekLine(matchingPattern.ApplyToLine);
				if (line == null)
				{
					return Array.Empty<FieldRange>();
				}

				floatingOffset = matchingPattern is { IsFloatingPattern: true, FloatFields: true }
					? reader.PeekLine(matchingPattern.ApplyToLine).FloatingOffset
					: 0;
			}

			var fieldRanges = new List<FieldRange>(Fields.Count);
			// We can read composite fields, but not produce CompositeRecordObjects just yet. So we skip them. For now.
			foreach (ReportLayoutField item in Fields.Cast<ReportLayoutField>().Where(item => item.CompositeComponentType == CompositeDataComponentType.None))
			{
				var newRange = item.GetRange(reader, regionRange, floatingOffset);
				// A field that starts left of column 0 but ends to the right of it is clamped to
				// start at 0; field ranges not inside the region are dropped.
				if (newRange.End.Column > 0 && newRange.Start.Column < 0)
				{
					newRange.Start = new TextPosition(newRange.Start.Line, 0);
				}

				if (regionRange.Contains(newRange))
				{
					fieldRanges.Add(newRange);
				}
			}

			return fieldRanges.ToArray();
		}

		private LinePatternBase GetMatchingPattern(IReportReader reader)
		{
			return PatternsForMatching.FirstOrDefault(pattern => pattern.IsMatch(reader, pattern.ApplyToLine));
		}

		/// <summary>
		/// Get the text at a particular set of coordinates and use it to make a string.
		/// </summary>
		/// <returns>null on error or the string.</returns>
		public string GetValueStr(IReportReader reader, FieldRange fieldRange, bool autoEnd = false,
		                          List<EmbeddedHeaderFooterInfo> embeddedHeaderFooterInfos = null)
		{
			ReportFieldCoordinates fieldCoordinates = ComputeCoordinates(reader, fieldRange, autoEnd, embeddedHeaderFooterInfos);
			return ExtractValue(reader, fieldCoordinates, fieldRange.Field, autoEnd);
		}

		/// <summary>
		/// Lines inside embedded headers or footers, lines past the input and a negative start
		/// column are skipped. With autoEnd, each line's end is found from its text rather than
		/// from the field range.
		/// </summary>
		private ReportFieldCoordinates ComputeCoordinates(IReportReader reader, FieldRange fieldRange, bool autoEnd,
		                                                  List<EmbeddedHeaderFooterInfo> embeddedHeaderFooterInfos)
		{
			ReportFieldCoordinates coordinates = new ReportFieldCoordinates(fieldRange.Field);

			for (int i = 0; i < fieldRange.LineCount; i++)
			{
				int index = fieldRange.Start.Line + i;
				ReportLine line = reader.PeekLine(index);

				if (LineInEmbeddedHeaderFooter(embeddedHeaderFooterInfos, index))
				{
					continue;
				}

				if (line != null)
				{
					int start = fieldRange.Start.Column;

					if (start >= 0)
					{
						int end = autoEnd ? FindValueEnd(line.Text, start) : fieldRange.End.Column;
						coordinates.Add(index, start, end);
					}
				}
			}

			return coordinates;
		}

		private string ExtractValue(IReportReader reader, ReportFieldCoordinates coordinates, ReportLayoutField field, bool autoEnd)
		{
			string retVal = string.Empty;

			foreach (var position in coordinates.Positions)
			{
				ReportLine line = reader.PeekLine(position.LineIndex);

				if (line != null)
				{
					string text = GetValueStr(line, position.Start, position.End);

					if (!string.IsNullOrEmpty(text))
					{
						// With autoEnd the longest piece wins; otherwise non-empty pieces are
						// joined with single spaces, e.g. "ABC" and "DEF" give "ABC DEF".
						if (autoEnd)
						{
							retVal = (text.Length > retVal.Length) ? text : retVal;
						}
						else
						{
							if (retVal != string.Empty)
							{
								retVal += " ";
							}

							retVal += text;
						}
					}
				}
			}

			return field == null 
				? retVal 
				: field.ProcessReadString(retVal);
		}

		/// <summary>
		/// Each entry covers the half-open span from HeaderFooterStartRow up to start plus row
		/// count.
		/// </summary>
		private bool LineInEmbeddedHeaderFooter(List<EmbeddedHeaderFooterInfo> embeddedHeaderFooterInfos, int lineIndex)
		{
			if (embeddedHeaderFooterInfos == null)
			{
				return false;
			}

			foreach (var embeddedHeaderFooterInfo in embeddedHeaderFooterInfos)
			{
				if (lineIndex >= embeddedHeaderFooterInfo.HeaderFooterStartRow && lineIndex < embeddedHeaderFooterInfo.HeaderFooterStartRow + embeddedHeaderFooterInfo.HeaderFooterRowCount)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Built from ReportExpressionProcessor functions, whereas Verify uses ReportFileReader
		/// functions.
		/// </summary>
		public NetInterpreter GetInterpreter()
		{
			return LayoutExpressions.BuildCompileInterpreter(this, FunctionList.GetFunctions(typeof(ReportExpressionProcessor)).ToArray(), true, true);
		}

		public override NetInterpreter CreateValidationRulesInterpreter()
		{
			return GetInterpreter();
		}

		/// <summary>
		/// The value ends at the first of two whitespace characters in a row, so single spaces stay
		/// inside it; e.g. "AB CD  EF" from 0 ends at 5. Without such a pair it runs to the end of
		/// the line.
		/// </summary>
		private int FindValueEnd(string line, int startAt)
		{
			for (int i = Math.Max(startAt, 0); i < line.Length; i++)
			{
				char j = line[i];
				if (char.IsWhiteSpace(j) && i + 1 < line.Length && char.IsWhiteSpace(line[i + 1]))
				{
					return i;
				}
			}

			return line.Length;
		}

		/// <summary>
		/// A negative start is treated as 0 and a start past the text gives an empty string. A
		/// negative end takes the rest of the line, and an end beyond the line is clipped, e.g.
		/// "HELLO" from 3 to 10 gives "LO".
		/// </summary>
		private static string GetValueStr(ReportLine line, int start, int end)
		{
			start = Math.Max(0, start);
			string value = line.Text;
			if (string.IsNullOrEmpty(value) || (start) >= value.Length)
			{
				return string.Empty;
			}

			string retVal = end < 0
				? value.Substring(start)
				: value.Substring(start, Math.Min(value.Length - start, end - start));

			return retVal;
		}

		public virtual bool MatchesPattern(IReportReader reader, int applyToIndex = -1)
		{
			return IsMatch(reader, applyToIndex);
		}

		/// <summary>
		/// Tests this region first; if it does not match, descendants are searched unless this
		/// region is the container to skip. The index adjustment for headers and footers uses
		/// report, which descendants receive as null, so it applies only at this level.
		/// </summary>
		internal ReportLayout FindMatchingLayout(IReportReader reader, int applyToIndex, ReportLayout containerTobeSkipped = null, UdDocument report = null)
		{
			var pos = reader.CurrentPosition;
			
			applyToIndex = AdjustApplyToIndexForHeadersFooters(reader, applyToIndex, report);
			
			// First, have a look at the layout itself. If no match, then look into descendants, if any.
			if (MatchesPattern(reader, applyToIndex))
			{
				return this;
			}

			if (containerTobeSkipped != null && containerTobeSkipped == this)
			{
				return null;
			}

			return FindMatchInDescendents(reader, applyToIndex);
		}

		private int AdjustApplyToIndexForHeadersFooters(IReportReader reader, int applyToIndex, UdDocument report)
		{
			if (report == null || !(report.HasFooter || report.HasHeader))
			{
				return applyToIndex;
			}

			var highestPlusOne = 0;

			foreach (var item in PatternsForMatching)
			{
				if (item.ApplyToLine > highestPlusOne)
				{
					highestPlusOne = item.ApplyToLine;
				}
			}

			if (highestPlusOne == 0)
			{
				return applyToIndex;
			}
		
			// go down to the highest pattern and find the footer from there
			var adjusted = highestPlusOne;
			var footerFoundFrom = -1;
			for (int i = 1; i <= highestPlusOne; i++)
			{
				// footer is matched
				if (report.FooterLayout?.FindMatchingLayout(reader, i) != null)
				{
					adjusted += report.FooterLayout.LineCount;
					footerFoundFrom = i;
					break;
				}
			}
			
			if (adjusted != highestPlusOne)
			{
				// go up one footerfrom+1, and add it there so we can also check header
				for (int i = footerFoundFrom + 1, y = adjusted; i <= y; i++)
				{
					// header is matched
					if (report.HeaderLayout?.FindMatchingLayout(reader, i) != null)
					{
						adjusted += report.HeaderLayout.LineCount;
					}
				}
			}
			else // add the header from the start
			{
				for (int i = 1; i <= highestPlusOne; i++)
				{
					// header is matched
					if (report.HeaderLayout?.FindMatchingLayout(reader, i) != null)
					{
						adjusted += report.HeaderLayout.LineCount;
					}
				}
			}

			if (adjusted == highestPlusOne)
			{
				return applyToIndex;
			}

			return adjusted;
		}

		/// <summary>
		/// Children are tried before referenced regions, each depth-first, and the first match
		/// wins.
		/// </summary>
		public ReportLayout FindMatchInDescendents(IReportReader reader, int applyToIndex)
		{
			for (int i = 0; i < Children.Count; i++)
			{
				var retVal = ((ReportLayout)Children[i]).FindMatchingLayout(reader, applyToIndex);

				if (retVal != null)
				{
					return retVal;
				}
			}

			for (int i = 0; i < Referenced.Count; i++)
			{
				var retVal = ((ReportLayout)Referenced[i]).FindMatchingLayout(reader, applyToIndex);

				if (retVal != null)
				{
					return retVal;
				}
			}

			return null;
		}

		public void SetErrorInfo()
		{
			// Every field's error text is cleared first, so the second loop verifies each field in
			// its own context and keeps only the first error message.
			foreach (ReportLayoutField field in Fields)
			{
				field.ErrorText = string.Empty;
			}

			foreach (ReportLayoutField field in Fields)
			{
				if (string.IsNullOrEmpty(field.ErrorText))
				{
					LayoutVerificationContext context = new LayoutVerificationContext(this);
					field.Verify(context);

					if (context.Errors.Count > 0)
					{
						field.ErrorText = context.Errors[0].Message;
					}
				}
			}
		}

		/// <summary>
		/// Each field is moved separately, so a field that would leave the line stays put while the
		/// others shift.
		/// </summary>
		internal void MoveMarkers(int chars, int maxLineLength)
		{
			foreach (ReportLayoutField field in Fields)
			{
				MoveFieldMarkers(chars, field, maxLineLength);
			}
		}

		public void MoveFieldMarkers(int chars, ReportLayoutField field, int maxLineLength)
		{
			// The move is refused if the field would start before 0 or end at or past
			// maxLineLength, e.g. start 10 and length 5 with max 80: -12 gives -2 and 66 gives 76
			// + 5 = 81, so neither moves.
			if (field.StartColumn + chars + field.Length < maxLineLength && field.StartColumn + chars >= 0)
			{
				field.StartColumn = field.StartColumn + chars;
			}
		}

		public void ChangeFieldLength(ReportLayoutField field, int count, int maxLineLength)
		{
			// The length never drops below 1 and must fit between StartColumn and maxLineLength,
			// e.g. start 70, max 80, length 8: adding 3 gives 11 > 10, which is refused.
			if (field.Length + count < 1)
			{
				return;
			}

			int maxlineLen = maxLineLength - field.StartColumn;
			if (field.Length + count <= maxlineLen)
			{
				field.Length += count;
			}
		}

		public void IgnoreCurrentFieldBoundaryError(ReportLayoutField field, bool isLeft, bool ignore)
		{
			if (isLeft)
			{
				field.IgnoreFieldVerificationLeft = ignore;
			}
			else
			{
				field.IgnoreFieldVerificationRight = ignore;
			}
		}

		/// <summary>
		/// Returns the last listed start that characterPos is strictly greater than, e.g. starts
		/// {0, 40, 80}: position 45 gives 40 and position 40 gives 0. Only this region's own starts
		/// are used, so a nested region without its own starts gets 0.
		/// </summary>
		public int GetColumnOffset(int characterPos)
		{
			if (!IsInMultiColumnRegion || RegionColumnStarts.Count == 0)
			{
				return 0;
			}

			for (int i = RegionColumnStarts.Count; i > 0; i--)
			{
				if (characterPos > RegionColumnStarts[i - 1])
				{
					return RegionColumnStarts[i - 1];
				}
			}

			return 0;
		}

		/// <summary>
		/// Returns this region's starts when it has any, otherwise the nearest ancestor's; a root
		/// region without starts gives null.
		/// </summary>
		public List<int> GetRegionColumnStartsFromAncestors()
		{
			if (RegionColumnStarts.Count > 0)
			{
				return RegionColumnStarts;
			}

			return ((ReportLayout)Parent)?.GetRegionColumnStartsFromAncestors();
		}

		internal void BuildFieldListByPosition()
		{

		}
	}
}
