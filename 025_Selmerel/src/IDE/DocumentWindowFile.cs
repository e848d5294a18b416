/*
 * Base document window tied to a file on disk. Subclasses supply the actual reading and writing
 * through ReadFromFile and WriteToFile, which return false here. Open reads synchronously, while
 * BeginOpenAsync reads on a thread-pool task and posts the result back to the UI thread, where
 * EndOpenAsync finishes the work. On success both paths register a file monitor and add the file
 * to the most-recently-used list. Save writes to FilePath, or falls back to SaveAs with a name
 * cleaned from the window text; both turn all file monitors off during the write and back on in a
 * finally block. ChangingFile mirrors IsLoading while a read or write is in progress.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Dock;


namespace Selmerel.IDE
{
	public class DocumentWindowFile : DocumentWindowBase, ISupportsSave, ISupportsAutoSave
	{
		/// <summary>
		/// Key under which SetNextTimeDefault stores, through DefaultManager, the directory of the
		/// last saved file.
		/// </summary>
		public const string FileOpenDefaultTag = "_FileOpenDefaltTag";
		private bool _CancelLoad;
		private bool _ChangingFile;
		private string _FilePath;
		/// <summary>
		/// Set to EndOpenAsync by BeginOpenAsync and run on the UI thread by
		/// InvokeUIOperationsDelegate once the background load ends.
		/// </summary>
		private LoadObject _LoadDelegate;
		private delegate void LoadObject(string filePath);
		/// <summary>
		/// Context passed to Open or BeginOpenAsync; Save uses it and falls back to the global
		/// Context when it is null.
		/// </summary>
		private IFileContext FileContext;


		public virtual string FilePath
		{
			get { return _FilePath; }
			// A non-empty, valid path sets the tab text to the file name and the tooltip to the
			// full path. A non-empty invalid path leaves both unchanged. A null or empty value is
			// copied into Text.
			set
			{
				_FilePath = value;

				if (!String.IsNullOrEmpty(_FilePath))
				{
					if (Common.IsFilePathValid(_FilePath))
					{
						Text = Selmerel.Core.FilePath.GetFileName(_FilePath);
						ToolTipText = _FilePath;
					}
				}
				else
				{
					Text = value;
				}
			}
		}


		public string MruTag { get; set; }
		public FileTypes FileTypes { get; set; }
		/// <summary>
		/// Setting this also sets IsLoading to the same value, so loading state follows every read
		/// and save.
		/// </summary>
		public bool ChangingFile
		{
			get { return _ChangingFile; }
			protected set
			{
				_ChangingFile = value;
				IsLoading = value;
			}
		}
		protected bool LastLoadSuccessful { get; set; }


		/// <summary>
		/// Override this property to check if the window can be closed.
		/// If the editor instance type has a dirty flag, it is important to use this property instead of direct CloseWindow
		/// </summary>
		public override bool CanCloseWindow
		{
			// Saves a dirty window first, then allows closing only if it is no longer dirty.
			// IsDirty is false in this class, so closing is refused only when a subclass reports
			// dirty state.
			get
			{
				if (IsDirty)
				{
					Save(); 
				}
				return !IsDirty;
			}
		}
		public virtual bool CanSave => true;
		public event EventHandler Saving;
		public event EventHandler Saved;
		public virtual bool IsDirty
		{
			get { return false; }
		}

		/// <summary>
		/// Writes to the given recovery path without touching FilePath, the MRU list or file
		/// monitors.
		/// </summary>
		public bool AutoSave(string targetFile)
		{
			return WriteToFile(targetFile);
		}
		/// <summary>
		/// A failed read of the recovery file closes the window. A recovered existing file gets its
		/// real FilePath back, and the title is then overwritten with the file name plus the
		/// Recovered marker, which GetValidText strips again.
		/// </summary>
		public bool LoadAutoSaved(AutoSaveFileInfo info)
		{
			bool success = ReadFromFile(info.FileContainingData);
			if (success == false)
			{
				Close();
				return success;
			}
			if (!info.WasNewFile)
			{
				FilePath = info.ActualFilePath;
			}
			Text = Selmerel.Core.FilePath.GetFileName(info.ActualFilePath) + Localizable.Messages.Recovered.Text;
			return success;
		}

		public IFileContext Context
		{
			get
			{
				return JaldaLinContext.GLobalFileContext;
			}
		}

		
		public virtual void NewObject()
		{
			
		}

		private void RegisterMonitor(string filePath)
		{
            IdeManager.Instance.FileMonitor.AddMonitor(filePath);
		}

		/// <summary>
		/// FileName is copied from the FilePath property, not from the argument. A failed read
		/// removes the path from the MRU list. Exceptions are shown in an error box and give false,
		/// and ChangingFile is reset in every case.
		/// </summary>
		public virtual bool Open(string filePath, IFileContext context = null)
		{
			try
			{
				FileContext = context;
				ChangingFile = true;
				bool success = ReadFromFile(filePath,context);
				FileName = FilePath;
				ManageMru(filePath, success);
				if(success)
					RegisterMonitor(filePath);
				return success;
			}
			catch (Exception e)
			{
				InfoBox.ShowError(this, e);
				return false;
			}
			finally
			{
				ChangingFile = false;
			}
		}

		/// <summary>
		/// Returns true as soon as the task is queued, which does not mean the file has loaded;
		/// ChangingFile stays true until EndOpenAsync runs.
		/// </summary>
		public virtual bool BeginOpenAsync(string filePath, IFileContext context=null)
		{
			try
			{
				FileContext = context;
				ChangingFile = true;
				_LoadDelegate = EndOpenAsync;
				FileName = FilePath;
				Task.Run(()=>LoadDataAsync(filePath, context), JaldaLinContext.MasterCancellationToken.Token);
				return true;
			}
			catch (Exception e)
			{
				InfoBox.ShowError(this,e);
				return false;
			}
		}


		/// <summary>
		/// Runs on the UI thread. A user cancel closes the window and leaves LastLoadSuccessful
		/// false, so no monitor or MRU entry is added. A failed load leaves the MRU list unchanged,
		/// unlike Open.
		/// </summary>
		public virtual void EndOpenAsync(string filePath)
		{
			if (_CancelLoad)
			{ Close(); }

			ChangingFile = false;
			if (LastLoadSuccessful)
			{
				RegisterMonitor(filePath);
				ManageMru(filePath, true);
			}
		}

		/// <summary>
		/// Runs off the UI thread. An InvalidOperationException is swallowed without invoking the
		/// completion delegate, so EndOpenAsync does not run for it.
		/// </summary>
		protected virtual void LoadDataAsync(string filePath, IFileContext context = null)
		{
			try
			{
				bool success = ReadFromFile(filePath, context);
				LastLoadSuccessful = success;
				InvokeUIOperationsDelegate(filePath);
			}
			catch (InvalidOperationException) // Ignore these
			{ }
			catch (UserCancelLoadException)
			{
				LastLoadSuccessful = false;
				_CancelLoad = true;
				InvokeUIOperationsDelegate(filePath);
			}
			catch (Exception e)
			{
				LastLoadSuccessful = false;
				// The error box is posted before the completion delegate, so it is queued ahead of
				// EndOpenAsync.
				BeginInvoke(new Action(() => InfoBox.ShowError(e)));
				InvokeUIOperationsDelegate(filePath);
			}
		}

		protected void InvokeUIOperationsDelegate(string filePath)
		{
			// This will invoke on proper thread always
			BeginInvoke(_LoadDelegate, filePath);
		}


		protected void ManageMru(string filePath, bool success)
		{
			if (success)
			{ AddToMruList(filePath); }
			else
			{ RemoveFromMruList(filePath); }
		}
		public virtual void PerformPostOpen()
		{
		}

		/// <summary>
		/// Skipped when the window has no MruTag or the path is invalid. The entry also records the
		/// current project path and, for query editor windows, their DbInfo.
		/// </summary>
		protected void AddToMruList(string filePath)
		{
			if (string.IsNullOrEmpty(MruTag))
			{ return; }
			if (!Common.IsFilePathValid(filePath))
			{ return; }
			JaldaLinContext.UserContext.AddMruInstance(MruTag, filePath, string.Empty, JaldaLinContext.ProjectController?.CurrentProjectPath, (this as IQueryEditorWindow)?.DbInfo);
		}
		protected void RemoveFromMruList(string filePath)
		{
			if (string.IsNullOrEmpty(MruTag))
			{ return; }
			JaldaLinContext.UserContext.RemoveMruInstance(MruTag, filePath);
		}
		protected virtual void OnSaving()
		{
			Saving?.Invoke(this, EventArgs.Empty);
		}
		protected virtual void OnSaved()
		{
			Saved?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Stores the directory of FileName as the starting folder for later file dialogs; nothing
		/// is stored for an empty name or directory.
		/// </summary>
		protected void SetNextTimeDefault()
		{
			if (string.IsNullOrEmpty(FileName))
			{ return; }
			string directory = Selmerel.Core.FilePath.GetDirectoryName(FileName,true);
			if (!string.IsNullOrEmpty(directory))
			{
				DefaultManager.SetDefault(FileOpenDefaultTag, directory);
			}
		}

		/// <summary>
		/// Removes the Recovered marker, then every run of characters other than ASCII letters,
		/// digits, underscore, hyphen and period. For example, "Query 1.sql*" becomes "Query1.sql",
		/// because the space and the asterisk are dropped.
		/// </summary>
		protected string GetValidText(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}

			text = text.RemoveString(Localizable.Messages.Recovered.Text);

			text = Regex.Replace(text, @"[^0-9a-zA-Z_\-.]+", "");

			var lastAsterixIndex = text.LastIndexOf('*');
			if (lastAsterixIndex < 0 || lastAsterixIndex < text.Length - 1)
			{
				return text;
			}
			else
			{
				return text.Remove(lastAsterixIndex);
			}
		}

		public virtual bool SaveAs()
		{
			// Offers the current path as the suggested name, or the window text when there is no
			// path yet.
			var defaultFilePath = string.IsNullOrEmpty(FilePath) ? Text : FilePath;

			return SaveAs(defaultFilePath);
		}

		/// <summary>
		/// The argument is only a suggestion for the file dialog. An empty result means the user
		/// cancelled and gives false, but monitors are still re-enabled and Saved is still raised.
		/// Unlike Save, this does not store the next-time default directory.
		/// </summary>
		public bool SaveAs(string filePath)
		{
			try
			{
				OnSaving();
				IdeManager.Instance.FileMonitor.DisableAll();
				filePath = GetFilePathUI.GetFilePath(FindForm(), FileTypes, FileUsage.Write, filePath, false);

				if (string.IsNullOrEmpty(filePath))
				{
					return false; // User Cancelled
				}

				var success = WriteToFile(filePath);
				if (success)
				{
					FilePath = filePath;
					AddToMruList(FilePath);
					FileName = FilePath;
				}

				return success;
			}
			catch (Exception e)
			{
				InfoBox.ShowError(e);
				return false;
			}
			finally
			{
				IdeManager.Instance.FileMonitor.EnableAll();
				OnSaved();
			}
		}

		/// <summary>
		/// Stops monitoring the file after the base close logic; windows without a path have no
		/// monitor to remove.
		/// </summary>
		protected override void OnClosed(QuaneniaSoftware.UIStudio.Dock.TabbedMdiWindowEventArgs e)
		{
			base.OnClosed(e);
			if (string.IsNullOrWhiteSpace(FilePath))
				return;
            IdeManager.Instance.FileMonitor.RemoveMonitor(FilePath);
		}

		protected virtual bool WriteToFile(string filePath, IFileContext context = null)
		{
			return false;
		}
		protected virtual bool ReadFromFile(string filePath, IFileContext context = null)
		{
			return false;
		}

		/// <summary>
		/// With no FilePath this delegates to SaveAs, so in that case Saving and Saved are each
		/// raised twice and the monitor disable/enable calls are nested.
		/// </summary>
		public virtual bool Save()
		{
			try
			{
				ChangingFile = true;
				OnSaving();
				IdeManager.Instance.FileMonitor.DisableAll();

				if (string.IsNullOrEmpty(FilePath))
				{
					return SaveAs(this.GetValidText(Text));
				}

				var result = WriteToFile(FilePath, FileContext ?? Context);
                if (result)
                {
                    AddToMruList(FilePath);
                    SetFilePathAndDefault();
                }

                return result;
            }
            catch (Exception e)
			{
				InfoBox.ShowError(this, e);
				return false;
			}
			finally
			{
				IdeManager.Instance.FileMonitor.EnableAll();
				OnSaved();
                ChangingFile = false;
            }
		}

        /// <summary>
        /// Clears ChangingFile before the finally block in Save clears it again.
        /// </summary>
        private void SetFilePathAndDefault()
        {
            FileName = FilePath;
            ChangingFile = false;
            SetNextTimeDefault();
        }

		/// <summary>
		/// Clipboard failures are shown in an error box instead of being thrown.
		/// </summary>
		internal void CopyFullPath()
		{
			try
			{
				if (!string.IsNullOrEmpty(FilePath))
				{
					System.Windows.Forms.Clipboard.SetText(FilePath);
				}
			}
			catch (Exception e)
			{
				InfoBox.ShowError(this,e);
			}
		}
		internal void OpenContainingFolder()
		{
			IdeManager.Instance.OpenFolderInExplorer(FilePath);
		}
	}
}
