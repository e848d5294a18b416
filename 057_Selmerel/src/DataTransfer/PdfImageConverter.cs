/*
 * Renders each page of a PDF to its own PNG at 300 DPI inside a folder named after the source
 * file, then returns that folder's path. Any failure is rethrown as CPException with the localized
 * error text.
 */
using System;
using System.IO;
using ImageMagick;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer
{
    public class PdfImageConverter
    {
        private const int DefaultDPI = 300;

        public string SavePagesAsImages(string sourceFilePath, string outputDirectory)
        {
            try
            {
                var fileName = Path.GetFileNameWithoutExtension(sourceFilePath);
                var imagesDirectory = Path.Combine(outputDirectory, fileName);
                // CreateDirectory does nothing if the folder already exists, so converting the
                // same file again writes into the same folder.
                Directory.CreateDirectory(imagesDirectory);

                using (var images = new MagickImageCollection())
                {
                    // Density must be set before reading because the PDF is rasterized on read; at
                    // 300 DPI an A4 page comes out near 2480 by 3508 pixels.
                    var settings = new MagickReadSettings
                    {
                        Density = new Density(DefaultDPI),
                        Format = MagickFormat.Pdf
                    };

                    // Read all pages with the new density setting
                    images.Read(sourceFilePath, settings);

                    // Save each page as a separate image
		            for (var i = 0; i < images.Count; i++)
                    {
			            using var image = images[i];
			            image.Format = MagickFormat.Png;
			            image.Quality = 100;
			            
			            // Optional: Additional image quality improvements
			            image.Enhance();
			            image.Sharpen(0, 1);
			            
			            // Pages are numbered from zero, giving page_0.png, page_1.png and so on.
			            var outputFilePath = Path.Combine(imagesDirectory, $"{"page"}_{i}.{FileType.Png.ToString().ToLower()}");
			            image.Write(outputFilePath);
		            }
                }

                return imagesDirectory;
            }
            catch (Exception ex)
            {
                throw new CPException(string.Format(Messages.Error.Text, sourceFilePath, ex.Message));
            }
        }
    }
}
