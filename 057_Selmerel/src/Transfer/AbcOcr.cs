/*
 * Runs OCR over one PDF with ABCpdf: the document is read from LocalSource when it is set,
 * otherwise from SourcePath, handed to the shared OCR task pool, polled for progress, flattened
 * and saved to TargetPath. Progress and completion reach the caller only through the ReadProgress
 * handler, and Exceptions is filled after the run. StartAsync does the same work on a new thread,
 * and Start does it on the calling thread.
 */
using System;
using System.Collections.Generic;
using WebSupergoo.ABCpdf10;

namespace Selmerel.Transfer
{
	public class AbcOcr
	{
		private string SourcePath;
		private string TargetPath;
		private string LocalSource;
		public double ScaleFactor { get; set; } = 1.0;
		public double MinPPI { get; set; } = 300;
		private EventHandler<ReadProgressEventArgs> ReadProgress;
		public List<TransferException> Exceptions;

		public AbcOcr(string sourcePath, string targetPath, string localSource, double scaleFactor, double minPPI, EventHandler<ReadProgressEventArgs> reportReadProgress)
		{
			SourcePath = sourcePath;
			TargetPath = targetPath;
			LocalSource = localSource;
			ScaleFactor = scaleFactor;
			ReadProgress = reportReadProgress;
			MinPPI = minPPI;
		}
		
		public void StartAsync()
		{
			var thread = new System.Threading.Thread(DoOcr);
			thread.Start();
		}

		public void Start()
		{
			DoOcr();
		}


		private void DoOcr()
		{
			using (Doc doc = new Doc())
			{
				doc.Read(string.IsNullOrEmpty(LocalSource) ? SourcePath : LocalSource);
	
				var task = PdfOcr.TaskPool.Current.AddDoc(doc, ScaleFactor, MinPPI);
				
				// The loop ends when ProgressNow equals ProgressMax, so 0 of 0 exits without
				// dividing. Otherwise the percentage is truncated, so 3 of 12 reports 25. Each
				// pass pauses before polling again.
				while (true)
				{
					
					if (task.ProgressNow == task.ProgressMax)
					{

						break;
					}
					ReadProgress?.Invoke(this, new ReadProgressEventArgs() { Completed = false, PercentageComplated = (int)(((double)task.ProgressNow / task.ProgressMax) * 100)});

					System.Threading.Thread.Sleep(500);
					System.Threading.Thread.CurrentThread.Join(500);
				}				
              
				task.Flatten();
				Exceptions = task.Exceptions;
				doc.Save(TargetPath);
			}
			
			ReadProgress?.Invoke(this, new ReadProgressEventArgs() { Completed = true, SourceFile = SourcePath, ConvertedFile = TargetPath, ScaleFactor = ScaleFactor, Exceptions = Exceptions });
		}
	}
}
