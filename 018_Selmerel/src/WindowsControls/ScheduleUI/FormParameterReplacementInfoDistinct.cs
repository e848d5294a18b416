/*
 * Variant of the parameter replacement form whose OK button only closes the window and whose
 * editor is the distinct control, which builds its tree as a list.
 */
using System;
using System.Windows.Forms;
using Selmerel.SchedulerUI;

namespace Selmerel.WindowsControls.ScheduleUI
{
    public class FormParameterReplacementInfoDistinct : FormParameterInfoReplacement
    {
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void CreateNewControl()
        {
            parameterInfoReplacementControl = new ParamterInfoReplacementControlDistinct();
        }
    }
}
