using System.Reflection;
using System.Windows.Forms;
using Selmerel.IDE;

namespace Selmerel.Lorlavia
{
    /// <summary>
    /// The designer's about box: application name and version, then the copyright and disclaimer
    /// texts the application's settings give.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox(ApplicationDifferentiatorSettings settings)
        {
            Text = settings.ApplicationText;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(420, 240);

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var info = new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = settings.ApplicationText + " " + Assembly.GetEntryAssembly()?.GetName().Version + "\n\n"
                       + settings.AboutBoxCopyRightText + "\n\n" + settings.AboutBoxDisclaimerText
            };
            Controls.Add(info);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
