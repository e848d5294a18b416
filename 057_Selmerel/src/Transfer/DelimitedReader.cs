/*
 * Reads delimited text records from the base reader's StreamReader, splitting them into fields
 * with quote handling and tracking a position for offset-bounded reads. Open first normalizes the
 * record delimiter; then header rows and records are read. ReadLine returns raw record text that
 * BreakAtDelimiters splits afterwards. ReadRecord2 splits fields while it scans and is used only
 * when a layout exists and the preparse filter processes all records. Characters are consumed
 * through ReadCharFromFile, which shares a one-character peek slot with PeekAhead and counts each
 * character once in BytesRead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
	internal class DelimitedReader : FileReader
	{
		/// <summary>
		/// Typed cache of the base options, filled lazily by the Options property.
		/// </summary>
		private DelimitedReaderOptions _DelimitedOptions;
		private bool _IsUtf7;
		private string _RecordText;
		/// <summary>
		/// Counts characters, not bytes: it is incremented once per ReadCharFromFile call,
		/// including delimiter second characters consumed there.
		/// </summary>
		private long BytesRead;
		private bool IsDelimiterCrLf;
		/// <summary>
		/// Starting StringBuilder capacity for ReadRecord2; it grows to the longest record length
		/// seen so far.
		/// </summary>
		private int longestRecord = 50;
		/// <summary>
		/// -1 means no character is held back; PeekAhead stores one here and the next
		/// ReadCharFromFile returns it.
		/// </summary>
		private int PeekedChar = -1;

		public DelimitedReader(DelimitedLayout layout, IFlowRuntimeContext context = null, long startOffset = 0,
			long endOffset = 0) : base(layout, context, startOffset, endOffset)
		{
			// Offsets are assigned after Init so that CurrentPosition measures from StartOffset.
			Init(layout);
			StartOffset = startOffset;
			EndOffset = endOffset;
		}

		public DelimitedReader(DelimitedLayout layout, string filePath, IFlowRuntimeContext context) 
			: base(layout, filePath, null)
		{
			Context = context;
			Init(layout);
		}

		public DelimitedReader(DelimitedLayout layout, IFlowRuntimeContext context, Stream stream, bool ownsStream = false) :
			base(layout, stream, ownsStream)
		{
			Context = context;
			Init(layout);
		}

		public DelimitedReader(DelimitedLayout layout, TextReader reader) : base(layout, reader)
		{
			// Only the options are set here, so _IsUtf7 stays false and percent-complete support
			// is not enabled as in Init.
			Options = layout.ReaderOptions;
		}

		public DelimitedReader(string filePath, DelimitedReaderOptions options) : base(filePath, options)
		{
			// it is assumed that at this point RecordDelimiter is encoded json escape sequence i.e.
			// [tab] -> "\t"
			// T     -> "T"
			Options.RecordDelimiter = Core.ValueConverter.ConvertRecordDelimiter(Options.RecordDelimiter);
			_IsUtf7 = Options.Encoding == "utf-7";
		}

		public DelimitedReader(DelimitedReaderOptions options) : base(options)
		{
			_IsUtf7 = Options.Encoding == "utf-7";
		}


		private DelimitedReaderOptions Options
		{
			// Casts the base _Options once; the setter writes both fields so the base class and
			// this cache stay in sync.
			get { return _DelimitedOptions ?? (_DelimitedOptions = (DelimitedReaderOptions) _Options); }
			set { _Options = _DelimitedOptions = value; }
		}

		/// <summary>
		/// Absolute position used to stop at EndOffset, e.g. StartOffset 1000 plus 250 characters
		/// read gives 1250.
		/// </summary>
		private long CurrentPosition => BytesRead + StartOffset;

		private void Init(DelimitedLayout layout)
		{
			Options = layout.ReaderOptions;
			Layout = layout;
			CanProvidePercentComplete = true;
			_IsUtf7 = Options.Encoding == "utf-7";
		}

		public override void Open()
		{
			// The delimiter is converted and the CRLF flag cached before the base open, so the
			// terminator checks see the converted form.
			Options.RecordDelimiter = Core.ValueConverter.ConvertRecordDelimiter(Options.RecordDelimiter);
			IsDelimiterCrLf = Options.RecordDelimiter == "\r\n";
			base.Open();
		}

		public override async Task OpenAsync()
		{
			Options.RecordDelimiter = Core.ValueConverter.ConvertRecordDelimiter(Options.RecordDelimiter);
			IsDelimiterCrLf = Options.RecordDelimiter == "\r\n";
			await base.OpenAsync();
		}

		protected override void ReadHeaderRecord()
		{
			// At least one line is read even when HeaderRowCount is 0; a null line (end of data)
			// stops early.
			for (int i = 0; i < Math.Max(Options.HeaderRowCount, 1); i++)
			{
				var record = ReadLine();
				if (record == null)
				{
					break;
				}

				if (string.IsNullOrEmpty(record))
				{
					throw new ReaderException(string.Format(Messages.FileP0DoesNotContainSpecifiedHeaderRows.Text, FilePath));
				}

				// The first header line supplies the field names, and later lines supply per-field
				// header values indexed by row i and column j.
				if (i == 0)
				{
					HeaderRecord = new Record();

					// We use BreakAtDelimiters directly on RecordValues to avoid adding escape chars during record parse
					BreakAtDelimiters(HeaderRecord.RecordValues, record);

					HeaderRecord.RecordText = record;
				}
				else
				{
					var headerFieldsRecord = new Record {RecordText = record};
					BreakRecord(headerFieldsRecord);

					for (int j=0; j< headerFieldsRecord.RecordValues.Count;j++)
					{
						SetHeaderFieldValue(i,j,headerFieldsRecord.RecordValues[j]);
					}
				}
			}
		}

		protected override Record ReadRecord()
		{
			Record record;

			// Line-based path: without a layout, or when a preparse filter applies, whole lines
			// are read so IsPreparseValid can test the raw text before splitting.
			if (Layout == null || Options.PreparserFilterType != PreparseFilterType.ProcessAll)
			{
				string recordText;

				do
				{
					recordText = _RecordText = ReadLine();
					// A blank or missing line ends reading for this call.
					if (string.IsNullOrWhiteSpace(recordText))
					{
						return null;
					}

					record = Layout == null ? new Record() : new Record(Layout);
					record.RecordText = recordText;
				} while (!IsPreparseValid(recordText));

				BreakRecord(record);
			}
			else
			{
				record = ReadRecord2();
				// With header matching, the positional list is filled from the typed values when
				// the scan left it empty.
				if (record != null && Options.ColumnMatching == ColumnMatching.UseFieldHeaders && record.RecordValues.Count == 0)
				{
					record.RecordValues.AddRange(record.Values);
				}
			}

			if (record == null)
			{
				return null;
			}

			// The record number advances only for records actually returned.
			int recordIndex = ++_CurrentRecordNumber;
			record.RecordIndex = recordIndex;

			return record;
		}

		internal override void ParseRecord(Record record)
		{
			// handled prior to record object creation
		}

		/// <summary>
		/// Scans one record character by character, ending fields at unquoted field delimiters and
		/// records at unquoted record terminators. Quoted sections may hold delimiters, and a
		/// doubled quote yields one literal quote. Records whose layout fields are all null or
		/// empty are discarded and scanning continues.
		/// </summary>
		private Record ReadRecord2()
		{
			var builder = new StringBuilder(longestRecord);
			var record = Layout == null ? new Record() : new Record(Layout);
			long quoteBegan = -1;
			bool inQuotes = false;
			int fieldIndex = 0, charactersRead = 0;
			string delimiter = Options.FieldDelimiter;
			string recordTerminator = Options.RecordDelimiter;
			char quote = Options.QuoteChar;
			long recordStart = BytesRead;
			while (true)
			{
				int charFromFile = ReadCharFromFile();
				if (charFromFile == -1)
				{
					// At end of data, a record with at least one completed field is finished with
					// the pending text; otherwise only an empty buffer returns null.
					if (fieldIndex > 0)
					{
						SetField(builder, record, fieldIndex);
						return record;
					}

					if (builder.Length == 0)
					{
						return null;
					}
				}

				charactersRead++;
				CheckRecordForLargestSupported(builder);

				if (IsBinary(charFromFile))
				{
					continue;
				}

				// Reached at end of data only when no field was completed but text is pending; an
				// open quote raises an error, otherwise the last field is kept unless every field
				// is null.
				if (charFromFile == -1) // EOF
				{
					if (charactersRead > 0)
					{
						if (inQuotes)
						{
							ThrowUnterminatedQuoteError(builder, quoteBegan);
						}
						else
						{
							SetField(builder, record, fieldIndex);
							if (!IsEveryFieldNull(record))
							{
								return record;
							}

							return null;
						}
					}
					else
					{
						return null;
					}
				}

				if (IsRecordTerminator(charFromFile, recordTerminator))
				{
					if (inQuotes)
					{
						// With this option, the terminator is kept inside the quoted value as the
						// full delimiter string, e.g. "\r\n".
						if (Options.AllowRecordDelimiterInsideField)
						{
							builder.Append(recordTerminator);
							continue;
						}
						ThrowUnterminatedQuoteError(builder, quoteBegan);
					}
					SetField(builder, record, fieldIndex);
					charactersRead = 0;
					// Blank lines become all-null records; the values and field index are reset so
					// the next line starts a fresh record.
					if (IsEveryFieldNull(record))
					{
						record.RecordValues.Clear();
						fieldIndex = 0;
						continue;
					}

					// Widens the next builder's starting capacity to this record's length in
					// characters.
					longestRecord = (int) Math.Max(longestRecord, BytesRead - recordStart);
					return record;
				}

				bool charIsQuote = IsQuoteChar(charFromFile, quote);
				if (!inQuotes && IsFieldTerminator(charFromFile, delimiter))
				{
					SetField(builder, record, fieldIndex++);
					continue;
				}

				// A quote opens a quoted section only at the start of a field; leading whitespace
				// already collected stays in the value.
				if (!inQuotes && charIsQuote && IsBuilderEmptyOrWhitespace(builder))
				{
					inQuotes = true;
					quoteBegan = charactersRead;
					continue;
				}

				if (inQuotes && charIsQuote)
				{
					// A doubled quote such as "" inside quotes appends one quote; the peeked
					// second quote is then consumed through ReadCharFromFile so it is counted.
					if (IsQuoteChar(PeekAhead(), quote))
					{
						builder.Append((char) charFromFile);
						ReadCharFromFile();
						continue;
					}

					inQuotes = false;
					quoteBegan = -1;
					continue;
				}

				builder.Append((char) charFromFile);
			}
		}

		private static bool IsBuilderEmptyOrWhitespace(StringBuilder sb)
		{
			if (sb.Length == 0)
			{
				return true;
			}

			for (int i = 0; i < sb.Length; i++)
			{
				if (!char.IsWhiteSpace(sb[i]))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Applies the null rules in order: empty text gives null, then trimming, then
		/// empty-as-null, then the null marker. For example, "  " with TrimStrings and
		/// TreatEmptyStringAsNull becomes "" and then null.
		/// </summary>
		private void SetField(StringBuilder builder, Record record, int fieldIndex)
		{
			var recordString = builder.Length == 0 ? null : builder.ToString();
			if (Options.TrimStrings)
			{
				recordString = recordString?.Trim();
			}
			if (Options.TreatEmptyStringAsNull && recordString != null)
			{
				recordString = recordString.Length == 0 ? null : recordString;
			}
			if (!string.IsNullOrEmpty(Options.NullValueString))
			{
				if (recordString == Options.NullValueString)
				{
					recordString = null;
				}
			}
			// Every value goes to the positional list, but a typed slot is written only when the
			// layout has that many elements.
			record.RecordValues.Add(recordString);

			// There are cases when fields aren't predefined, e.g. CalculatedFieldLayout
			if (fieldIndex < record.Meta.Elements.Count)
			{
				record[fieldIndex] = recordString;
			}
			// Clears the shared builder so the next field starts empty.
			builder.Clear();
		}

		private int ReadCharFromFile()
		{
			BytesRead++;
			if (PeekedChar != -1)
			{
				var res = PeekedChar;
				PeekedChar = -1;
				return res;
			}

			return StreamReader.Read();
		}

		private int PeekAhead()
		{
			PeekedChar = StreamReader.Read();
			return PeekedChar;
		
		}

		private bool IsFieldTerminator(int charFromFile, string delimiter)
		{
			if (delimiter.Length == 1)
			{
				return charFromFile == delimiter[0];
			}

			// For a two-character delimiter, IsDelimiter confirms the second character and
			// consumes it; longer delimiters throw there.
			return charFromFile == delimiter[0] && IsDelimiter(delimiter);
		}

		private bool IsRecordTerminator(int charFromFile, string delimiter)
		{
			if (delimiter.Length == 1)
			{
				return charFromFile == delimiter[0];
			}

			// With a CRLF delimiter a bare line feed also ends a record.
			if (charFromFile == '\n' && IsDelimiterCrLf)
			{
				return true;
			}

			if (delimiter.Length == 2)
			{
				if (charFromFile == delimiter[0] && StreamReader.Peek() == delimiter[1])
				{
					// Consume the 2nd character
					ReadCharFromFile();
					return true;
				}
				return false;
			}

			return charFromFile == delimiter[0] && IsDelimiter(delimiter);
		}

		/// <summary>
		/// Only the typed values are checked, so extra positional values beyond the layout do not
		/// keep a record alive.
		/// </summary>
		private bool IsEveryFieldNull(RecordObject record)
		{
			foreach (var value in record.Values)
			{
				if (value is string s)
				{
					if (s.Length > 0)
					{
						return false;
					}
				}
				else if (value != null)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Discards characters up to and including the next record terminator, so the following
		/// read starts at a record boundary.
		/// </summary>
		protected override void MoveToRecordStart()
		{
			int charFromFile;
			do
			{
				charFromFile = ReadCharFromFile();
			} while (charFromFile != -1 && !IsRecordTerminator(charFromFile));
		}

		internal override string ReadLine()
		{
			// Checked only before a line starts, so a record that begins before EndOffset is read
			// to its end even past it.
			if (EndOffset != 0 && CurrentPosition >= EndOffset)
			{
				return null;
			}

			// Quote characters are kept in the returned text; the quote state only stops
			// terminators from ending the line, and a terminator inside quotes raises an error.
			StringBuilder record = new StringBuilder(1024);
			long quoteBegan = -1;
			bool inQuotes = false;

			while (true)
			{
				int charFromFile = ReadCharFromFile();

				CheckRecordForLargestSupported(record);

				if (IsBinary(charFromFile))
				{
					continue;
				}

				if (charFromFile == -1) // EOF
				{
					if (record.Length > 0)
					{
						if (inQuotes)
						{
							ThrowUnterminatedQuoteError(record, quoteBegan);
						}
						else // no quotes
						{
							string lastLine = record.ToString();
							if (!IsAllWhiteSpace(lastLine))
							{
								return lastLine;
							}
						}
						return null;
					}
					else
					{
						return null;
					}
				}

				if (IsRecordTerminator(charFromFile))
				{
					if (inQuotes)
					{
						ThrowUnterminatedQuoteError(record, quoteBegan);
					}
					// Empty and whitespace-only lines are skipped rather than returned.
					if (record.Length == 0)
					{
						continue;
					}

					var str = record.ToString();
					if (IsAllWhiteSpace(str))
					{
						continue;
					}

					return str;
				}

				bool charIsQuote = IsQuoteChar(charFromFile);
				if (!inQuotes)
				{
					if (charIsQuote)
					{
						inQuotes = true;
						// quoteBegan is the quote's index in the text, reported in the error. A
						// doubled quote toggles the state off and on again, so a,"b""c",d ends
						// outside quotes.
						quoteBegan = record.Length;
					}
				}
				else if (charIsQuote && quoteBegan != record.Length)
				{
					inQuotes = false;
					quoteBegan = -1;
				}

				record.Append((char)charFromFile);
			}
		}

		private bool IsRecordTerminator(int charFromFile)
		{
			// && binds before ||: a line feed counts for a CRLF delimiter, or the first delimiter
			// character counts when IsDelimiter confirms the rest.
			return charFromFile == '\n' && Options.RecordDelimiter == "\r\n" ||
				   (charFromFile == Options.RecordDelimiter[0] && IsDelimiter(Options.RecordDelimiter));
		}

		private bool IsDelimiter(string delimiter)
		{
			switch (delimiter.Length)
			{
				case 1:
					return true;
				case 2:
					// Uses StreamReader.Peek, not PeekAhead; a match consumes the second character
					// through ReadCharFromFile so BytesRead counts it.
					if (StreamReader.Peek() == delimiter[1])
					{
						// Consume the 2nd character
						ReadCharFromFile();
						return true;
					}
					return false;
				default:
					throw new TransferException(string.Format(Messages.DelimitersLargerThanTwoCharactersAreNotSupported.Text, Name), Name);
			}
		}

		private void ThrowUnterminatedQuoteError(StringBuilder record, long quoteBegan)
		{
			// The exception carries a record holding the text gathered so far and a message with
			// the quote's start position.
			var readerRecord = Layout != null ? new Record(Layout) : new Record();
			readerRecord.RecordText = record.ToString();
			var logEntry = string.Format(Messages.UnterminatedTextQualifierStartedOnPositionP0.Text, quoteBegan);
			readerRecord.Messages.Add(new LogMessageInfo(-1, null, logEntry, ProcessingStep.Reading));
			throw new ReaderRecordException(readerRecord);
		}

		protected override bool IsBinary(int c)
		{
			// Under UTF-7, characters above 127 are dropped from both read loops.
			return _IsUtf7 && c > 127;
		}

		private bool IsQuoteChar(int charFromFile)
		{
			int quote = Options.QuoteChar;

			return IsQuoteChar(charFromFile, quote);
		}

		private bool IsQuoteChar(int charFromFile, int quote)
		{
			// A quote character of 0 turns quote handling off.
			if (quote == 0)
			{
				return false;
			}

			if (charFromFile == quote)
			{
				return true;
			}

			if (_IsUtf7 && quote == '\"')
			{
				// Under UTF-7 with a double-quote qualifier, codes 147 and 148 also count as
				// quotes.
				return (charFromFile >= 147 && charFromFile <= 148);
			}

			return false;
		}

		private bool IsAllWhiteSpace(string str)
		{
			return str.All(char.IsWhiteSpace);
		}

		private void BreakRecord(Record record)
		{
			var cachedRecord = record.RecordText;

			// We use  BreakAtDelimiters directly on RecordValues to avoid adding escape chars during record parse
			var error = BreakAtDelimiters(record.RecordValues, cachedRecord);
			// Short lines are padded with nulls up to the layout's field count, so later code can
			// index every field.
			if (Layout != null && record.RecordValues.Count < Layout.Fields.Count)
			{
				for (int i = record.RecordValues.Count; i < Layout.Fields.Count; i++)
				{
					record.RecordValues.Add(null);
				}
			}

			if (!string.IsNullOrEmpty(error))
			{
				// On a split error the raw text is restored for the exception's record; on success
				// it is cleared, so ProcessingExpressions rebuilds it with GetRecordText.
				record.RecordText = cachedRecord;
				record.Messages.Add(new LogMessageInfo(-1, null, error, ProcessingStep.Reading));
				throw new ReaderRecordException(record);
			}

			record.RecordText = null;
		}

		protected override void ProcessingExpressions(Record record)
		{
			// Keeps the current record's text for the GetRecordText expression function, falling
			// back to rebuilding it when RecordText was cleared.
			_RecordText = record.RecordText ?? record.GetRecordText();

			base.ProcessingExpressions(record);
		}

		[Function("Returns text of the current record.")]
		[Category("Action Specific")]
		public virtual string GetRecordText(NetContext context)
		{
			return _RecordText;
		}

		internal string BreakAtDelimiters(ArrayList record, string recordText)
		{
			return BreakAtDelimiters(record, recordText, Options.FieldDelimiter, Options.QuoteChar, true);
		}

		internal static string BreakAtDelimiters(ArrayList record, string recordText, string fieldDelimiter,
			char quoteChar, bool ignoreLeadingSpaces = true)
		{
			switch (fieldDelimiter)
			{
				// This delimiter value makes the whole line one field and returns null instead of
				// an error string; "#9" stands for a tab.
				case "\uffff\uffff":
					record.Add(recordText);
					return null;
				case "#9":
					fieldDelimiter = "\t";
					break;
			}

			bool inQuotes = false;
			var sb = new StringBuilder(64);
			int quotesBegan = -1;

			for (int i = 0; i < recordText.Length; i++)
			{
				char c = recordText[i];
				bool charIsQuote = quoteChar == c;

				if (!inQuotes)
				{
					if (charIsQuote)
					{
						// A quote after text has started is literal, so ab"c stays one value.
						if (sb.Length != 0)
						{
							sb.Append(c);
						}
						else
						{
							inQuotes = true;
							quotesBegan = i;
						}
					}
					else if (c == fieldDelimiter[0] && Common.IsDelimiter(recordText, fieldDelimiter, i))
					{
						// Values ending at a delimiter are trimmed when ignoreLeadingSpaces is
						// set, and i skips the rest of a multi-character delimiter. For example,
						// x,"a""b",y gives x, a"b and y.
						record.Add(ignoreLeadingSpaces ? sb.ToString().Trim() : sb.ToString());
						sb.Length = 0;
						i += fieldDelimiter.Length - 1;
					}
					else if (!(char.IsWhiteSpace(c) && sb.Length == 0 && ignoreLeadingSpaces))
					{
						// Do not add space if it's first and ignoreLeadingSpaces == true
						sb.Append(c);
					}
				}
				else if (!charIsQuote)
				{
					sb.Append(c);
				}
				else
				{
					// A quote as the final character closes the section and ends the scan.
					if (i >= recordText.Length - 1)
					{
						inQuotes = false;
						quotesBegan = -1;
						break;
					}

					if (quoteChar == recordText[i + 1])
					{
						sb.Append(c);
						i++;
					}
					else
					{
						inQuotes = false;
						quotesBegan = -1;
					}
				}
			}

			// Adding the last value the Stream Reader reads to the Record
			if (!inQuotes)
			{
				// The last value is not trimmed, and a trailing delimiter yields a final empty
				// value, e.g. "a," gives a and "".
				record.Add(sb.ToString());
			}

			sb.Length = 0;
			var error = string.Empty;
			if (inQuotes)
			{
				error = string.Format(Messages.UnterminatedTextQualifierStartingAtP0.Text, quotesBegan);
			}

			// Empty on success, or a message with the opening quote's index when a quote stays
			// open; in that case the last value is not added.
			return error;
		}

		protected override ILayout BuildLayoutFromFile()
		{
			// The options are cloned so the 1000-record sample size does not change this reader's
			// own options.
			DelimitedReaderOptions options = Options.CloneObject();
			options.NumberOfRecordsToReadForLayoutBuilding = 1000;

			var builder = new DelimitedLayoutBuilder(options);
			return builder.Build(new DesignerContext {DocumentContext = Context.DocumentContext});
		}
	}
}
