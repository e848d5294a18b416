using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.OCR
{
    class OCRCommandLineArguments : ProgramArguments
    {
        /// <summary>
        /// These names are the keys used to look up each option's value in Main.
        /// </summary>
        public const string SourceFile = "SOURCEFILE";
        public const string ConvertedFile = "CONVERTEDFILE";
        public const string ScalingFactor = "SCALE";
        public const string MinPPI = "MINPPI";

        public OCRCommandLineArguments(string args) : base(args)
        {
        }

        public OCRCommandLineArguments(string[] args) : base(args)
        {
        }

        /// <summary>
        /// An argument given without a switch is taken as the source file.
        /// </summary>
        protected override ProgramOption GetDefaultOption()
        {
            return new ProgramOption('I', SourceFile, true);
        }

        protected override void InitOptions()
        {
            Options.Add(new ProgramOption('I', SourceFile, true));
            Options.Add(new ProgramOption('O', ConvertedFile, true));
            Options.Add(new ProgramOption('S', ScalingFactor, true));
            Options.Add(new ProgramOption('P', MinPPI, true));
        }
    }
    class Program
    {
        static void Main(string[] args)
        {
            OCRCommandLineArguments ocrCmdArguments = new OCRCommandLineArguments(args);

            string source = ocrCmdArguments[OCRCommandLineArguments.SourceFile].Value;
            string converted = ocrCmdArguments[OCRCommandLineArguments.ConvertedFile].Value;
            // double.Parse uses the current culture, so a value like "1.5" may fail or misread
            // where the decimal separator is a comma, and it throws if the option is absent or not
            // numeric.
            double scale = double.Parse(ocrCmdArguments[OCRCommandLineArguments.ScalingFactor].Value);
            double minPPI = double.Parse(ocrCmdArguments[OCRCommandLineArguments.MinPPI].Value);

            OcrManager ocr = new OcrManager();
            // The engine reports its error only through progress: print it and end with a failure code.
            ocr.OcrProgress += (sender, e) =>
            {
                if (string.IsNullOrEmpty(e.Exceptions))
                    return;
                Console.Error.WriteLine(e.Exceptions);
                Environment.ExitCode = 1;
            };
            // Runs synchronously; the engine writes its own result file, which is then copied to the
            // converted file. The engine runs in the program's folder, so the source goes as a full path. The Tesseract
            // engine takes no scaling factor, so scale is only parsed.
            string ocred = ocr.GetTesseractOcredFile(new OcrOptions { SourceFilePath = Path.GetFullPath(source), DestinationFilePath = converted, Resolution = (int)minPPI, IsAsync = false });
            if (ocred != null && converted != null)
                File.Copy(ocred, converted, true);
        }
    }
}
