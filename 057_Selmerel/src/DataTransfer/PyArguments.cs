using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.IO;

namespace Selmerel.DataTransfer
{
    internal static class PyArgumentEscaper
    {
        /// <summary>
        /// Only double quotes are escaped, with a backslash, so each value stays inside its own
        /// quoted command-line argument.
        /// </summary>
        public static string Escape(string value) => value?.Replace("\"", "\\\"");
    }

    internal class SplitPdfPyArguments : PyArgumentsBase
    {
        public string TempDirectory;

        public override bool CopyScriptToTemp { get; set; }

        public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
        {
            PyScriptResourceName = "split_pdf.py";
            base.CreateArguments(itemdata);
        }

        /// <summary>
        /// Returns a one-element array whose single entry is null.
        /// </summary>
        public override string[] FilesToCheck => new string[1];

        public override string ToString()
        {
            return $@"""{PyArgumentEscaper.Escape(PyScriptPath)}"" -file_path ""{PyArgumentEscaper.Escape(SourceFilePath)}"" -temp_directory ""{PyArgumentEscaper.Escape(TempDirectory)}""";
        }
    }
    internal class CorrectImageRotationPyArguments : PyArgumentsBase
    {
        public string ImagePath;
        public string TempDirectory;

        public override bool CopyScriptToTemp { get; set; }
        public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
        {
            PyScriptResourceName = "correct_image_rotation.py";
            base.CreateArguments(itemdata);
        }

        public override string[] FilesToCheck => new string[1];

        public override string ToString()
        {
            return $@"""{PyArgumentEscaper.Escape(PyScriptPath)}"" -image_path ""{PyArgumentEscaper.Escape(ImagePath)}"" -temp_directory ""{PyArgumentEscaper.Escape(TempDirectory)}""";
        }
    }
    internal class UnifiedRotationCorrectorPyArguments : PyArgumentsBase
    {
        public string ImagePath;
        public string TempDirectory;
        public string PdfFilePath;
        public int PageNumber;
        /// <summary>
        /// Defaults: 150 DPI and the "doctr" method, used unless the caller overrides them.
        /// </summary>
        public int Dpi = 150;
        public string Method = "doctr";

        public override bool CopyScriptToTemp { get; set; }
        public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
        {
            PyScriptResourceName = "rotation_correction.py";
            base.CreateArguments(itemdata);
        }

        public override string[] FilesToCheck => new string[1];

        public override string ToString()
        {
            // The image and PDF inputs are both optional. page_number is sent only when a PDF path
            // is set.
            var args = $@"""{PyArgumentEscaper.Escape(PyScriptPath)}"" -temp_directory ""{PyArgumentEscaper.Escape(TempDirectory)}"" --method ""{PyArgumentEscaper.Escape(Method)}"" --dpi {Dpi}";
   
            if (!string.IsNullOrEmpty(ImagePath))
                args += $@" -image_path ""{PyArgumentEscaper.Escape(ImagePath)}""";
  
            if (!string.IsNullOrEmpty(PdfFilePath))
                args += $@" -pdf_file_path ""{PyArgumentEscaper.Escape(PdfFilePath)}"" -page_number {PageNumber}";
                
            return args;
        }
    }
    internal class ConvertTextToPdfPyArguments : PyArgumentsBase
    {
        public string Text;
        public string OutputFilePath;
        public string ConverterType;
        private string _textFilePath;

        public override bool CopyScriptToTemp { get; set; }

        public override string[] FilesToCheck => new string[1];

        /// <summary>
        /// Base setup runs first, then the text is written to a temp .json file. The text is passed
        /// as a file path rather than on the command line, so large OCR JSON does not have to fit
        /// in the arguments.
        /// </summary>
        public override void CreateArguments(DataflowItemDataMultiGroupTransformation itemdata)
        {
            PyScriptResourceName = "convert_text_to_pdf.py";
            base.CreateArguments(itemdata);
            _textFilePath = TempFileManager.GetTempFileName("ConvertTextToPdf", "json");
            WriteTextToFile();
        }

        private void WriteTextToFile()
        {
            try
            {
                // A null Text is written as an empty file, so the script always receives a file.
                File.WriteAllText(_textFilePath, Text ?? string.Empty);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to write text data to temp file: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Failures during delete are ignored so that cleanup cannot hide the original error.
        /// </summary>
        public void CleanupTextFile()
        {
            if (!string.IsNullOrEmpty(_textFilePath) && File.Exists(_textFilePath))
            {
                try
                {
                    File.Delete(_textFilePath);
                }
                catch { }
            }
        }

        public override string ToString()
        {
            return $@"""{PyArgumentEscaper.Escape(PyScriptPath)}"" -text_file ""{PyArgumentEscaper.Escape(_textFilePath)}"" -output_file_path ""{PyArgumentEscaper.Escape(OutputFilePath)}"" -converter_type ""{PyArgumentEscaper.Escape(ConverterType)}""";
        }
    }
}
