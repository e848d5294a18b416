/*
 * Reads the message ID and version from an EDI file's transaction header into an existing
 * EdiTransactionOptions object and returns that same object. A segment reader matching the dialect
 * is created and initialized. An exception during initialization leaves SourceFileInfoSet false,
 * and a successful header read also clears Partner. The file path, options and reader are kept in
 * fields that each call overwrites.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Edi
{
	/// <summary>
	/// Defines a reader of source info from EDI files.
	/// </summary>
	public class EdiSourceInfoReader
	{
		private EdiSegmentReader SegmentReader;
		private EdiTransactionOptions Options;
		private string FilePath;
		
		private EdiSegmentReader CreateSegmentReader(EdiReaderWriterOptions options)
		{
			// Edifact and HL7 get their own readers, built with a third constructor argument of
			// false; every other dialect uses the base reader.
			var segmentReader = Options.EdiDialectType switch
			{
				EdiDialects.Edifact => Activator.CreateInstance(typeof(EdifactEdiSegmentReader), FilePath, options, false) as EdiSegmentReader,
				EdiDialects.HL7 => Activator.CreateInstance(typeof(Hl7EdiSegmentReader), FilePath, options, false) as EdiSegmentReader,
				_ => new EdiSegmentReader(FilePath, options)
			};

			return segmentReader;
		}

		private bool TryReadFromFile()
		{
			var transactionLine = SegmentReader.ReadTransactionHeaderLine();
			if (transactionLine == null)
				return false;

			Options.MessageVersion = SegmentReader.ReadMessageVersion(transactionLine);
			Options.Message = SegmentReader.ReadMessageId(transactionLine);
			Options.Partner = null;

			return true;
		}

		private bool InitializeSegmentReader()
		{
			try
			{
				SegmentReader.Initialize();
				return true;
			}
			catch
			{
				return false;
			}
		}

		private void DisposeSegmentReader()
		{
			SegmentReader.Dispose();
		}
		
		private bool TryCreateAndInitializeSegmentReader()
		{
			var rwOptions = Options.CreateRWOptions();
			SegmentReader = CreateSegmentReader(rwOptions);
			return InitializeSegmentReader();
		}
		
		public EdiTransactionOptions ExtractSourceFileMessageAndVersion(EdiTransactionOptions options, string filePath)
		{
			FilePath = filePath;
			Options = options;
			// Reset first so that a failed initialization or a missing header reports false.
			Options.SourceFileInfoSet = false;
			
			if (TryCreateAndInitializeSegmentReader())
			{
				if (TryReadFromFile())
					Options.SourceFileInfoSet = true;
				
				DisposeSegmentReader();
			}

			return Options;
		}
	}
}
