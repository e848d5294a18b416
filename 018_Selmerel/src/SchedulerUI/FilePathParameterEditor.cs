/*
 * Modal editor for a file-path parameter that reads the parameter's FileUsage and opens the shared
 * WPF path picker with it.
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

	internal class FilePathParameterEditor : UITypeEditor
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
				// Requires the grid row to come from a ParameterPropertyDescriptor wrapping a
				// ParameterInfoFilePath; any other descriptor makes this cast throw
				// InvalidCastException.
				var parameter = (ParameterInfoFilePath)((ParameterPropertyDescriptor) context.PropertyDescriptor)
					.ParameterInfo;
				var usage = parameter.FileUsage;
				return Selmerel.BaseControls.GetFilePathUIWPF.GetFilePath(null, FileType.Directory, usage, (value == null ? string.Empty : value.ToString()), false, null);
			}

			return value;
		}

		#endregion Methods 
	}
}
