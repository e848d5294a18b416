/*
 * Generates test cases from the API browser into a folder the user picks. The abstract base shows
 * a folder browser and hands a non-blank selection to Generate. It also turns any exception into
 * an error box. One subclass generates every test case and the other only the selected one, both
 * through the apiBrowserControl member. The popup and the normal enabled state both additionally
 * require an open project.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Infragistics.Win;

namespace Selmerel.QueryEditor
{
    internal abstract class ApiBrowserCommandGenerateTestCaseBase : ApiBrowserCommandBase
    {
        protected override void Perform()
        {
            try
            {
                var folderBrowserDialog = new FolderBrowserDialog();

                // Cancelling, or a blank or whitespace-only path, ends the command silently
                // without calling Generate.
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
                {
                    Generate(folderBrowserDialog.SelectedPath);
                }
            }
            catch (Exception exception)
            {
                InfoBox.ShowError(exception);
            }
        }

        protected abstract void Generate(string configPath);

        /// <summary>
        /// The null-conditional makes a missing project controller count as no open project.
        /// </summary>
        private bool IsProjectOpen => JaldaLinContext.ProjectController?.CurrentProjectPath != null;

        /// <summary>
        /// Combined with AND, so an open project never enables a command the base has disabled.
        /// </summary>
        public override bool PopupEnabled => base.PopupEnabled && IsProjectOpen;

        public override bool Enabled => base.Enabled && IsProjectOpen;
    }


    internal class ApiBrowserCommandGenerateAllTestCases : ApiBrowserCommandGenerateTestCaseBase
    {
        public ApiBrowserCommandGenerateAllTestCases()
        {
            Name = "GenerateAllTestCases";
            Descriptor = Localizable.Commands.ApiBrowserCommandGenerateAllTestCases;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Generate);
        }

        protected override void Generate(string configPath)
        {
            apiBrowserControl.GenerateAllTestCases(configPath);
        }
    }

    internal class ApiBrowserCommandGenerateTestCase : ApiBrowserCommandGenerateTestCaseBase
    {
        public ApiBrowserCommandGenerateTestCase()
        {
            Name = "GenerateTestCase";
            Descriptor = Localizable.Commands.ApiBrowserCommandGenerateTestCase;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Generate);
        }

        protected override void Generate(string configPath)
        {
            apiBrowserControl.GenerateSelectedTestCase(configPath);
        }
    }

}
