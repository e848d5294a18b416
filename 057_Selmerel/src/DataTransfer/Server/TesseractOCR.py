# The OCR script that OCRServerHelper.RunOCRPytesseractScript runs beside the program, written from its callers:
# it hands the image on to the tesseract command line, which writes the searchable PDF at -OutputFilePath, and
# prints that path; any text on stderr tells the caller that the conversion failed. -Confidence and -RemoveTables
# are taken but not applied (the tesseract command line has neither), and the source must be an image.
import argparse, os, subprocess, sys

parser = argparse.ArgumentParser()
for name in ("-TesseractPath", "-SourceFilePath", "-OutputFilePath", "-Confidence", "-RemoveTables", "-DPI"):
    parser.add_argument(name)
args = parser.parse_args()

run = subprocess.run([args.TesseractPath, args.SourceFilePath, os.path.splitext(args.OutputFilePath)[0],
                      "--dpi", args.DPI, "pdf"], capture_output=True, text=True)
if run.returncode != 0 or not os.path.exists(args.OutputFilePath):
    if os.path.exists(args.OutputFilePath):
        os.remove(args.OutputFilePath)
    sys.stderr.write(run.stderr or "tesseract wrote no output")
    sys.exit(1)
print(args.OutputFilePath)
