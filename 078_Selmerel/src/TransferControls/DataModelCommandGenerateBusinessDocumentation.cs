using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Microsoft.Win32;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Writes business documentation for the open project into a folder the user picks.
    /// </summary>
    class DataModelCommandGenerateBusinessDocumentation : ProjectCommandBase
    {
        public DataModelCommandGenerateBusinessDocumentation()
        {
            Descriptor = Commands.ProjectExplorerCommandGenerateBusinessDocumentation;
            MenuImage = ToolbarImage = IconManager.GetImage(Images.ProjectDocumentation);
        }

        public override bool Enabled => Controller.Project != null;

        protected override void Perform()
        {
            try
            {
                string folderPath = string.Empty;

                OpenFolderDialog folderDialog = new OpenFolderDialog();

                // ShowDialog returns a nullable bool, so only an explicit true counts as
                // confirmation; cancel leaves the path empty.
                if (folderDialog.ShowDialog() == true)
                {
                    folderPath = folderDialog.FolderName;
                }


                // A cancelled dialog reaches this check and is reported as an error.
                if (string.IsNullOrEmpty(folderPath))
                {
                    InfoBoxWPF.ShowError(Messages.FilePathCannotBeNull.Text);
                    return;
                }

                // The temp file is the channel between the generator and the external progress
                // window.
                string tempFile = TempFileManager.GetTempFileName("PB");

                // The progress window is started before generation so it can follow the temp file
                // while the generator writes to it.
                RunProgressBar(tempFile);

                var pg = new DocumentationGenerator(Controller.Project, tempFile);
                // false selects business output; the technical command passes true.
                pg.Generate(folderPath, false);

                ToastNotification.ShowSuccess("Documentation created successfully.");
            }
            catch (Exception ex)
            {
                // Tells the external progress window to close, since it would otherwise stay open
                // after a failure.
                ProgressReporter.SendMessagetoProgressForm("Quit");
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Extracts the embedded progress executable to the temp folder, overwriting any earlier
        /// copy, and starts it with the temp file path as its argument.
        /// </summary>
        private void RunProgressBar(string TempFile)
        {
            static void WriteResourceToFile(string resourceName, string fileName)
            {
                using (var resource = Assembly.GetExecutingAssembly()
                           .GetManifestResourceStream(resourceName))
                {
                    using (var file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        resource.CopyTo(file);
                    }
                }
            }

            String progresspath = FilePath.Combine(TempFileManager.GetTempPath(), "ProgressBar.exe");
            WriteResourceToFile("Selmerel.QueryEditor.Resources.ProgressBar.exe", progresspath);
            ProcessStartInfo processStartInfo = new ProcessStartInfo(progresspath);
            processStartInfo.WindowStyle = ProcessWindowStyle.Normal;
            processStartInfo.Arguments = TempFile;
            Process.Start(processStartInfo);
        }
    }
}
