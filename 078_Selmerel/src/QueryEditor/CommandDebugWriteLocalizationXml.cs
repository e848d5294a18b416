/*
 * Writes the application's localization strings to an XML file the user picks, then runs a
 * translator over that file on a separate thread, reporting progress into a cleared output-window
 * category. Perform sets _FilePath and _OutputWindow before starting the thread, and the
 * thread-side methods read both, so that order must hold. The skip-translated variant changes only
 * the flag handed to the translator. A third command shows the combined description of the IDE's
 * window descriptors in a message box.
 */
using System;
using System.Threading;
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Localization.Translation;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
	/*===============================================================================================
	* CLASS COMMAND DEBUG WRITE LOCALIZATION XML
	*==============================================================================================*/
	internal class CommandDebugWriteLocalizationXml : DevCommandBase
	{
		/// <summary>
		/// Chosen output path, written by Perform and later read as the translator's input file, so
		/// it must be set before the thread starts.
		/// </summary>
		private string                   _FilePath;
		private readonly string          _OutputCategory;
		/// <summary>
		/// Captured in Perform on the calling thread and then used from the translation thread for
		/// error and progress lines.
		/// </summary>
		private IOutputWindow            _OutputWindow;
		private Thread                   TranslateThread;

		public CommandDebugWriteLocalizationXml()
		{
			_OutputCategory       = Localizable.Strings.Translate;

			Category              = "Development";
			Name                  = "WriteLocalizationXml";
			Descriptor            = new LocalizableCommand {MenuItemText = Localizable.Strings.WriteLocalizationFileForTranslation};

			ImageSource image     = IconManager.MissingIconImage;
			object      imageWpf  = image;
			MenuImage             = image;
			ToolbarImage          = imageWpf;
		}

		public override bool Enabled => true;

		/// <summary>
		/// Passed straight to the translator; the derived command overrides it to true.
		/// </summary>
		protected virtual bool SkipTranslated => false;

		protected override void Perform()
		{
			_FilePath = GetFileToWrite(Localizable.Strings.XMLOutputFile, FileType.Xml, Localizable.Strings.xmlOutputFile);
			if (string.IsNullOrWhiteSpace(_FilePath))
				return;

			try
			{
				_OutputWindow = IdeManager.Instance.OutputWindow;
				IdeManager.Instance.ActivateDockableWindow("LineageBuilder");

				_OutputWindow.Clear(_OutputCategory);
				_OutputWindow.MakeActive(_OutputCategory);

				// Saving finishes before the thread starts, so the file exists when the translator
				// opens it as input.
				Localizable.SaveXml(_FilePath);

				// Perform returns right after Start; failures inside the translation are caught in
				// PerformTranslate, not by the catch below.
				TranslateThread = new Thread(PerformTranslate);
				TranslateThread.Start();
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
		//=========================================
		private void PerformTranslate()
		{
			try
			{
				TranslateXml("es", "es");
			}
			catch (Exception ex)
			{
				// Because this runs on the background thread, errors become Error lines in the
				// output category instead of a dialog.
				_OutputWindow.Add(_OutputCategory, ex.Message, TraceSeverity.Error);
			}
		}
		//=========================================
		private void TranslateXml(string lang, string title)
		{
			// Builds fixed paths from the title: for title "es" the output is c:\test data\es.xml
			// and the correction files are in-es.csv and out-es.csv in the same folder.
			TranslateXml(lang, _FilePath, "c:\\test data\\" + title + ".xml", "c:\\test data\\in-" + title + ".csv", "c:\\test data\\out-" + title + ".csv");
		}
		//=========================================
		private void TranslateXml(string lang, string inputFile, string outputFile, string inCorrectionFile, string outCorrectionFile)
		{
			new Translator().Translate(inputFile, outputFile, inCorrectionFile, outCorrectionFile, lang, SkipTranslated, WriteOutput);
		}
		//=========================================
		private void ReverseXml(string inputFile, string outputFile)
		{
			// Same translator call with no correction files and the localized reverse string in
			// place of a language code.
			new Translator().Translate(inputFile, outputFile, null, null, Localizable.Strings.reverse, SkipTranslated, WriteOutput);
		}
		//=========================================
		private void WriteOutput(TranslatorEventArgs args)
		{
			// Progress callback handed to the Translator; each message becomes an Info line in the
			// same category.
			_OutputWindow.Add(_OutputCategory, args.Message, TraceSeverity.Info);
		}
		//=========================================
	}

	/*===============================================================================================
	* CLASS COMMAND DEBUG WRITE LOCALIZATION XML SKIP TRANSLATED
	*==============================================================================================*/
	internal class CommandDebugWriteLocalizationXmlSkipTranslated : CommandDebugWriteLocalizationXml
	{
		public CommandDebugWriteLocalizationXmlSkipTranslated()
		{
			Category              = "Development";
			Name                  = "WriteLocalizationXmlSkipTranslated";
			Descriptor            = new LocalizableCommand {MenuItemText = Localizable.Strings.WriteLocalizationFileForTranslationskipTranslated};

			ImageSource image     = IconManager.MissingIconImage;
			object      imageWpf  = image;
			MenuImage             = image;
			ToolbarImage          = imageWpf;
		}

		public override bool Enabled => true;
		protected override bool SkipTranslated => true;
	}

	/*===============================================================================================
	* CLASS COMMAND GENERATE DESCRIPTIONS
	*==============================================================================================*/
	internal class CommandGenerateDescriptions : DevCommandBase
	{
		public CommandGenerateDescriptions()
		{
			Category              = "Development";
			Name                  = "CommandGenerateDescriptions";
			Descriptor            = new LocalizableCommand {MenuItemText = "Generate AI Descriptions"};

			ImageSource image     = IconManager.GetImage(Localizable.Images.IconMissing16);
			object      imageWpf  = image;
			MenuImage             = image;
			ToolbarImage          = imageWpf;

			// Overwrites the Name set above, so the command ends up with the display string as its
			// Name.
			Name                  = "Generate AI Descriptions";
			Description           = "Generate AI descriptions";
		}

		protected override void Perform()
		{
			InfoBoxWPF.ShowMessage(IdeManager.Instance.GetWindowDescriptors(true).GetFullDescription());
		}
	}
}
