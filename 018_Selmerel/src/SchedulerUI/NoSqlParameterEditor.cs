using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows;
using System.Windows.Forms.Design;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.SchedulerUI;

/// <summary>
/// An editor that can be used to edit parameters of type DatabaseInfo for NoSQL connections.
/// 
/// It brings up a dialog for editing of the connection.
/// 
/// </summary>
internal class NoSqlParameterEditor : UITypeEditor
{
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        return UITypeEditorEditStyle.Modal;
    }

    public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
    {
        // Without an editor service, no dialog is shown and the value is returned unchanged.
        var wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

        if (wfes != null)
        {
            FormNoSqlConnectionWPF frmDriver = new FormNoSqlConnectionWPF();
            frmDriver.WindowStartupLocation=WindowStartupLocation.CenterScreen;
            frmDriver.CurrentInstance = value as DatabaseInfo;

            // Reading .Value assumes ShowDialog returned a value. Cancelling returns the original
            // value.
            if (frmDriver.ShowDialog().Value)
            {
                // A copy is returned so the grid sees a new instance and records the change.
                return new DatabaseInfo(frmDriver.CurrentInstance);
            }
        }

        return value;
    }
}
