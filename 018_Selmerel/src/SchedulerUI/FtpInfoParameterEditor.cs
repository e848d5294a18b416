/*
 * Property-grid editor for FTP connection values. It opens the WPF connection dialog on the given
 * FtpConnectInfo, or on a new one when the value is null. When the dialog is confirmed it returns
 * a new FtpConnectInfo built from the edited connection; otherwise it returns the original value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.SchedulerUI
{
    class FtpInfoParameterEditor : WebInfoParameterEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService != null)
            {
                FormEditWebConnectionWPF form = new FormEditWebConnectionWPF();
                if (value != null)
                {
                    // A value of another type becomes null through the as-cast.
                    form.Connection = value as FtpConnectInfo;
                }
                else
                {
                    form.Connection = new FtpConnectInfo();
                }
                if (form.ShowDialog() == true)
                {
                    return new FtpConnectInfo(form.Connection);
                }

            }

            // Reached when there is no editor service or the dialog is not confirmed; the value is
            // returned unchanged.
            return value;
        }
    }
}
