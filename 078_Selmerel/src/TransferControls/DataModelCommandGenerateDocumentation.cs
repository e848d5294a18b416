using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Microsoft.Win32;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Writes technical documentation for the open project into a folder the user picks.
    /// </summary>
    class DataModelCommandGenerateDocumentation : ProjectCommandBase
    {
        public DataModelCommandGenerateDocumentation()
        {
            Descriptor = Commands.ProjectExplorerCommandGenerateTechnicalDocumentation;
            MenuImage = ToolbarImage = IconManager.GetImage(Images.ProjectDocumentation);
        }

        public override bool Enabled => Controller.Project != null;

        protected override void Perform()
        {
            try
            {
                string folderPath = string.Empty;

                OpenFolderDialog folderDialog = new OpenFolderDialog();

                // Only an explicit true from the dialog counts; cancel leaves the path empty.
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

                // The temp file links the generator to the external progress window.
                string tempFile = TempFileManager.GetTempFileName("PB");

                // Started first so the progress window is running while the generator reports into
                // the temp file.
                RunProgressBar(tempFile);

                var pg = new DocumentationGenerator(Controller.Project, tempFile);
                // true selects technical output; the business command passes false.
                pg.Generate(folderPath, true);

                ToastNotification.ShowSuccess("Documentation created successfully.");
            }
            catch (Exception ex)
            {
                // Closes the external progress window after a failure, which it would not do
                // otherwise.
                ProgressReporter.SendMessagetoProgressForm("Quit");
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Copies the embedded progress executable into the temp folder, replacing any earlier
        /// copy, then starts it with the temp file path.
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
