/*
 * Runs optical character recognition on a Bitmap and exposes the recognized text as a Page of
 * Words. Ocr.SetBitmap scales and converts the image and saves it to a temporary file. It then
 * hands an OcrTask to a shared worker pool and builds a Page from the result text that comes back,
 * which Page, Word and Blob parse block by block and line by line. Progress and cancellation
 * travel through two temporary files whose paths both the task and the State object hold, so
 * another thread can poll State while SetBitmap blocks. XSettings holds process-wide settings and
 * license data, which SetBitmap copies into each task before it runs.
 */
namespace WebSupergoo.ABCocr3
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Text;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using WebSupergoo.ABCocr3.Internal;

	/// <summary>
	/// Each instance owns one task description and one pair of temporary files, but the worker
	/// pools it runs on are static and shared by every instance; after a SetBitmap call, Page and
	/// Warnings hold that call's results.
	/// </summary>
	[Category("Component")]
	[Description("The base Optical Character Recognition class.")]
	public class Ocr
	{
		/// <summary>
		/// Replaced on every SetBitmap call, failed ones included, because it is built in a finally
		/// block; null until the first call.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Page mPage;
		/// <summary>
		/// Its path is given to both the task and State, and State reads progress percentages from
		/// this file.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal TempFile mProgressFile;
		/// <summary>
		/// State.Cancel writes to this file; its path also goes into the task.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal TempFile mControlFile;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly State mState;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Optimizations mOptimizations;
		/// <summary>
		/// Carries settings in and results out; SetBitmap replaces it with whatever the pool's Run
		/// returns, so later property reads and writes go to that returned object.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal OcrTask mTask = new OcrTask();
		/// <summary>
		/// Read at each SetBitmap call: true selects the out-of-process pool, false the in-process
		/// pool.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool mProtected = true;
		/// <summary>
		/// Cleared at the start of each SetBitmap call and filled only when the task reports an
		/// error but words were still found.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string mWarnings = string.Empty;

		/// <summary>
		/// Both temporary files exist from construction, so the State object can be polled or
		/// cancelled before or during the first SetBitmap call.
		/// </summary>
		[Description("Ocr constructor.")]
		[Category("Settings")]
		public Ocr()
		{
			mProgressFile = new TempFile(h.bz(146976812));
			mControlFile = new TempFile(h.bz(146976812));
			mTask.ProgressFile = mProgressFile.Path;
			mTask.ControlFile = mControlFile.Path;
			mState = new State(mProgressFile.Path, mControlFile.Path);
			mOptimizations = new Optimizations(this);

		}

		/// <summary>
		/// Guards lazy creation of the two static pools in GetPool.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static object sLock = new object();
		/// <summary>
		/// Created on first use and then reused for the life of the process by every Ocr instance.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static TaskGarden.Pool<IOcrJob> sInProcessPool = null;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static TaskGarden.Pool<IOcrJob> sOutOfProcessPool = null;

		/// <summary>
		/// Refreshes the percentage from the progress file on every read, so polling this property
		/// from another thread is how progress is observed.
		/// </summary>
		[Description("The State of the current task, typically accessed from a different thread.")]
		[Category("Settings")]
		public State State
		{
			get
			{
				mState.Update();
				return mState;
			}
		}

		[Description("The timeout for Optical Character Recognition.")]
		[Category("Settings")]
		public TimeSpan Timeout
		{
			get { return mTask.Timeout; }
			set { mTask.Timeout = value; }
		}

		[Description("The language that text is expected to be in.")]
		[Category("Settings")]
		public string Language
		{
			get { return mTask.Language; }
			set { mTask.Language = value; }
		}

		[Description("The page segmentation mode to use for analysis.")]
		[Category("Settings")]
		public Segmentation Segmentation
		{
			get { return mTask.Segmentation; }
			set { mTask.Segmentation = value; }
		}

		[Description("Any custom variables that should be passed to the Optical Character Recognition engine.")]
		[Category("Settings")]
		public Dictionary<string, string> Variables
		{
			get { return mTask.Variables; }
			set { mTask.Variables = value; }
		}

		[Description("Whether the task should be run in protected mode for stability and performance.")]
		[Category("Settings")]
		public bool Protected
		{
			get { return mProtected; }
			set { mProtected = value; }
		}

		[Description("How the task should be optimized.")]
		[Category("Settings")]
		public Optimizations Optimizations
		{
			get { return mOptimizations; }
		}

		[Description("Warnings which are raised during the recognition task.")]
		[Category("Settings")]
		public string Warnings
		{
			get { return mWarnings; }
		}

		/// <summary>
		/// Leaves the caller's Bitmap undisposed.
		/// </summary>
		[Description("Specify an image for Optical Character Recognition.")]
		[Category("Settings")]
		public void SetBitmap(Bitmap bitmap)
		{
			SetBitmap(bitmap, false);
		}

		[Description("Specify an image for Optical Character Recognition. Optionally dispose of the Bitmap after use.")]
		[Category("Settings")]
		public void SetBitmap(Bitmap bitmap, bool dispose)
		{
			// When both post-processing character and font lists are non-empty, the caller's
			// Bitmap is kept even if disposal was requested.
			if (this.Optimizations.Chars != null && this.Optimizations.Chars.Length > 0 && this.Optimizations.Fonts != null && this.Optimizations.Fonts.Length > 0)
			{
				dispose = false;
			}

			Bitmap dummy;
			bool exceptionOptimized = false;
			int originalWidth = 0, originalHeight = 0;
			mWarnings = string.Empty;
			if (bitmap == null)
			{
				throw new Exception(h.bz(146977934));
			}

			// License data and the data directory are copied from XSettings into the task on each
			// call, so the task carries the values current at this moment.
			try
			{
				mTask.LicenseText = XSettings.LicenseText;
				mTask.LicenseInstallation = XSettings.LicenseInstallation;
				mTask.DataPath = XSettings.TessData;
				// Throws before any image file is written when no data directory is known.
				if (mTask.DataPath == null)
				{
					throw new Exception(h.bz(146979681));
				}
				mTask.File = WebSupergoo.ABCocr3.Internal.TempFile.GetTempFileName(h.bz(146979661));
				// Locking the Bitmap serializes this block's reads and saves with other threads
				// that lock the same Bitmap object.
				lock (bitmap)
				{
					// exceptionOptimized comes back true only when a new Bitmap was created, which
					// this block then disposes after saving; the caller's Bitmap is disposed only
					// through the dispose flag.
					dummy = OptimizationAndResize(bitmap, ref exceptionOptimized);
					// The original size is captured before the optional dispose; Page uses it as
					// its Bounds, while Word maps coordinates back through the scale factor.
					originalWidth = bitmap.Width;
					originalHeight = bitmap.Height;
					dummy.Save(mTask.File);
					if (exceptionOptimized) { dummy.Dispose(); }
					if (dispose) { bitmap.Dispose(); }
				}
				// These pool settings are written on every call and so apply to the shared pool
				// for all instances; PoolTimeout is converted to whole milliseconds and is zero by
				// default.
				TaskGarden.Pool<IOcrJob> pool = this.GetPool(mProtected ? TaskGarden.RunIn.OtherProcess : TaskGarden.RunIn.CurrentProcess);
				pool.Timeout = (int)XSettings.PoolTimeout.TotalMilliseconds;
				pool.RecyleOnTimeout = true;
				// Blocks until the pool returns the finished task, whose Results and Error are
				// read below.
				mTask = pool.Target.Run(mTask);
			}
			finally
			{
				// Runs even when preparation or the pool call throws, so mPage is rebuilt from
				// whatever Results the task holds and the temporary image is deleted.
				try
				{
					mPage = new Page(mTask.Results, originalWidth, originalHeight, this.Optimizations.ScaleFactor);
					WebSupergoo.ABCocr3.Internal.TempFile.DeleteFile(mTask.File);
				}
				finally
				{
					// Set in an inner finally so Complete becomes true even if building the Page
					// or deleting the file throws.
					mState.mComplete = true;
				}
			}

			// The error text has repeated lines collapsed, is split into trimmed lines and loses
			// lines starting with a fixed prefix; it is thrown as OcrException when no words were
			// found, otherwise appended to Warnings and the call returns normally.
			if (mTask.Error != null)
			{
				string warningText = ProcessErrorMessage(mTask.Error);
				string[] warnings = warningText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				StringBuilder sbWarningText = new StringBuilder();
				foreach (string warning in warnings)
				{
					string warn = warning.Trim();
					if (!warn.StartsWith(h.bz(146979664)))
					{
						sbWarningText.AppendLine(warn);
					}
				}
				warningText = sbWarningText.ToString();
				if (mPage.Words.Count == 0)
				{
					throw new OcrException(warningText);
				}
				mWarnings += warningText;
			}
		}

		/// <summary>
		/// Returns either the caller's Bitmap unchanged or a new Bitmap at the scaled size and in a
		/// supported pixel format, setting exceptionOptimized to true whenever the returned object
		/// was created here. Example: ScaleFactor 0.5 on a 1000 by 600 image gives 500 by 300;
		/// factor 1 on a 24bpp image returns the same object.
		/// </summary>
		private Bitmap OptimizationAndResize(Bitmap bitmap, ref bool exceptionOptimized)
		{
			// The accepted range is 0.001 to 10 inclusive.
			if (this.Optimizations.ScaleFactor < 0.001 || this.Optimizations.ScaleFactor > 10)
			{
				throw new ArgumentException(h.bz(146979621));
			}
			Bitmap dummy = bitmap;
			int newWidth = (int)(bitmap.Width * this.Optimizations.ScaleFactor), newHeight = (int)(bitmap.Height * this.Optimizations.ScaleFactor);
			// Truncation can still reach zero: a width of 500 at factor 0.001 gives 0.5, cast to
			// 0, which throws.
			if (newWidth == 0 || newHeight == 0)
			{
				throw new ArgumentException(h.bz(146979818));
			}
			if (newWidth != bitmap.Width || newHeight != bitmap.Height)
			{
				try
				{
					Bitmap interpolated = new Bitmap(bitmap, newWidth, newHeight);
					using (Graphics g = Graphics.FromImage(interpolated))
					{
						g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
						// Filling with white before drawing means transparent areas of the source
						// end up white in the scaled image.
						g.FillRectangle(System.Drawing.Brushes.White, 0, 0, interpolated.Width, interpolated.Height);
						g.DrawImage(bitmap, 0, 0, interpolated.Width, interpolated.Height);
					}
					dummy = interpolated;
					exceptionOptimized = true;
				}
				catch (Exception e)
				{
					// Any failure while scaling is wrapped in a new Exception that keeps the
					// original as inner exception.
					throw new Exception(h.bz(146979747), e);
				}
			}
			// Any format other than 24bpp RGB, 32bpp RGB or 32bpp ARGB, such as an indexed or
			// 16bpp image, is redrawn into a new 24bpp RGB Bitmap.
			if (dummy.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb && dummy.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb && dummy.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
			{
				Bitmap rgb = new Bitmap(dummy.Width, dummy.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				using (Graphics g = Graphics.FromImage(rgb))
				{
					g.DrawImage(dummy, 0, 0, dummy.Width, dummy.Height);
				}
				// The scaled intermediate is disposed only if it was created above; the caller's
				// Bitmap is left alone.
				if (exceptionOptimized)
				{
					dummy.Dispose();
				}
				dummy = rgb;
				exceptionOptimized = true;
			}
			return dummy;
		}

		[Description("The text found in the image.")]
		[Category("Settings")]
		public Page Page
		{
			get
			{
				return mPage;
			}
		}

		/// <summary>
		/// Returns the shared pool for the requested mode, creating it on first request under sLock
		/// so concurrent first calls receive the same pool.
		/// </summary>
		internal TaskGarden.Pool<IOcrJob> GetPool(TaskGarden.RunIn runIn)
		{
			TaskGarden.Pool<IOcrJob> returnme = null;
			lock (Ocr.sLock)
			{
				if (runIn == TaskGarden.RunIn.CurrentProcess)
				{
					if (Ocr.sInProcessPool == null)
					{
						Ocr.sInProcessPool = this.MakePool(runIn);
					}
					returnme = Ocr.sInProcessPool;
				}
				else
				{
					if (Ocr.sOutOfProcessPool == null)
					{
						Ocr.sOutOfProcessPool = this.MakePool(runIn);
					}
					returnme = Ocr.sOutOfProcessPool;
				}
			}
			return returnme;
		}

		/// <summary>
		/// PoolSize is read only here, so changing XSettings.PoolSize after a pool exists does not
		/// resize it. Workers come from an x86 template and are marked to end when the parent
		/// process exits, and the pool is set to run jobs sequentially.
		/// </summary>
		internal TaskGarden.Pool<IOcrJob> MakePool(TaskGarden.RunIn runIn)
		{
			TaskGarden.InstanceStartInfo rsi = new TaskGarden.InstanceStartInfo();
			rsi.KillOnParentExit = true;
			rsi.RunIn = runIn;
			TaskGarden.Pool<IOcrJob> returnme = TaskGarden.Pool<IOcrJob>.Create<OcrJob>(rsi, new TaskGarden.Template(TaskGarden.Platform.x86, TaskGarden.Framework.Current), XSettings.PoolSize);
			returnme.Sequential = true;

			return returnme;
		}

		/// <summary>
		/// Collapses runs of identical adjacent lines into one line followed by a count note,
		/// joining lines with the same separator string Page and Word use for line breaks. Example:
		/// lines A, A, A, B give A, a note formatted with 2, the separator, then B; lines A, B, A
		/// stay three lines because only adjacent repeats collapse. Empty lines are dropped by the
		/// split.
		/// </summary>
		internal static string ProcessErrorMessage(string input)
		{
			StringBuilder sbReturn = new StringBuilder();
			string previous;
			previous = string.Empty;
			int count = 0;
			string[] parts = input.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string part in parts)
			{
				if (part == previous)
				{
					count += 1;
					continue;
				}
				// A run ends when a different line arrives, so its count is written before the
				// separator and the new line.
				if (count > 0)
				{
					sbReturn.Append(string.Format(h.bz(146979726), count));
					count = 0;
				}
				if (sbReturn.Length > 0)
				{
					sbReturn.Append(h.bz(146976778));
				}
				sbReturn.Append(part);
				previous = part;
			}
			// Flushes a run that continued to the final line.
			if (count > 0)
			{
				sbReturn.Append(string.Format(h.bz(146979726), count));
			}
			return sbReturn.ToString();
		}
	}

	/// <summary>
	/// Thrown by SetBitmap when the task reports an error and no words were recognized; the message
	/// is the filtered error text.
	/// </summary>
	[Category("Component")]
	[Description("The type of Exception raised if errors occur during the OCR process.")]
	public class OcrException : Exception
	{
		[Category("Settings")]
		[Description("Ocr constructor.")]
		public OcrException()
			: base()
		{
		}

		[Category("Settings")]
		[Description("Ocr constructor.")]
		public OcrException(string message)
			: base(message)
		{
		}

		[Category("Settings")]
		[Description("Ocr constructor.")]
		public OcrException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Constructible only within this assembly; each Ocr creates one in its constructor and exposes
	/// it through the read-only Optimizations property.
	/// </summary>
	[Category("Component")]
	[Description("The optimizations to be applied to the OCR process.")]
	public class Optimizations
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Ocr mOcr;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string[] mFonts;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal char[] mChars;
		/// <summary>
		/// Applied in SetBitmap before recognition and divided back out when Word converts
		/// coordinates; the setter does not check it, but values outside 0.001 to 10 make SetBitmap
		/// throw.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double mScaleFactor = 1;

		private Optimizations() { }
		internal Optimizations(Ocr ocr)
		{
			mOcr = ocr;
		}

		[Description("By what factor the image should be scaled before processing.")]
		[Category("Settings")]
		public double ScaleFactor
		{
			get { return mScaleFactor; }
			set { mScaleFactor = value; }
		}

		/// <summary>
		/// When both this and Chars are non-empty, SetBitmap keeps the caller's Bitmap undisposed.
		/// </summary>
		[Description("A set of fonts to match against as a post processing option.")]
		[Category("Settings")]
		internal string[] Fonts
		{
			get { return mFonts; }
			set { mFonts = value; }
		}

		[Description("A set of characters to match against as a post processing option.")]
		[Category("Settings")]
		internal char[] Chars
		{
			get { return mChars; }
			set { mChars = value; }
		}
	}

	/// <summary>
	/// Built once per SetBitmap call from the raw result text; Text is computed at construction and
	/// does not change afterwards.
	/// </summary>
	[Category("Component")]
	[Description("An object encapsulating a page of a image.")]
	public class Page
	{
		[Description("The bounds of the image.")]
		[Category("Settings")]
		public readonly Rectangle Bounds;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal List<Word> mWords = new List<Word>();
		[Description("The text found in the image.")]
		[Category("Settings")]
		public readonly string Text;

		/// <summary>
		/// width and height are the original image size. Each block of the result text becomes one
		/// Word, which is given the scaled image height so it can flip and rescale its coordinates.
		/// Null text yields a Page with no words and empty Text.
		/// </summary>
		internal Page(string text, int width, int height, double scaleFactor)
		{
			Bounds = new Rectangle(0, 0, width, height);
			if (text != null)
			{
				// Blocks are separated by a fixed marker string, and blocks that are only
				// whitespace are skipped.
				string[] textBlocks = text.Split(new string[] { h.bz(146979731) }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string textBlock in textBlocks)
				{
					string block = textBlock.Trim();
					if (block.Length > 0)
					{
						mWords.Add(new Word(block, (int)(height * scaleFactor), scaleFactor));
					}
				}
			}
			Text = this.GetText();
		}

		[Description("The words found in the image.")]
		[Category("Settings")]
		public ReadOnlyCollection<Word> Words
		{
			// Each read wraps the live list in a new read-only view, so callers cannot add or
			// remove words.
			get { return new ReadOnlyCollection<Word>(this.mWords); }
		}

		/// <summary>
		/// Puts one space between words on the same line and a line separator after each
		/// end-of-line word, with no space at the start of the next line. Example: a, b marked end
		/// of line, then c, give a space b, the separator, then c.
		/// </summary>
		internal string GetText()
		{
			StringBuilder sb = new StringBuilder();
			bool first = true;
			foreach (Word word in this.mWords)
			{
				if (!first)
				{
					sb.Append(' ');
				}
				sb.Append(word.Text);
				// first doubles as a start-of-line flag: it is true after an end-of-line word,
				// which suppresses the leading space.
				first = word.EndOfLine;
				if (word.EndOfLine)
				{
					sb.Append(h.bz(146976778));
				}
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// Shares progress and cancellation with the task through two files: Update reads the
	/// percentage from the progress file, and Cancel writes to the control file. Complete is set
	/// directly by Ocr.SetBitmap.
	/// </summary>
	[Category("Component")]
	[Description("The current state of an Optical Character Recognition task, typically accessed from a different thread.")]
	[DebuggerDisplay("Progress = {Progress}")]
	public class State
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly string mProgressFile;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly string mControlFile;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int mPercent;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool mCancelled;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool mComplete;

		private State() { }
		internal State(string progressFile, string controlFile)
		{
			mProgressFile = progressFile;
			mControlFile = controlFile;
		}

		[Category("Settings")]
		[Description("The progress of the current OCR task as a percentage.")]
		public int Progress
		{
			get { return mPercent; }
		}

		[Description("Whether the current OCR task has been cancelled.")]
		[Category("Settings")]
		public bool Cancelled
		{
			get { return mCancelled; }
		}

		[Description("Whether the current OCR task has been completed.")]
		[Category("Settings")]
		public bool Complete
		{
			get { return mComplete; }
		}

		[Category("Settings")]
		[Description("Cancel an ongoing OCR task.")]
		public void Cancel()
		{
			// A failed write is swallowed and leaves Cancelled false, so Cancelled reports only a
			// request that reached the file.
			lock (this)
			{
				try
				{
					System.IO.File.WriteAllText(mControlFile, h.bz(146979430));
					mCancelled = true;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Deletes both files, ignoring a failure on either independently, then zeroes the
		/// percentage and both flags.
		/// </summary>
		[Description("Reset the current state to zero.")]
		[Category("Settings")]
		public void Reset()
		{
			try
			{
				if (System.IO.File.Exists(mProgressFile)) { System.IO.File.Delete(mProgressFile); }
			}
			catch
			{
			}
			try
			{
				if (System.IO.File.Exists(mControlFile)) { System.IO.File.Delete(mControlFile); }
			}
			catch
			{
			}
			mPercent = 0;
			mCancelled = false;
			mComplete = false;
		}

		/// <summary>
		/// Read failures, such as a progress file that has not been written yet, are swallowed and
		/// leave the last known percentage in place.
		/// </summary>
		internal void Update()
		{
			lock (this)
			{
				try
				{
					this.Update(FileUtils.ReadAllText(mProgressFile));
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Accepts only a buffer longer than two characters that begins and ends with fixed marker
		/// strings, drops its first and last character and parses the rest as an integer. Example:
		/// if the inner text is 42, Progress becomes 42; non-numeric inner text or a shorter buffer
		/// leaves Progress unchanged.
		/// </summary>
		internal void Update(string buffer)
		{
			if (buffer.Length > 2 && buffer.StartsWith(h.bz(146979435)) && buffer.EndsWith(h.bz(146979443)))
			{
				buffer = buffer.Substring(1, buffer.Length - 2);
				int dummy = 0;
				if (int.TryParse(buffer, out dummy))
				{
					mPercent = dummy;
				}
			}
		}
	}

	/// <summary>
	/// Parsed from one block of result text: the first line holds the word and its attributes, and
	/// each following line becomes a Blob.
	/// </summary>
	[Category("Component")]
	[Description("An object encapsulating a word on a page.")]
	[DebuggerDisplay("Text = {Text}")]
	public class Word
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal List<Blob> mBlobs = new List<Blob>();
		[Description("The text of the word.")]
		[Category("Settings")]
		public readonly string Text;
		[Description("The bounds of the word.")]
		[Category("Settings")]
		public readonly Rectangle Bounds;
		[Category("Settings")]
		[Description("The confidence of the match as a percentage.")]
		public readonly int Confidence;
		[Description("The height of the font in pixels.")]
		[Category("Settings")]
		internal readonly int FontSize;
		[Description("Whether the word is at the end of a line.")]
		[Category("Settings")]
		internal readonly bool EndOfLine;
		[Description("The y position of the baseline of the text.")]
		[Category("Settings")]
		internal readonly int Baseline;

		/// <summary>
		/// height is the scaled image height from Page. Coordinates read from the text are divided
		/// by scaleFactor to return to original-image pixels, and the vertical position is measured
		/// from the bottom, so it is subtracted from the original height.
		/// </summary>
		internal Word(string text, int height, double scaleFactor)
		{
			string[] words = text.Split(new string[] { h.bz(146976778) }, StringSplitOptions.RemoveEmptyEntries);
			string firstBlock = words[0];
			// If the marker string is absent, index becomes 0, so Text is empty and the whole
			// first line is parsed as attributes.
			int index = firstBlock.IndexOf(h.bz(146979451));
			if (index < 0)
			{
				index = 0;
			}
			this.Text = firstBlock.Substring(0, index);
			// Values are read from fixed positions of the space-split list: 1, 3, 5, 7 and 9, then
			// four consecutive numbers at 11 to 14; fewer entries throw IndexOutOfRangeException.
			string[] attributes = firstBlock.Substring(index).Trim().Split(' ');
			this.Confidence = Convert.ToInt32(attributes[1]);
			this.FontSize = Convert.ToInt32(attributes[3]);
			this.EndOfLine = attributes[5].Trim() == h.bz(146979406);
			int ascender = Convert.ToInt32(attributes[7]);
			int descender = Convert.ToInt32(attributes[9]);
			// The sum of the two metrics is used to place the baseline proportionally inside the
			// box and to derive the font size.
			int baseline = ascender + descender;
			int x = (int)(Convert.ToDouble(attributes[11]) / scaleFactor);
			int top = (int)(Convert.ToDouble(attributes[12]) / scaleFactor);
			int width = (int)(Convert.ToDouble(attributes[13]) / scaleFactor);
			int bottom = (int)(Convert.ToDouble(attributes[14]) / scaleFactor);
			// Example: original height 600 at scale 0.5 arrives as height 300, and 300 / 0.5 =
			// 600; raw values 100 and 20 become 200 and 40, so the box top is 600 - 200 - 40 = 360
			// with height 40.
			Rectangle scaled = new Rectangle(x, (int)(height / scaleFactor) - top - bottom, width, bottom);
			// Continuing: ascender 800 and descender 200 sum to 1000, so Baseline = 360 + 40 * 800
			// / 1000 = 392; with a zero sum the baseline is the box bottom.
			this.Baseline = baseline > 0 ? scaled.Top + (scaled.Height * ascender / baseline) : scaled.Bottom;
			// This replaces the FontSize read from the attributes: 40 * 1000 / 1000 = 40 in the
			// example, or the plain box height when the sum is zero.
			this.FontSize = baseline > 0 ? scaled.Height * 1000 / baseline : scaled.Height;
			// The final box starts 90 percent of FontSize above the baseline and is FontSize tall:
			// 392 - 36 = 356 in the example.
			int baselineX = Baseline - (FontSize * 90 / 100);
			scaled = new Rectangle(scaled.Left, baselineX, scaled.Width, FontSize);
			this.Bounds = scaled;

			// Every following non-blank line becomes a Blob given the same scaled height and
			// factor.
			for (int j = 1; j < words.Length; j++)
			{
				string block = words[j].Trim();
				if (block.Length > 0)
				{
					mBlobs.Add(new Blob(block, height, scaleFactor));
				}
			}

		}

		[Description("The blobs that make up the word.")]
		[Category("Settings")]
		public ReadOnlyCollection<Blob> Blobs
		{
			get { return new ReadOnlyCollection<Blob>(mBlobs); }
		}
	}

	/// <summary>
	/// License and version queries go through one lazily created settings instance, while TessData,
	/// PoolSize and PoolTimeout are plain static values that Ocr reads at each SetBitmap call or at
	/// pool creation.
	/// </summary>
	[Category("Component")]
	[Description("XSettings Class.")]
	public static class XSettings
	{
		/// <summary>
		/// Created once by DefaultSettings and reused for every later query.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static TaskGarden.Instance<Internal.IRemoteSettings> mSettings = null;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static object mLock = new object();
		/// <summary>
		/// Resolved once when XSettings is first used; Ocr.SetBitmap throws if it is null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static string mTessData = Internal.DllLoader.FindDataPath();
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static int mPoolSize = 10;
		/// <summary>
		/// Zero by default; SetBitmap writes it to the pool, in milliseconds, on every call.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static TimeSpan mPoolTimeout = new TimeSpan(0, 0, 0);
		/// <summary>
		/// Recorded only after a successful install, so each task carries it and AdoptLicense can
		/// compare against it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static string mLicenseText = null;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static LicenseInstallationType mLicenseInstallation = LicenseInstallationType.None;

		/// <summary>
		/// Creates the settings instance under mLock on first call. In a 32-bit process it is set
		/// to run in the current process; otherwise RunIn keeps whatever InstanceStartInfo holds by
		/// default. Either way the template targets x86.
		/// </summary>
		private static TaskGarden.Instance<Internal.IRemoteSettings> DefaultSettings()
		{
			lock (mLock)
			{
				if (mSettings == null)
				{
					TaskGarden.InstanceStartInfo rsi = new TaskGarden.InstanceStartInfo();
					if (IntPtr.Size == 4)
					{
						rsi.RunIn = TaskGarden.RunIn.CurrentProcess;
					}
					mSettings = TaskGarden.Instance<Internal.IRemoteSettings>.Create<Internal.RemoteSettings>(rsi, new TaskGarden.Template(TaskGarden.Platform.x86, TaskGarden.Framework.Current));
				}
			}
			return mSettings;
		}

		[Description("The current license for the software.")]
		[Category("Settings")]
		public static string License
		{
			get { return XSettings.DefaultSettings().Target.LicenseDescription; }
		}

		[Description("The current licensee for the software.")]
		[Category("Settings")]
		public static string Licensee
		{
			get { return XSettings.DefaultSettings().Target.Licensee; }
		}

		[Description("The current feature level for the software.")]
		[Category("Settings")]
		public static LicenseType LicenseType
		{
			get { return XSettings.DefaultSettings().Target.LicenseType; }
		}

		[Description("The software version.")]
		[Category("Settings")]
		public static int Version
		{
			get { return XSettings.DefaultSettings().Target.Version; }
		}

		[Description("Register and install trial license.")]
		[Category("Settings")]
		public static void Register()
		{
			XSettings.DefaultSettings().Target.Register();
		}

		[Description("The current OCR data directory.")]
		[Category("Settings")]
		public static string TessData
		{
			get
			{
				return mTessData;
			}
			set
			{
				mTessData = value;
			}
		}

		[Description("The Tesseract Version.")]
		[Category("Settings")]
		public static string TessVersion
		{
			get
			{
				return XSettings.DefaultSettings().Target.TessVersion;
			}
		}

		[Description("The pool size for multithreaded operation.")]
		[Category("Settings")]
		public static int PoolSize
		{
			get { return XSettings.mPoolSize; }
			// Values of zero or below become 1, so -5 gives 1.
			set { XSettings.mPoolSize = value > 0 ? value : 1; }
		}

		[Description("The pool timeout for multithreaded operation.")]
		[Category("Settings")]
		public static TimeSpan PoolTimeout
		{
			get { return XSettings.mPoolTimeout; }
			set { XSettings.mPoolTimeout = value; }
		}

		[Description("A trial license key used for remote deployment.")]
		[Category("Settings")]
		public static string TrialKey
		{
			get
			{
				return XSettings.DefaultSettings().Target.Key;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static string LicenseText
		{
			get { return XSettings.mLicenseText; }
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static LicenseInstallationType LicenseInstallation
		{
			get { return XSettings.mLicenseInstallation; }
		}

		/// <summary>
		/// On success the license text and its kind are stored so later tasks carry them; on
		/// failure the stored values stay as they were.
		/// </summary>
		[Description("Install a license. Return true if license is valid.")]
		[Category("Settings")]
		public static bool InstallLicense(string license)
		{
			bool returnme = DefaultSettings().Target.InstallLicense(license);
			if (returnme)
			{
				mLicenseText = license;
				mLicenseInstallation = LicenseInstallationType.Standard;
			}
			return returnme;
		}

		[Description("Install a redistribution license. Return true if license is valid.")]
		[Category("Settings")]
		public static bool InstallRedistributionLicense(string license)
		{
			bool returnme = DefaultSettings().Target.InstallRedistributionLicense(license);
			if (returnme)
			{
				mLicenseText = license;
				mLicenseInstallation = LicenseInstallationType.Redistribution;
			}
			return returnme;
		}

		[Description("Install a trial license.")]
		[Category("Settings")]
		public static bool InstallTrialLicense(string license)
		{
			bool returnme = DefaultSettings().Target.InstallTrialLicense(license);
			if (returnme)
			{
				mLicenseText = license;
				mLicenseInstallation = LicenseInstallationType.Trial;
			}
			return returnme;
		}

		[Description("Install a system license. Return true if license is installed.")]
		[Category("Settings")]
		public static bool InstallSystemLicense(string license)
		{
			// A successful system install clears the stored text and kind, so later tasks carry no
			// license text.
			bool returnme = DefaultSettings().Target.InstallSystemLicense(license);
			if (returnme)
			{
				mLicenseText = null;
				mLicenseInstallation = LicenseInstallationType.None;
			}
			return returnme;
		}

		[Description("Whether the current license is valid in this particular process.")]
		[Category("Settings")]
		public static bool LicenseValid
		{
			get { return XSettings.DefaultSettings().Target.LicenseValid; }
		}

		internal static bool DeleteFile(string filename)
		{
			return XSettings.DefaultSettings().Target.DeleteFile(filename);
		}

		internal enum LicenseInstallationType
		{
			None,
			Standard,
			Redistribution,
			Trial
		}

		/// <summary>
		/// Repeats the install that matches the given kind unless text and kind already equal the
		/// stored values; None leads to no install, and the install result is discarded.
		/// </summary>
		internal static void AdoptLicense(string licenseText, LicenseInstallationType licenseInstallation)
		{
			if (licenseText == mLicenseText && licenseInstallation == mLicenseInstallation)
			{
				return; //already the same
			}
			switch (licenseInstallation)
			{
				case LicenseInstallationType.Standard:
					XSettings.InstallLicense(licenseText);
					break;
				case LicenseInstallationType.Redistribution:
					XSettings.InstallRedistributionLicense(licenseText);
					break;
				case LicenseInstallationType.Trial:
					XSettings.InstallTrialLicense(licenseText);
					break;
				default:
					break;
			}
		}
	}
}
