namespace Selmerel.SchedulerUI
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms.Design;
	using Selmerel.Core;
	using Selmerel.WindowsControls;

	class DirectoryParameterEditor : UITypeEditor
	{
		#region Methods (2) 

		// Public Methods (2) 

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			
			var edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc != null)
			{
				// Remembered directory passed to the picker as its starting directory; it is
				// updated below after a pick.
				var defaultDirectory = DefaultManager.GetDefault("ParamReplacementDirectoryDefault");
                string path = null;
				// A value that is not a string becomes null here and is handled as a non-cloud
				// path.
				if (CloudPath.IsCloudPath(value as string))
				{
					// Cloud paths go to the WPF path browser; a null value is passed on as an
					// empty string.
					path = GetCloudPath(new[] { FileType.Directory }, FileUsage.Read, value == null ? string.Empty : value.ToString(), true, defaultDirectory);
				}
				else
				{
					path = Selmerel.BaseControls.GetFilePathUIWPF.GetFilePath(null, FileType.Directory, FileUsage.Read, value == null ? string.Empty : value.ToString(), true, defaultDirectory);
				}

				// Paths containing "$" are returned but not remembered, for example "C:\out\$x"
				// would not become the new default.
				if (path != null && !path.Contains("$"))
				{
					DefaultManager.SetDefault("ParamReplacementDirectoryDefault", path);
				}
				// The picker's result is returned as is, including null.
				return path;
			}

			return value;
		}

		#endregion Methods

		#region Methods (1) 

		// Private Methods (1) 

		private string GetCloudPath(FileType[] fileTypes, FileUsage usage, string filePath,
			bool isDirectory = false, string startDirectory = null)
		{
			// Shows the browser dialog; on OK returns its FilePathString if it is not null, and
			// otherwise returns null.
			var browserCtl = new FormFilePathBrowserControlWPF
			{
				WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
			};

			// Cancelling the dialog gives null straight away without touching the browser control.
			if (browserCtl.ShowDialog() != true) return null;

			var filter = browserCtl.FilePathString;
			browserCtl.FilePathBrowserControl.SetFilePath(filePath);
			browserCtl.FilePathBrowserControl.FileTypes = fileTypes;
			browserCtl.FilePathBrowserControl.FileUsage = usage;
			browserCtl.FilePathBrowserControl.IsDirectory = isDirectory;
			if (filter != null)
			{
				// The WPF dialog adds the selection to the MRU list itself on OK.
				return filter;
			}

			return null;
		}

		#endregion Methods 
	}
}
