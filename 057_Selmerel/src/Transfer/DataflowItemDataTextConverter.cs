/*
 * Converts files to text as a dataflow item, working either as a source that reads one configured
 * file or as a set transformation whose input carries a FilePath element. Its layout and its
 * display, inbound and outbound metadata expose a single string "Text" output; the metadata is
 * built lazily and rebuilt after a rename. The item is validated twice: CanMoveNext checks the
 * editor state and stops at the first problem, while Verify reports every problem to the flow
 * document verifier. CreateProcessor hands the item to a source or transformation service, and
 * helpers at the end filter PDF pages into temp files, copy files under unique temp names, record
 * temp files and split text on form feeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Localization;
using Python;
using System.ComponentModel;
using Selmerel.Transfer.Dataflow;
using System.Text.RegularExpressions;
using Selmerel.DataContracts.PythonServer;
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
	[FlowTemplateName("TextConverter")]
	public class DataflowItemDataTextConverter : DataflowItemDataSource, IHasLayout
	{
		/// <summary>
		/// Only DeleteTempFiles adds to this list, and this class never deletes the recorded files
		/// itself.
		/// </summary>
		internal List<string> filesToDelete = new List<string>();
		internal List<string> outputPages = new List<string>();
		/// <summary>
		/// Each meta is built on first access and then cached; ResetMetas swaps in fresh Lazy
		/// instances so the next access rebuilds with the current Name.
		/// </summary>
		private Lazy<MetaObject> _displayMetaLazy;
		private Lazy<MetaObject> _inboundMetaLazy;
		private Lazy<MetaObject> _outboundMetaLazy;
		
		/// <summary>
		/// Shown in the editor and verified only when the item is not a transformation.
		/// </summary>
		[ParameterizeFilePath(164,
			Required = true,
			Description = "Specify the file path of the input data source.",
			FileTypesAllowed = new[] { FileType.Pdf, FileType.Excel, FileType.Xlsx, FileType.Excelb, FileType.Excelm, FileType.Excelx, FileType.Html, FileType.Csv, FileType.Delimited, FileType.FixedLength, FileType.Printreport, FileType.HtmlCSSFile, FileType.StarOfficeSPreadSheet, FileType.StarOfficeSSpreadsheetTemplate, FileType.InternetData, FileType.FlexibleWithSubtypeDelimited, FileType.FlexibleWithSubtypeFixedLength, FileType.FlexibleSubtypeNodeInDelimited, FileType.FlexibleSubtypeNodeInFixedLength, FileType.FlexibleSubtypeNodeInDelimitedWithOccurrence, FileType.FlexibleSubtypeNodeInFixedLengthWithOccurrence, FileType.TabDelimited, FileType.Word, FileType.WordX, FileType.FromClipboard })]
		public FilePath SourceFilePath { get; set; } = new FilePath();

		[Parameterize(167, ValueType = ParameterValueType.Directory, Description = "Specify the file path where the extracted text will be saved.")]
		public FilePath OutputDirectory { get; set; } = new FilePath();

		/// <summary>
		/// The selected SpeechToTextModel decides which of its connection, credentials and bucket
		/// fields are shown and required.
		/// </summary>
		public AudioModelConversionBase SpeechConverterOptions { get; set; } = new AudioModelConversionBase();

		/// <summary>
		/// TextConverterModel decides whether the shared connection, resolution and API flow path
		/// are shown and required; PagesToRead must pass ValidatePagesToRead.
		/// </summary>
		[ParameterContainer(173, IsExpanded = true, ParameterLabel = "PDF Converter Options")]
		public TextModelConversionBase PDFConverterOptions { get; set; } = new TextModelConversionBase();

		/// <summary>
		/// Its column spacing, trailing blank lines and tab size must all be zero or more, checked
		/// in both CanMoveNext and Verify.
		/// </summary>
		[ParameterContainer(175, IsExpanded = true)]
		public ExcelDelimitedFileToTextRequest ExcelConverterOptions { get; set; } = new ExcelDelimitedFileToTextRequest();

		/// <summary>
		/// Returned by SharedConnectionName when neither an audio nor an OCR connection applies; it
		/// starts empty.
		/// </summary>
		private string _sharedConnectionName = string.Empty;

		public DataflowItemDataTextConverter()
		{
			// The single "Text" string field matches the read-only Text element of the
			// transformation metas.
			Layout = new RecordLayout();
			Layout.AddField(new RecordField("Text", DataType.String));
			
			_displayMetaLazy = new Lazy<MetaObject>(BuildDisplayMeta);
			_inboundMetaLazy = new Lazy<MetaObject>(BuildInboundMeta);
			_outboundMetaLazy = new Lazy<MetaObject>(BuildOutboundMeta);
		}

		public override FlowActionTemplateType TemplateType =>
			IsTransformation ? FlowActionTemplateType.SetTransformation : FlowActionTemplateType.Source;

		/// <summary>
		/// Source mode is outbound only, which is why BuildInboundMeta returns null in that mode.
		/// </summary>
		protected override MetaUsage SingleMetaUsage => IsTransformation ? MetaUsage.Both : MetaUsage.Outbound;

		public override IMetaObject DisplayMeta => _displayMetaLazy.Value;

		public override IMetaObject OutboundMeta => _outboundMetaLazy.Value;

		public override IMetaObject InboundMeta => _inboundMetaLazy.Value;

		/// <summary>
		/// When the custom OCR API is selected, its flow path is listed alongside the item's other
		/// file paths.
		/// </summary>
		public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(GetAdditionalFilePaths());

		protected override void OnRenamed(string oldName, string newName)
		{
			base.OnRenamed(oldName, newName);
			// The metas copy Name when they are built, so they must be discarded or they would
			// keep the old name.
			ResetMetas();
		}

		private void ResetMetas()
		{
			_displayMetaLazy = new Lazy<MetaObject>(BuildDisplayMeta);
			_inboundMetaLazy = new Lazy<MetaObject>(BuildInboundMeta);
			_outboundMetaLazy = new Lazy<MetaObject>(BuildOutboundMeta);
		}

		/// <summary>
		/// A transformation gets an "Output" child with a read-only Text element and a hidden
		/// inbound port, plus a referenced "Input" with a FilePath element; a source gets one
		/// "Output" string element.
		/// </summary>
		private MetaObject BuildDisplayMeta()
		{
			var meta = new MetaObject
			{
				Name = Name
			};

			if (IsTransformation)
			{
				var output = new MetaObject("Output")
				{
					InboundPortVisible = false
				};
				output.AddElement(new MetaElement("Text", DataType.String) { CanWrite = false });
				meta.Children.Add(output);

				var input = new MetaObject
				{
					Name = "Input"
				};
				input.AddElement("FilePath", DataType.String);
				meta.Referenced.Add(input);
			}
			else
			{
				meta.Elements.Add(new MetaElement("Output", DataType.String));
			}

			return meta;
		}

		/// <summary>
		/// Same shape as the display meta; only the order of adding the referenced input and the
		/// output child differs.
		/// </summary>
		private MetaObject BuildOutboundMeta()
		{
			var meta = new MetaObject
			{
				Name = Name
			};

			if (IsTransformation)
			{
				var input = new MetaObject
				{
					Name = "Input"
				};
				input.AddElement("FilePath", DataType.String);
				meta.Referenced.Add(input);

				var output = new MetaObject("Output")
				{
					InboundPortVisible = false
				};
				output.AddElement(new MetaElement("Text", DataType.String) { CanWrite = false });
				meta.Children.Add(output);
			}
			else
			{
				meta.Elements.Add(new MetaElement("Output", DataType.String));
			}

			return meta;
		}

		/// <summary>
		/// Only the transformation has an inbound side, described by the referenced "Input" with
		/// its FilePath element.
		/// </summary>
		private MetaObject BuildInboundMeta()
		{
			if (!IsTransformation)
			{
				return null;
			}

			var meta = new MetaObject
			{
				Name = Name
			};

			var input = new MetaObject
			{
				Name = "Input"
			};
			input.AddElement("FilePath", DataType.String);
			meta.Referenced.Add(input);

			return meta;
		}

		public void BuildTransformationMeta()
		{
		}

		/// <summary>
		/// Checks run in a fixed order; the first failure raises one validation event on the
		/// related property and returns false, and the base check runs only after all of them pass.
		/// </summary>
		public override bool CanMoveNext()
		{
			if (IsAudioConnectionRequired && string.IsNullOrEmpty(SpeechConverterOptions.SharedConnectionAudio))
			{
				PropertyEditor.RaiseValidationEvent(SpeechConverterOptions.ConverterType, Localizable.Messages.SelectAValidSharedAction.Text);
				return false;
			}

			// ConverterType holds the model's ToString text, kept in step by
			// OnParameterValueChanged, so it can be compared with the enum name.
			if (SpeechConverterOptions.ConverterType == SpeechToTextModels.GoogleSpeechToText.ToString() && string.IsNullOrWhiteSpace(SpeechConverterOptions.GoogleCredentialsFile.Path))
			{
				PropertyEditor.RaiseValidationEvent(SpeechConverterOptions.ConverterType, Localizable.Messages.ProvideCredentialsFile.Text);
				return false;
			}

			if (IsOCRConnectionRequired && string.IsNullOrWhiteSpace(PDFConverterOptions.SharedConnectionText))
			{
				PropertyEditor.RaiseValidationEvent(PDFConverterOptions.ConverterType, Localizable.Messages.SelectAValidSharedAction.Text);
				return false;
			}

			if (IsCustomOcrApiSelected)
			{
				if (string.IsNullOrWhiteSpace(PDFConverterOptions.ApiFlowPath?.UncPath))
				{
					PropertyEditor.RaiseValidationEvent("API Flow Path", Localizable.Messages.SourceFilePathMustBeProvided.Text);
					return false;
				}
			}

			if (ExcelConverterOptions.SpaceBetweenExcelColumns < 0 ||			    
				ExcelConverterOptions.BlankLinesBeforeEndOfFile < 0 ||
				ExcelConverterOptions.TabSize < 0)
			{
				PropertyEditor.RaiseValidationEvent("Excel Converter Options",
					Localizable.Messages.ExcelConverterOptionsCannotBeNegative.Text);
				return false;
			}

			// An empty PagesToRead passes, because ValidatePagesToRead accepts it as all pages.
			if (!ValidatePagesToRead(PDFConverterOptions.PagesToRead))
			{
				PropertyEditor.RaiseValidationEvent("Pages To Read", String.Format(Localizable.Messages.IncorrectValue.Text, PDFConverterOptions.PagesToRead));
				return false;
			}

			return base.CanMoveNext();
		}

		protected override void SetPropertyVisible(IParameterVisibilityStateSetter editor, ParameterPropertyInfo parameter)
		{
			base.SetPropertyVisible(editor, parameter);

			// The source path is hidden in transformation mode, where file paths come through the
			// input instead.
			editor.SetVisibility(() => SourceFilePath, !IsTransformation);
			editor.SetVisibility(() => PDFConverterOptions.SharedConnectionText, IsOCRConnectionRequired);
			editor.SetVisibility(() => PDFConverterOptions.Resolution, IsOCRResolutionRequired);
			editor.SetVisibility(() => PDFConverterOptions.ApiFlowPath, IsCustomOcrApiSelected);

			editor.SetVisibility(() => SpeechConverterOptions.SharedConnectionAudio, IsAudioConnectionRequired);
			editor.SetVisibility(() => SpeechConverterOptions.GoogleCredentialsFile, IsGoogleConnectionRequired);
			editor.SetVisibility(() => SpeechConverterOptions.BucketName, IsGoogleConnectionRequired);
			editor.SetVisibility(() => SpeechConverterOptions.SharedConnectionAudio, IsAudioConnectionRequired);
		}

		public bool IsGoogleConnectionRequired => SpeechConverterOptions.SpeechToTextModel == SpeechToTextModels.GoogleSpeechToText;

		/// <summary>
		/// Also true for Google speech, though SharedConnectionName then falls back to
		/// _sharedConnectionName.
		/// </summary>
		public bool SharingConnection => IsAudioConnectionRequired || IsOCRConnectionRequired || SpeechConverterOptions.SpeechToTextModel == SpeechToTextModels.GoogleSpeechToText;

		public bool IsOCRConnectionRequired => PDFConverterOptions.TextConverterModel == TextConverterModels.OPENAIMODEL || PDFConverterOptions.TextConverterModel == TextConverterModels.GoogleOCR;

		/// <summary>
		/// GoogleOCR needs both a shared connection and a resolution, while TesseractOCR needs only
		/// a resolution.
		/// </summary>
		public bool IsOCRResolutionRequired => PDFConverterOptions.TextConverterModel == TextConverterModels.GoogleOCR || PDFConverterOptions.TextConverterModel == TextConverterModels.TesseractOCR;

		public bool IsCustomOcrApiSelected => PDFConverterOptions.TextConverterModel == TextConverterModels.CustomOCRApi;

		public bool IsAudioConnectionRequired => SpeechConverterOptions.SpeechToTextModel == SpeechToTextModels.Whisper || SpeechConverterOptions.SpeechToTextModel == SpeechToTextModels.AZUREMODEL;

		/// <summary>
		/// Audio takes precedence: with Whisper and GoogleOCR both chosen, the audio connection
		/// name is returned.
		/// </summary>
		public string SharedConnectionName
		{
			get
			{
				if (IsAudioConnectionRequired)
				{
					return SpeechConverterOptions.SharedConnectionAudio;
				}

				if (IsOCRConnectionRequired)
				{
					return PDFConverterOptions.SharedConnectionText;
				}
				return _sharedConnectionName;
			}
		}

		/// <summary>
		/// The type is Database whatever model is chosen.
		/// </summary>
		public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;

		/// <summary>
		/// Keeps the ConverterType strings equal to the enum names chosen in the editor; newValue
		/// must not be null here, since ToString is called on it.
		/// </summary>
		protected override void OnParameterValueChanged(IPropertyEditorHelper sender, ParameterPropertyInfo parameter, object newValue, object oldValue)
		{
			if (parameter.Name == nameof(PDFConverterOptions.TextConverterModel))
			{
				PDFConverterOptions.ConverterType = newValue.ToString();
			}
			if (parameter.Name == nameof(SpeechConverterOptions.SpeechToTextModel))
			{
				SpeechConverterOptions.ConverterType = newValue.ToString();
			}
		}

		protected override void SetItemSource(IParameterItemsSourceStateSetter editor, ParameterPropertyInfo parameter)
		{
			base.SetItemSource(editor, parameter);

			if (parameter.Name == nameof(PDFConverterOptions.TextConverterModel))
			{
				// Offers every model except NONE, ordered alphabetically by name rather than by
				// numeric value.
				var modelValues = Enum.GetValues<TextConverterModels>()
					.Where(v => v != TextConverterModels.NONE)
					.OrderBy(v => v.ToString())
					.ToArray();

				editor.SetItemSource(() => PDFConverterOptions.TextConverterModel, modelValues);
			}
		}

		/// <summary>
		/// Source mode passes SourceFilePath as a string, while transformation mode gets only the
		/// item and context.
		/// </summary>
		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			if (!IsTransformation)
			{
				var sourceService = new TextConverterSourceService(this, SourceFilePath.ToString(), context);
				return sourceService;
			}

			var transformService = new TextConverterService(this, context);
			return transformService;
		}

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);

			VerifyLayoutAndFields(name, verifier);
		}

		/// <summary>
		/// Unlike CanMoveNext, every failing check adds its own error. Cloud paths are checked
		/// through CloudPath with the document context, and other paths through
		/// FilePath.FileExists.
		/// </summary>
		private void VerifyLayoutAndFields(string name, FlowDocumentVerifier verifier)
		{
			if (!IsTransformation)
			{
				if (string.IsNullOrWhiteSpace(SourceFilePath.UncPath))
				{
					verifier.AddError(name, Localizable.Messages.SourceFilePathMustBeProvided.Text);
				}
				else if (CloudPath.IsCloudPath(SourceFilePath.UncPath) && !CloudPath.FileExists(SourceFilePath.UncPath, verifier.DocumentContext))
				{
					verifier.AddError(name, string.Format(Localizable.Messages.FileDoesntExistP0.Text, SourceFilePath.UncPath));
				}
				else if (!CloudPath.IsCloudPath(SourceFilePath.UncPath) && !FilePath.FileExists(SourceFilePath.UncPath))
				{
					verifier.AddError(name, string.Format(Localizable.Messages.FileDoesntExistP0.Text, SourceFilePath.UncPath));
				}
			}
			if (IsOCRConnectionRequired && string.IsNullOrEmpty(PDFConverterOptions.SharedConnectionText))
			{
				verifier.AddError(name, Localizable.Messages.ASharedConnectionNeedsToBeSelectedFirst.Text);
			}

			if (IsAudioConnectionRequired && string.IsNullOrEmpty(SpeechConverterOptions.SharedConnectionAudio))
			{
				verifier.AddError(name, Localizable.Messages.ASharedConnectionNeedsToBeSelectedFirst.Text);
			}
			
			// A missing bucket name or a missing credentials path produces the same single error.
			if (IsGoogleConnectionRequired)
			{
				if (string.IsNullOrWhiteSpace(SpeechConverterOptions.BucketName) 
				    || string.IsNullOrWhiteSpace(SpeechConverterOptions.GoogleCredentialsFile.UncPath))
				{
					verifier.AddError(name, Localizable.Messages.GoogleStorageBucketOrCloudCredentialsFilePathIsMissing.Text);
				}
			}

			if (IsCustomOcrApiSelected)
			{
				// A null ApiFlowPath becomes empty so that it is reported as missing rather than
				// failing on null.
				var apiFlowPath = PDFConverterOptions.ApiFlowPath?.UncPath ?? string.Empty;
				if (string.IsNullOrWhiteSpace(apiFlowPath))
				{
					verifier.AddError(name, Localizable.Messages.SourceFilePathMustBeProvided.Text);
				}
				else if (CloudPath.IsCloudPath(apiFlowPath) && !CloudPath.FileExists(apiFlowPath, verifier.DocumentContext))
				{
					verifier.AddError(name, string.Format(Localizable.Messages.FileDoesntExistP0.Text, apiFlowPath));
				}
				else if (!CloudPath.IsCloudPath(apiFlowPath) && !FilePath.FileExists(apiFlowPath))
				{
					verifier.AddError(name, string.Format(Localizable.Messages.FileDoesntExistP0.Text, apiFlowPath));
				}
			}

			if (ExcelConverterOptions.SpaceBetweenExcelColumns < 0 ||
				ExcelConverterOptions.BlankLinesBeforeEndOfFile < 0 ||
				ExcelConverterOptions.TabSize < 0)
			{
				verifier.AddError(name, Localizable.Messages.ExcelConverterOptionsCannotBeNegative.Text);
			}

			if (!string.IsNullOrEmpty(PDFConverterOptions.PagesToRead) && !ValidatePagesToRead(PDFConverterOptions.PagesToRead))
			{
				// Unlike the other errors, this one is recorded under the options property name
				// instead of the item name.
				verifier.AddError(nameof(PDFConverterOptions), string.Format(Localizable.Messages.IncorrectValue.Text, PDFConverterOptions.PagesToRead));
			}
		}

		private IEnumerable<FilePath> GetAdditionalFilePaths()
		{
			if (IsCustomOcrApiSelected && PDFConverterOptions.ApiFlowPath != null)
			{
				// SharedResourceFilePath values fit an IEnumerable of FilePath, so the array can
				// be returned as it is.
				return new SharedResourceFilePath[] { PDFConverterOptions.ApiFlowPath };
			}

			return Array.Empty<FilePath>();
		}

		/// <summary>
		/// Accepts comma-separated positive page numbers and ascending ranges. For "1, 3-5" the
		/// tokens are "1" and "3-5", giving pages {1,3,4,5} and true. "5-3", "0", "a", "-2" (left
		/// part empty) and "1-2-3" (three parts) each return false at once.
		/// </summary>
		public static bool ValidatePagesToRead(string pagesToRead)
		{
			if (string.IsNullOrEmpty(pagesToRead))
			{
				return true; // Empty input is valid, meaning all pages will be processed.
			}

			// Blank tokens are dropped, so "1,,2" is accepted and ",," leaves no tokens at all.
			var tokens = pagesToRead.Split(',')
									.Select(x => x.Trim())
									.Where(x => !string.IsNullOrEmpty(x)) // Filters out empty strings
									.ToList();

			var pagesToProcess = new HashSet<int>();

			foreach (var token in tokens)
			{
				if (token.Contains("-"))
				{
					var parts = token.Split('-');

					// Check if the format is correct and both ends are numbers
					if (parts.Length == 2 && int.TryParse(parts[0], out int start) && int.TryParse(parts[1], out int end))
					{
						// Check if the range is valid (i.e., both numbers are greater than 0 and the end is not smaller than the start)
						if (start > 0 && end > 0 && start <= end)
						{
							for (int i = start; i <= end; i++)
							{
								pagesToProcess.Add(i);
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					if (int.TryParse(token, out int pageNumber))
					{
						if (pageNumber > 0) // Check if the page number is valid (greater than 0)
						{
							pagesToProcess.Add(pageNumber);
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
			}

			// Input made only of commas and spaces yields no pages and is rejected, unlike an
			// empty string. Repeated pages count once.
			return pagesToProcess.Count > 0;
		}

		/// <summary>
		/// Writes the selected pages of the source PDF to a new GUID-named temp file and returns
		/// its path. An empty result or an Invalid or Error state on the paginator throws a
		/// TransferException naming the source file and the paginator's message. The temp file is
		/// not recorded for deletion here.
		/// </summary>
		public string GenerateFilteredPdf(string pagesToRead, string sourceFilePath, string OwnerPassword="")
		{
			// Generate File with Pages to Read
			FilterPdfOptions filterOptions =
				new FilterPdfOptions(pagesToRead, OwnerPassword, string.Empty);

			var _filterPdfService = new ReportPdfPaginator();
			
			// A unique temp name keeps repeated or parallel filters of the same file from
			// overwriting each other.
			var tempOutputName = GetTempOutputNameForFilteredPdf(sourceFilePath);
			var filteredOutput = _filterPdfService.FilterPagesFromPDF(sourceFilePath, filterOptions, tempOutputName);
			
			if (string.IsNullOrWhiteSpace(filteredOutput) || _filterPdfService.FilterPageRangeErrorType == FilterErrorType.Invalid || _filterPdfService.FilterPageRangeErrorType == FilterErrorType.Error)
			{
				throw new TransferException(String.Format(Localizable.Messages.ErrorDuringPdfProcessing.Text, sourceFilePath, _filterPdfService.ErrorMessage));
			}
			
			return filteredOutput;
		}

		/// <summary>
		/// Only records the path in filesToDelete; the file itself stays on disk.
		/// </summary>
		internal void DeleteTempFiles(string filePath)
		{
			filesToDelete.Add(filePath);
		}

		/// <summary>
		/// Copies the file into the temp directory with the GUID appended directly to its name, so
		/// "report.pdf" becomes "report" + GUID + ".pdf". When the source does not exist, the path
		/// is still returned but no file is created there.
		/// </summary>
		internal string RenameFileWithGuid(string localFilePath)
		{
			string guid = Guid.NewGuid().ToString();
			string tempDir = TempFileManager.GetTempPath();
			string originalFileName = FilePath.GetFileNameWithoutExtension(localFilePath);
			string extension = FilePath.GetExtension(localFilePath);
			string fileName = originalFileName + guid + extension;
			// A null temp path becomes empty, which leaves just the bare file name.
			string filePath = FilePath.Combine(tempDir ?? "", fileName);

			if (FilePath.FileExists(localFilePath)) 
			{
				FilePath.Copy(localFilePath, filePath);
			}
			return filePath;
		}

		/// <summary>
		/// Builds a path such as GUID + "_report.pdf" in the temp directory without creating any
		/// file.
		/// </summary>
		public string GetTempOutputNameForFilteredPdf(string sourceFilePath)
		{
			var tempDir = TempFileManager.GetTempPath();
			var fileName = FilePath.GetFileName(sourceFilePath);
			string guid = Guid.NewGuid().ToString();
			var filteredOutput = FilePath.Combine(tempDir, guid + "_" + fileName);
			return filteredOutput;
		}

		/// <summary>
		/// With splitFlag set, literal backslash-n and backslash-f sequences are first turned into
		/// real characters, then the text is split on form feeds and each part is trimmed. For
		/// example, "A\\fB\\f\"\"" yields "A" and "B".
		/// </summary>
		public List<string> SplitOutputIfRequired(bool splitFlag, string text)
		{
			var outputList = new List<string>();
			if (splitFlag)
			{
				// Replace literal escape sequences with actual characters
				text = text.Replace("\\n", "\n");
				text = text.Replace("\\f", "\f");

				// Split the text by form feed
				outputList = text.Split(new[] { "\f" }, StringSplitOptions.None)
								.Select(part => part.Trim())
								.Where(part => !string.IsNullOrWhiteSpace(part) && Regex.IsMatch(part, @"[^\s\\\""]"))
								.ToList();
			}
			else
			{
				// Without splitting, the text is returned as one item, unchanged, with any literal
				// escape sequences left in place.
				outputList.Add(text);
			}

			return outputList;
		}
	}
}
