/*
 * Runs OCR on ten background threads shared by all documents. AddDoc builds a DocTask's page tasks
 * on the caller's thread and then queues the DocTask. Each worker claims one waiting OcrTask under
 * the list lock, runs OcrImage and then AddContent outside the lock, and marks the task finished.
 * While claiming, workers also refresh each document's progress and drop finished documents.
 */
using System.Collections.Generic;
using System.Threading;
using WebSupergoo.ABCpdf10;

namespace PdfOcr
{
   class TaskPool
   {
      public static TaskPool Current = new TaskPool(10);

      List<DocTask> tasks = new List<DocTask>();

      TaskPool(int numThreads)
      {
         for (int n = 0; n < numThreads; n++)
         {
            new Thread(DoOcr) { IsBackground = true }.Start();
         }
      }

      public DocTask AddDoc(Doc doc, double scaleFactor, double minPPI)
      {
         DocTask t = new DocTask(doc) { ScaleFactor = scaleFactor, MinPPI = minPPI };
         // Pages are scanned before the DocTask is queued, so workers never see a partial task
         // list.
         t.AddPages();
         lock (tasks)
            tasks.Add(t);

         return t;
      }

      void DoOcr()
      {
         while (Thread.CurrentThread.ThreadState != ThreadState.AbortRequested)
         {
            OcrTask currentTask = null;
            // Claiming under the lock keeps two threads from taking the same task; a pass takes
            // only the first waiting task across all documents.
            lock (tasks)
            {
               DocTask finishedTask = null;
               foreach (DocTask tt in tasks)
               {
                  int numFinished = 0;
                  foreach (OcrTask ot in tt.tasks)
                  {
                     if (ot.state == OcrTask.State.Finished)
                        numFinished++;
                     if (ot.state == OcrTask.State.Waiting && currentTask == null)
                     {
                        ot.state = OcrTask.State.Processing;
                        currentTask = ot;
                     }
                  }
                  tt.ProgressNow = numFinished;
                  if (tt.ProgressMax == numFinished)
                     finishedTask = tt;
               }
               // At most one finished document, the last one found, is removed per pass. A
               // document with no tasks counts as finished at once, since 0 equals 0.
               if (finishedTask != null)
                  tasks.Remove(finishedTask);
            }
            // With nothing to claim, the thread waits half a second before scanning again.
            if (currentTask == null)
               Thread.Sleep(500);
            else
            {
               currentTask.OcrImage();
               currentTask.AddContent();
               // Set only after AddContent, so ProgressNow counts fully written tasks.
               currentTask.state = OcrTask.State.Finished;
            }
         }
      }
   }
}
