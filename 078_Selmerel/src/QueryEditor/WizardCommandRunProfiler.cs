/*
 * Runs the selected wizard setting as a profile-only job, bound to Control+R, with an icon from
 * the resource manager as its menu and toolbar image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Wizard command to run a profiler.
	/// </summary>
	public class WizardCommandRunProfiler : WizardCommandBase
	{
		/// <summary>
		/// Initializes a new instance of the WizardCommandRunProfiler class.
		/// </summary>
		public WizardCommandRunProfiler() : base()
		{
			Name = "RunProfiler";
            Descriptor = Localization.Localizable.Commands.WizardCommandRunProfiler;
            ShortcutKeys.Add(AKeys.R | AKeys.Control);
            // If the resource lookup returns null, the ?. leaves the bitmap null, so both images
            // end up null.
            Bitmap bitmap = ((Icon)Common.ResMgr.GetObject(Localization.Localizable.Images.Watch16))?.ToBitmap();
            Image img;
            MenuImage = ToolbarImage = img = bitmap;
        }

		/// <summary>
		/// Performs the action.
		/// </summary>
		protected override void Perform()
        {
            if (WizardDocument != null)
            {
                string path = WizardDocument.FilePath;
                if (String.IsNullOrEmpty(path))
                    path = WizardDocument.Text;

                // The job wraps the setting and the resolved path, and ProfileOnly is set before
                // the job is handed to TransferStarter.
                var job = new Job(WizardDocument.Setting, path);
                job.XferJobInfo.ProfileOnly = true;
                TransferStarter.Start(job, true, IdeManager.Instance?.Form);
            }
        }
    }
}
