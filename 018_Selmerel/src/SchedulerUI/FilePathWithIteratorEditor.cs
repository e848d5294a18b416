/*
 * Modal editor for a FileInfoWithIteratorOption, which holds a path, an iterator flag and a file
 * filter. It loads the stored values into the WPF picker and, on OK, builds a new option from the
 * picker's fields.
 */
namespace Selmerel.SchedulerUI
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms.Design;
	using Selmerel.Core;
	using Selmerel.Transfer;
	using Selmerel.WindowsControls;

	class FilePathWithIteratorEditor : UITypeEditor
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
                var filePathOrDirectoryWithFilterPicker = new Selmerel.BaseControls.FilePathOrDirectoryWithFilterWPF
                {
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };

                // Null or a value of another type is replaced by a default option, so the picker
                // always has something to load.
                var filePathIterator = value as FileInfoWithIteratorOption ?? new FileInfoWithIteratorOption();
                filePathOrDirectoryWithFilterPicker.FilePath = new FilePath();
                // The same stored path seeds both the file field and the directory field, so
                // switching the iterator flag in the dialog starts from that path either way.
                filePathOrDirectoryWithFilterPicker.FilePath.SetPath(filePathIterator.Path, true);
                filePathOrDirectoryWithFilterPicker.IsIterator = filePathIterator.IsIterator;
                filePathOrDirectoryWithFilterPicker.Directory = new FilePath();
                filePathOrDirectoryWithFilterPicker.Directory.SetPath(filePathIterator.Path, true);
                filePathOrDirectoryWithFilterPicker.FileFilter = filePathIterator.FileFilter;
                // Called after all fields are set so the dialog displays them.
                filePathOrDirectoryWithFilterPicker.RefreshUI();

                if (filePathOrDirectoryWithFilterPicker.ShowDialog() == true)
                {
                    // Path comes from the directory field when iterating and from the file field
                    // otherwise; with the iterator on, directory D and filter "*.csv" give Path =
                    // D's UncPath and FileFilter "*.csv".
                    return new FileInfoWithIteratorOption
                    {
                        FileFilter = filePathOrDirectoryWithFilterPicker.FileFilter,
                        Path = filePathOrDirectoryWithFilterPicker.IsIterator ? filePathOrDirectoryWithFilterPicker.Directory.UncPath : filePathOrDirectoryWithFilterPicker.FilePath.UncPath,
                        IsIterator = filePathOrDirectoryWithFilterPicker.IsIterator
                    };
                }
            }

            // Reached on cancel or when there is no editor service, keeping the original value.
            return value;
        }

        #endregion Methods
    }
}
