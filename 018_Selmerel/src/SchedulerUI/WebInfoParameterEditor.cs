using System.ComponentModel;
using System.Drawing.Design;

namespace Selmerel.SchedulerUI
{
    /// <summary>
    /// Modal property-grid editor for web connection parameters; FtpInfoParameterEditor supplies the dialog.
    /// </summary>
    class WebInfoParameterEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
