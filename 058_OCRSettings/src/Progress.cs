/*
 * Loads an image, runs OCR on it on a background thread while a UI timer polls progress, then lets
 * the user save the recognized words as plain text or as an annotated copy of the image. The
 * public StartOcr loads and aspect-corrects the bitmap, configures the Ocr object and starts a
 * thread that runs the private StartOcr; that thread hands the bitmap to Ocr and stores any
 * exception in Error. Each timer1_Tick copies Ocr.State.Progress into the bar, and once the state
 * is Complete it calls FinishOcr and closes the form. FinishOcr rethrows Error, asks about
 * warnings and offers the save dialog. The timer is enabled from the start but does nothing until
 * StartOcr has set Ocr.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using WebSupergoo.ABCocr3;

namespace OCRSettings
{
	public partial class Progress : Form
	{
		#region Fields

		/// <summary>
		/// Shared between the UI thread and the worker thread. Bitmap is handed over once and then
		/// cleared, and Error is written by the worker and read by FinishOcr.
		/// </summary>
		private Ocr Ocr;
		private String SourceFile;
		private Bitmap Bitmap;
		private Exception Error;

		//------------------------------------
		// Modify these parameters if desired
		//------------------------------------
		private Color WordRectColor = Color.Green;
		/// <summary>
		/// Color.Transparent switches a layer off, because SaveImage then creates no pen or brush
		/// for it. The defaults draw green word rectangles and red character text only.
		/// </summary>
		private Color WordTextColor = Color.Transparent;
		private Color BlobRectColor = Color.Transparent;
		private Color BlobTextColor = Color.Red;

		#endregion

		#region Constructors

		public Progress()
		{
			InitializeComponent();
		}

		#endregion

		#region Methods

		//-------------------------------------------------------
		// All the user does is call StartOcr with a few inputs!
		//-------------------------------------------------------
		public void StartOcr(String path, int segMode, String langCode, String whitelist, bool optimize)
		{
			try
			{
				this.Text += " - " + Path.GetFileName(path);

				SourceFile = path;
				// The image is loaded before Ocr is created, so a bad file lands in the catch
				// below and the form closes without starting a thread.
				Bitmap = BitmapFromFile(path);

				Ocr = new Ocr();
				// segMode is cast straight to the Segmentation enum, so the caller must pass a
				// value that matches one of its members.
				Ocr.Segmentation = (Segmentation)segMode;
				Ocr.Language = (langCode == null) ? langCode : langCode;

				// The whitelist is set only when it is non-empty, and it replaces Ocr.Variables
				// with a new dictionary.
				if (whitelist != null && whitelist.Length > 0)
				{
					Ocr.Variables = new Dictionary<string, string>();
					Ocr.Variables.Add("tessedit_char_whitelist", whitelist);
				}

				Ocr.Optimizations.ScaleFactor = optimize ? 2 : 1;

				//-------------------------------------
				// Spawn a separate thread for the OCR
				// and update based on a timer object
				//-------------------------------------
				var ocrThread = new System.Threading.Thread(new System.Threading.ThreadStart(StartOcr));
				ocrThread.Start();
				// This blocks the calling (UI) thread for one second after the worker starts.
				System.Threading.Thread.Sleep(1000);
			}
			catch (Exception ex)
			{
				String message = "Unable to start OCR. ";

				// Walks the InnerException chain, so a load failure with an inner cause reads
				// "Unable to start OCR. Unable to load image. <inner message> ".
				for (; ex != null; ex = ex.InnerException)
					message += ex.Message + " ";

				MessageBox.Show(message);
				Close();
			}
		}

		private void StartOcr()
		{
			try
			{
				Bitmap bitmap = Bitmap;
				// The field is cleared so the form holds no reference of its own. SaveImage later
				// reloads the image from SourceFile instead.
				Bitmap = null;

				Ocr.SetBitmap(bitmap, true);
			}
			catch (Exception ex)
			{
				// Runs on the worker thread, so the exception is only stored here and is rethrown
				// on the UI thread by FinishOcr.
				Error = ex;
			}
		}

		//-------------------------------------------------------
		// When the OCR is finished prompt user to save the file
		//-------------------------------------------------------
		private void FinishOcr()
		{
			try
			{
				// Error is non-null only when the worker's SetBitmap call failed.
				if (Error != null)
					throw Error;

				//-----------------------------------------------
				// Print a warning if the Ocr.Warnings has data
				//-----------------------------------------------
				if (Ocr.Warnings.Length > 0 && MessageBox.Show("Some problems were encountered. Do you wish to continue with the OCR?\r\n\r\n" + Ocr.Warnings, "Warning", MessageBoxButtons.YesNo) != DialogResult.Yes)
					return;

				//--------------------------------
				// Prompt user to save the output
				//--------------------------------
				SaveFileDialog dialog = new SaveFileDialog();
				// For a source of "scan.tif" the suggested name is "scan_ocr.txt".
				dialog.FileName = Path.GetFileNameWithoutExtension(SourceFile) + "_ocr.txt";
				dialog.Filter = "Text files (*.txt)|*.txt|" +
					"Image Files(*.PNG;*.JPG;*.BMP;*.GIF;*.TIF)|*.PNG;*.JPG;*.BMP;*.GIF;*.TIF";

				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// FilterIndex is 1-based. Index 1 is the text filter, and any other choice
					// saves an image whose format comes from the typed extension.
					if (dialog.FilterIndex == 1)
						SaveText(dialog.FileName);
					else
						SaveImage(dialog.FileName);
				}
			}
			catch (Exception ex)
			{
				String message = "Unable to finish OCR. ";

				for (; ex != null; ex = ex.InnerException)
					message += ex.Message + " ";

				MessageBox.Show(message);
				Close();
			}
		}

		private void SaveText(String saveFile)
		{
			StringBuilder sb = new StringBuilder();
			foreach (Word word in Ocr.Page.Words)
			{
				sb.Append(word.Text);
				sb.Append(" ");
			}

			// Words are joined by single spaces with no line breaks, and Trim drops the trailing
			// space.
			File.WriteAllText(saveFile, sb.ToString().Trim());
		}

		private void SaveImage(String saveFile)
		{
			//-------------------------
			// Setup pen & brush items
			//-------------------------
			Pen wordRectPen = WordRectColor != Color.Transparent ? new Pen(WordRectColor) : null;
			Pen blobRectPen = BlobRectColor != Color.Transparent ? new Pen(BlobRectColor) : null;
			Brush wordTextBrush = WordTextColor != Color.Transparent ? new SolidBrush(WordTextColor) : null;
			Brush blobTextBrush = BlobTextColor != Color.Transparent ? new SolidBrush(BlobTextColor) : null;
			Bitmap bitmap = null;

			try
			{
				// The file is reloaded through the same BitmapFromFile, so it gets the same aspect
				// correction as the image given to Ocr.
				bitmap = BitmapFromFile(SourceFile);

				// Passed by ref because GraphicsFromImage may replace the bitmap with a 24bpp
				// copy. The finally block then disposes whichever bitmap is current.
				using (Graphics graphics = GraphicsFromImage(ref bitmap))
				{
					graphics.PageUnit = GraphicsUnit.Pixel;

					Rectangle rect = new Rectangle();

					foreach (Word word in Ocr.Page.Words)
					{
						AddText(graphics, word.Bounds, wordRectPen, word.Text, word.Bounds, wordTextBrush);

						foreach (Blob blob in word.Blobs)
						{
							// A character's text box takes its left and width from the blob but
							// its top and height from the word. For example, word (100,50,80,20)
							// and blob (120,55,10,12) give (120,50,10,20), so every character in a
							// word is drawn at the same top and size.
							rect = new Rectangle(word.Bounds.Location, word.Bounds.Size);
							rect.X = blob.Bounds.Left;
							rect.Width = blob.Bounds.Width;

							AddText(graphics, blob.Bounds, blobRectPen, blob.Text, rect, blobTextBrush);
						}
					}
				}

				bitmap.Save(saveFile, ImageFormatFromPath(saveFile));
			}
			finally
			{
				if (bitmap != null)
					bitmap.Dispose();
			}
		}

		private static void AddText(Graphics graphics, Rectangle rectBounds, Pen rectPen, String text, Rectangle textBounds, Brush textBrush)
		{
			if (textBrush != null)
			{
				// The font height in pixels equals the box height, so a 20-pixel box gets 20-pixel
				// Arial.
				Font font = new Font("Arial", textBounds.Height, FontStyle.Regular, GraphicsUnit.Pixel);
				graphics.DrawString(text, font, textBrush, textBounds.Left, textBounds.Top, StringFormat.GenericTypographic);
			}

			// The rectangle is drawn after the text, so it lies on top of it.
			if (rectPen != null)
				graphics.DrawRectangle(rectPen, rectBounds);
		}

		private static ImageFormat ImageFormatFromPath(String path)
		{
			// PNG is the fallback for any unlisted extension, so a ".jpeg" name gets PNG data.
			ImageFormat imageFormat = ImageFormat.Png;
			String extension = Path.GetExtension(path).ToLowerInvariant();

			switch (extension)
			{
				case ".tif": imageFormat = ImageFormat.Tiff; break;
				case ".jpg": imageFormat = ImageFormat.Jpeg; break;
				case ".png": imageFormat = ImageFormat.Png; break;
				case ".bmp": imageFormat = ImageFormat.Bmp; break;
				case ".gif": imageFormat = ImageFormat.Gif; break;
			}

			return imageFormat;
		}

		internal static Bitmap BitmapFromFile(String path)
		{
			try
			{
				Bitmap bitmap = (Bitmap)Image.FromFile(path);
				// The ratio of horizontal to vertical DPI decides which side shrinks. At 200×100
				// DPI on a 1000×1000 image the scale is 2 and the width becomes 500. At 100×200
				// DPI the scale is 0.5 and the height becomes 500.
				double scale = bitmap.HorizontalResolution / bitmap.VerticalResolution;
				int width = bitmap.Width;
				int height = bitmap.Height;

				if (scale > 1)
					width = (int)Math.Round((double)width / scale);
				else
					height = (int)Math.Round((double)height * scale);

				//----------------------------------------
				// If scale is not close to 1 rescale
				//----------------------------------------
				if (scale < 0.9 || scale > 1.1)
				{
					Bitmap newBitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);

					using (Graphics graphics = Graphics.FromImage(newBitmap))
					{
						graphics.DrawImage(bitmap, 0, 0, width, height);
						bitmap.Dispose();
						bitmap = newBitmap;
					}
				}

				return bitmap;
			}
			catch (OutOfMemoryException) { throw new Exception("Unable to load image."); }
			catch (Exception ex) { throw new Exception("Unable to load image.", ex); }
		}

		internal static Graphics GraphicsFromImage(ref Bitmap bitmap)
		{
			Graphics graphics = null;

			try
			{
				// Graphics.FromImage cannot draw on indexed pixel formats, so those formats and
				// the listed others go straight to the 24bpp fallback. Any exception from
				// FromImage also falls back.
				switch (bitmap.PixelFormat)
				{
					case PixelFormat.Undefined:
					case PixelFormat.Format1bppIndexed:
					case PixelFormat.Format4bppIndexed:
					case PixelFormat.Format8bppIndexed:
					case PixelFormat.Format16bppArgb1555:
					case PixelFormat.Format16bppGrayScale:
						break;
					default:
						graphics = Graphics.FromImage(bitmap);
						break;
				}
			}
			catch (Exception) {}

			if (graphics == null)
			{
				// The copy replaces the caller's bitmap through the ref parameter, and the
				// original is disposed.
				Bitmap newBitmap = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format24bppRgb);
				graphics = Graphics.FromImage(newBitmap);
				graphics.DrawImage(bitmap, 0, 0, newBitmap.Width, newBitmap.Height);
				bitmap.Dispose();
				bitmap = newBitmap;
			}

			return graphics;
		}

		#endregion

		private void Progress_Load(object sender, EventArgs e)
		{

		}

		private void Progress_FormClosing(object sender, FormClosingEventArgs e)
		{
			//-------------------------------------
			// Cancel OCR if user closes this form
			//-------------------------------------
			if (e.CloseReason == CloseReason.UserClosing &&
				Ocr != null && Ocr.State.Progress != 100)
				Ocr.State.Cancel();
		}

		/// <summary>
		/// The button is also the form's CancelButton, so pressing Esc runs this handler too.
		/// </summary>
		private void cancel_Click(object sender, EventArgs e)
		{
			if (Ocr != null)
				Ocr.State.Cancel();

			this.Close();
		}

		//--------------------------------------------
		// Fires on each tick of the timer object
		//---------------------------------------------
		private void timer1_Tick(object sender, EventArgs e)
		{
			if (Ocr == null)
				return;

			// Progress is assigned directly to the bar, whose default range is 0–100.
			progressBar1.Value = Ocr.State.Progress;
			if (Ocr.State.Complete)
			{
				timer1.Stop();
				BringToFront();
				// FinishOcr runs on the UI thread with the timer already stopped, so its modal
				// dialogs cannot cause it to run again.
				FinishOcr();

				Close();
			}
		}
	}
}
