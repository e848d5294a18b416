/*
 * Collects the OCR work for one PDF and finishes it. AddPages walks every page and reads the
 * page's SVG+ text. It makes one OcrTask for each image element, recording the image's object ID,
 * placement matrix and page rotation. Pool threads process those tasks and update ProgressNow.
 * Flatten then gathers the task errors and flattens each page that received recognized text.
 */
using System;
using System.Collections.Generic;
using WebSupergoo.ABCpdf10;
using WebSupergoo.ABCpdf10.Atoms;
using WebSupergoo.ABCpdf10.Objects;

namespace PdfOcr
{
   class DocTask
   {
      public Doc doc;
      /// <summary>
      /// Volatile because a pool thread writes it through ProgressNow while other threads read it.
      /// </summary>
      private volatile int tasksFinished;
      public bool doAddText = true;
      public bool doAddConfidence;

      public bool doAddFrame;
      public bool doShowText;

      public List<OcrTask> tasks = new List<OcrTask>();
      public List<Selmerel.Transfer.TransferException> Exceptions = new List<Selmerel.Transfer.TransferException>();

      public DocTask(Doc doc)
      {
         this.doc = doc;
      }

      public double ScaleFactor { get; set; }

      public int ProgressNow
      {
         get { return tasksFinished; }
         set { tasksFinished = value; }
      }
      public int ProgressMax
      {
         get { return tasks.Count; }
      }
      public double MinPPI { get; set; }

      public void AddPages()
      {
         int count = doc.PageCount;
         // Page numbers are 1-based and run from 1 to PageCount.
         for (int p = 1; p <= count; p++)
            AddPage(p);
      }

      public void AddPage(int page)
      {
         doc.PageNumber = page;
         string[] svgLines = doc.GetText("SVG+").Split('\r');
         int svgLineCount = svgLines.Length;
         for (int svgLineNum = 0; svgLineNum < svgLineCount; svgLineNum++)
         {
            string svg = svgLines[svgLineNum];
            if (svg.TrimStart().StartsWith("<image"))
            {
               // A line with a missing attribute or a non-integer object ID is skipped and adds no
               // task.
               try
               {
                  // Takes the quoted values after pdf_ObjectID= and pdf_CTM=. For
                  // pdf_ObjectID="42", i lands just past the opening quote, c on the closing one,
                  // and Substring yields 42.
                  int i = svg.IndexOf("pdf_ObjectID=");
                  i = svg.IndexOf('"', i) + 1;
                  int c = svg.IndexOf('"', i);
                  string image = svg.Substring(i, c - i);
                  i = svg.IndexOf("pdf_CTM=");
                  i = svg.IndexOf('"', i) + 1;
                  c = svg.IndexOf('"', i);
                  string matrix = svg.Substring(i, c - i);
                  OcrTask ct = new OcrTask(this) { ScaleFactor = ScaleFactor, MinPPI = MinPPI };
                  ct.doc = doc;
                  ct.page = page;
                  // Rotation is reduced modulo 360, so 450 becomes 90 and matches the cases
                  // OcrTask handles.
                  ct.rotation = ((Page)doc.ObjectSoup[doc.Page]).Rotation % 360;
                  ct.image = Convert.ToInt32(image);
                  ct.matrix = matrix;
                  tasks.Add(ct);
               }
               catch { }
            }
         }
      }

      public void Flatten()
      {
         Dictionary<int, bool> flattenPages = new Dictionary<int, bool>();
         for (int n = 0; n < tasks.Count; n++)
         {
            OcrTask t = tasks[n];
            // Only pages where at least one task wrote text are flattened; the dictionary keeps
            // each page once even when several of its images had words.
            if (t.wordCount > 0)
            {
               if (!flattenPages.ContainsKey(t.page))
                  flattenPages.Add(t.page, true);
            }

            if (t.Exception != null)
               Exceptions.Add(t.Exception);
         }

         foreach (int page in flattenPages.Keys)
         {
            doc.PageNumber = page;
            doc.Flatten();
         }
      }
   }
}
