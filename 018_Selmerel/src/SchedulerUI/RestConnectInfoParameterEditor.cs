using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows;
using System.Windows.Forms.Design;
using Selmerel.Core;
using Selmerel.WindowsControls.RestApi;

namespace Selmerel.SchedulerUI;

/// <summary>
/// An editor that can be used to edit parameters of type RestApiConnectInfo.
/// 
/// It brings up a dialog for editing of a REST connection.
/// </summary>
internal class RestConnectInfoParameterEditor : UITypeEditor
{
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        return UITypeEditorEditStyle.Modal;
    }

    public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
    {
        var wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

        if (wfes != null)
        {
            var frmDriver = new FormRestConnectionInfoWPF();
            // A null value starts the dialog with a new empty connection info. A value of another
            // type becomes null.
            frmDriver.CurrentInstance = value != null ? value as RestApiConnectInfo : new RestApiConnectInfo();

            // Only an explicit true counts as accepted, so false or null keep the original value.
            if (frmDriver.ShowDialog() == true)
            {
                return new RestApiConnectInfo(frmDriver.CurrentInstance);
            }
        }

        return value;
    }
}
