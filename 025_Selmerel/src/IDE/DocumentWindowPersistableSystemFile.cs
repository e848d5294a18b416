using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Dock;
using Selmerel.Core;

namespace Selmerel.IDE
{
	/// <summary>
	/// Document window that loads and saves a system file from a fixed location.
	/// </summary>
	public class DocumentWindowPersistableSystemFile : DocumentWindowPersistableBase
	{
		public DocumentWindowPersistableSystemFile()
		{
			//
			// This call is required by the Windows.Forms Designer.
			//
			InitializeComponent();
			MruTag = String.Empty;
			if (DesignMode) return;
			Initializing += DocumentWindowPersistableSystemFile_Initializing;
		}

		/// <summary>
		/// Gets the path (without a file name) that the current system file should be
		/// loaded from and saved to.
		/// </summary>
		protected virtual string SystemFilePath
		{
			get
			{
				return String.Empty;
			}
		}

		private void DocumentWindowPersistableSystemFile_Initializing(object sender, TabbedMdiWindowEventArgs e)
		{
			// FilePath is set before the existence check, so it holds the system location even
			// when no file is there yet.
			FilePath = BuildFilePath();
			if (Core.FilePath.FileExists(FilePath))
			{
				// A file that exists but fails to open falls back to new content, the same as a
				// missing file.
				if (!Open(FilePath))
					CurrentInstance = CreateNewObject();
			}
			else
				CurrentInstance = CreateNewObject();
			// Reset the dirty flag after either branch, so content loaded from disk and fresh
			// content both start out as unchanged.
			GetPersister().ResetDirtyFlag(CurrentInstance);			
		}

		private string BuildFilePath()
		{
			string path = SystemFilePath;
			// A null or empty SystemFilePath means the default init directory is used.
			if (String.IsNullOrEmpty(path))
				path = Common.GetInitDirectory();
			path = Core.FilePath.Combine(path, SystemFileName);
			return path;
		}

		/// <summary>
		/// Gets the file name of the current system file that should be
		/// loaded from and saved to.
		/// </summary>
		protected virtual string SystemFileName
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Creates the object that represents the current system file's content.
		/// </summary>
		/// <returns>The new object instance.</returns>
		protected virtual IPersistable CreateNewObject()
		{
			return null;
		}

		#region Component Designer generated code
		private IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}
		#endregion
	}
}
