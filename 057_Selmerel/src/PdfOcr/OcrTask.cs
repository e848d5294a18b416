/*
 * Runs OCR on one image of a PDF page and writes the result back as text. OcrImage turns the image
 * object into a bitmap rotated for the page and hands it to the OCR engine unless it is too small
 * or too low in resolution. AddContent maps the engine's pixel coordinates onto the image's place
 * on the page and adds each word as HTML text. Frames and confidence bars can be added as well.
 * Errors are kept in Exception rather than thrown, and the shared Doc is locked while it is used.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Selmerel.Localization;
using Selmerel.Transfer;
using WebSupergoo.ABCocr3;
using WebSupergoo.ABCpdf10;
using WebSupergoo.ABCpdf10.Atoms;
using WebSupergoo.ABCpdf10.Objects;

namespace PdfOcr
{
   class OcrTask
   {
      public readonly DocTask parent;
      public volatile State state;
      public Doc doc;
      public int image;
      public string matrix;
      Ocr ocr;
      public int page;

      public int rotation;
      double width, height;
      /// <summary>
      /// Counts only words written as text; DocTask.Flatten flattens just the pages with a nonzero
      /// count.
      /// </summary>
      public int wordCount;

      public TransferException Exception;

      public double ScaleFactor { get; set; }
      public double MinPPI { get; set; } = 300;

      public OcrTask(DocTask parent)
      {
         this.parent = parent;
      }

      public enum State : int { Waiting = 0, Processing, Finished }

      public void OcrImage()
      {
         PixMap pm = (PixMap)doc.ObjectSoup[image];
         if (pm != null)
         {
            ocr = new Ocr();
            try
            {
               // The document's object soup is shared by the pool's threads, so the image is read
               // under the soup's lock.
               lock (pm.Soup)
               {
                  width = pm.Width;
                  height = pm.Height;

                  using (Bitmap bitmap = GetBitmap(pm))
                  {
                     // Rotates the bitmap by the page's rotation; any value other than 90, 180 or
                     // 270 leaves it unturned.
                     switch (rotation)
                     {
                        case 90:
                           bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                           break;
                        case 180:
                           bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                           break;
                        case 270:
                           bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                           break;
                        default:
                           break;
                     }

                     if (ScaleFactor > 1)
                        ocr.Optimizations.ScaleFactor = ScaleFactor;

                     // Bitmaps 20 pixels or less on either side are skipped without error.
                     if (bitmap.Height <= 20 || bitmap.Width <= 20)
                     {
                        return;
                     }

                     // Height / 11.68 and width / 8.25 must both reach MinPPI. With MinPPI 300, a
                     // 2480 x 3508 bitmap gives about 300.6 and 300.3 and passes, while a width of
                     // 2400 gives about 290.9 and is skipped.
                     if (bitmap.Height / 11.68 < MinPPI || bitmap.Width / 8.25 < MinPPI)
                     {
                        return;
                     }

                     ocr.SetBitmap(bitmap, true);
                  }
               }
            }
            catch (Exception ex)
            {
               // Errors whose message contains "Empty page!!", "timed out" or "Requested range"
               // are dropped. Any other error is stored with all its inner messages and the page
               // number.
               if (!ex.Message.Contains("Empty page!!") && !ex.Message.Contains("timed out") && !ex.Message.Contains("Requested range"))
                  Exception = new TransferException(GetExceptionMessages(ex, string.Format(Localizable.Messages.ErrorRunningOCROnImageOfPageP0.Text, page)));
            }
         }
      }

      Bitmap ApplyScaleFactor(Bitmap bitmap, double scaleFactor)
      {
         try
         {
            var newBitmap = new Bitmap(bitmap, (int)(bitmap.Width * scaleFactor), (int)(bitmap.Height * scaleFactor));

            using (var graphics = Graphics.FromImage(newBitmap))
            {
               graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
               graphics.FillRectangle(Brushes.White, 0, 0, newBitmap.Width, newBitmap.Height);
               graphics.DrawImage(bitmap, 0, 0, newBitmap.Width, newBitmap.Height);

               return newBitmap;
            }
         }
         catch (Exception e)
         {
            throw new Exception(Localizable.Messages.UnableToApplyScaleFactor.Text, e);
         }
      }

      public void AddContent()
      {
         try
         {
            lock (doc)
            {
               // At 90 or 270 degrees the bitmap's sides are swapped relative to the stored width
               // and height.
               bool rotated = rotation == 90 || rotation == 270;

               doc.PageNumber = page;
               doc.Transform.String = matrix;

               // switch to Image CS
               // CS is in pixels, top-left origin

               Matrix m = new Matrix();
               // Multiply prepends by default, so a point passes through mm, then the 1/width,
               // 1/height scale, then the image's CTM. Pixel coordinates thus become a unit square
               // that the CTM places on the page.
               Matrix m1 = doc.Transform.Matrix;
               Matrix m2 = new Matrix((float)(1.0 / width), 0, 0, (float)(1.0 / height), 0, 0);

               m.Multiply(m1);
               m.Multiply(m2);


               Matrix mm = new Matrix();
               // Each case maps coordinates on the rotated bitmap back into 0..width by 0..height.
               // For 180, a point (x, y) is shifted to (x - width, y - height) and then rotated to
               // (width - x, height - y).
               if (rotation == 90)
               {
                  mm.RotateAt(90, new PointF(0, 0));
                  mm.Translate(0, (float)-height);
               }
               if (rotation == 180)
               {
                  mm.RotateAt(180, new PointF(0, 0));
                  mm.Translate((float)-width, (float)-height);
               }
               if (rotation == 270)
               {
                  mm.RotateAt(-90, new PointF(0, 0));
                  mm.Translate((float)-height, (float)-(height - width));
               }

               m.Multiply(mm);

               doc.Transform.Matrix = m;

               if (ocr.Page != null)
               {

                  foreach (Word ow in ocr.Page.Words)
                  {
                     // OCR bounds have a top-left origin while the target space counts y upward,
                     // so Y is height minus the bottom edge: with height 1000 and a bottom of 120,
                     // Y is 880.
                     var rect = new
                      {
                        X = (double)ow.Bounds.Left,
                        Y = height - (double)ow.Bounds.Bottom,
                        Width = (double)ow.Bounds.Width,
                        Height = (double)ow.Bounds.Height
                     };

                     doc.Rect.SetRect(rect.X, rect.Y, rect.Width, rect.Height);

                     if (parent.doAddFrame)
                        doc.FrameRect();

                     if (parent.doAddText && ow.Text.Length > 0)
                     {
                        doc.TextStyle.Size = rect.Height;
                        // The text rect keeps the word's left and top edges but reaches to the
                        // image's far right edge (height when rotated) and down to 0.
                        doc.Rect.Right = rotated ? height : width;
                        doc.Rect.Bottom = 0;

                        if (parent.doAddConfidence)
                        {
                           // The color and rect are saved and restored around the bar, so the
                           // word's text still uses them. The bar's height is the confidence share
                           // of the word height: height 20 at confidence 75 gives 15.
                           string colorString = doc.Color.String;
                           string rectString = doc.Rect.String;

                           doc.Rect.SetRect(rect.X, rect.Y, rect.Width, rect.Height);
                           doc.Rect.Height = (rect.Height * (double)ow.Confidence / 100);
                           doc.Color.String = "0 255 0 a128";
                           doc.FillRect();

                           doc.Color.String = colorString;
                           doc.Rect.String = rectString;
                        }

                        // rendering-mode=3 is PDF's invisible text mode, so by default the word
                        // can be searched and selected but is not seen; doShowText draws it in red
                        // instead.
                        if (parent.doShowText)
                           doc.AddHtml(MakeHtml("<font color=red>", ow.Text, "</font>"));

                        else
                           doc.AddHtml(MakeHtml("<font rendering-mode=3>", ow.Text, "</font>"));

                        wordCount++;
                     }
                  }
               }
            }
         }
         catch (Exception ex)
         {
            Exception = new TransferException(GetExceptionMessages(ex));
         }
      }

      private Bitmap GetBitmap(PixMap pm)
      {
         Bitmap bmp = null;
         bool faking = pm.ImageMask;      // fake imagemask to work around ocr bug
         try
         {
            // The mask is presented as a grayscale image only while the bitmap is read; finally
            // restores ImageMask even if GetBitmap throws.
            if (faking)
            {
               Atom.SetItem(pm.Atom, "ColorSpace", new NameAtom("DeviceGray"));
               Atom.RemoveItem(pm.Atom, "ImageMask");
            }
            bmp = pm.GetBitmap();
         }
         finally
         {
            if (faking)
            {
               // return for undoing
               Atom.RemoveItem(pm.Atom, "ColorSpace");
               Atom.SetItem(pm.Atom, "ImageMask", new BoolAtom(true));
            }
         }
         return bmp;
      }

      /// <summary>
      /// Escapes the four HTML-special characters and copies characters up to code 128 as they are.
      /// Every other character becomes a decimal entity, so "café" becomes "caf&amp;#233;". The
      /// capacity allows 20% growth plus the tags.
      /// </summary>
      static string MakeHtml(string prefix, string text, string postfix)
      {
         StringBuilder sb = new StringBuilder(prefix.Length + postfix.Length + (int)(text.Length * 1.2) + 4);
         sb.Append(prefix);
         int count = text?.Length ?? 0;
         for (int n = 0; n < count; n++)
         {
            switch (text[n])
            {
               case '&': sb.Append("&amp;"); continue;
               case '<': sb.Append("&lt;"); continue;
               case '>': sb.Append("&gt;"); continue;
               case '"': sb.Append("&quot;"); continue;
            }
            if (text[n] <= 128)
               sb.Append(text[n]);
            else
            {
               sb.Append("&#");
               sb.Append(((int)text[n]).ToString(System.Globalization.CultureInfo.InvariantCulture));
               sb.Append(";");
            }
         }
         sb.Append(postfix);


         return sb.ToString();
      }

      /// <summary>
      /// Joins the optional prefix and each message down the InnerException chain with " | ". The
      /// prefix gets no separator, and TrimEnd drops only the final space, so prefix "P: " with
      /// messages A and B yields "P: A | B |".
      /// </summary>
      public static string GetExceptionMessages(Exception ex, string addedText = null)
      {
         string res = addedText ?? "";

         while (ex != null)
         {
            res += ex.Message + " | ";
            ex = ex.InnerException;
         }

         return res.TrimEnd();
      }
   }
}
