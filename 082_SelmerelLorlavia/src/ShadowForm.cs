using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.Lorlavia
{
    /// <summary>
    /// A form that Windows draws with a drop shadow, for borderless windows such as the splash.
    /// </summary>
    public class ShadowForm : BaseForm
    {
        private const int CS_DROPSHADOW = 0x20000;

        protected override CreateParams CreateParams
        {
            get
            {
                var createParams = base.CreateParams;
                createParams.ClassStyle |= CS_DROPSHADOW;
                return createParams;
            }
        }
    }
}
