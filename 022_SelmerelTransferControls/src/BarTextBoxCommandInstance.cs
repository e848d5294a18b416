/*
 * Keeps one shared preview-count text box for the toolbar and checks what the user types into it.
 * GetInstance builds that box the first time it is called, filling it from the client's current
 * preview count and attaching the change handler, then hands out a fresh command link on every
 * call. The change handler then stores a cleared box as 0, or a whole number from 0 up to the
 * licence limit as the stored default. Any other value shows a message and puts the client's
 * preview count back into the box.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.WindowsControls;
using Selmerel.BaseControls.Common;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;


namespace Selmerel.TransferControls
{
    public class BarTextBoxCommandInstance
    {
        private const string _PreviewCountTag = "PreviewCountTag";
        /// <summary>
        /// One instance for the whole process: every command link from GetInstance points at this
        /// box, so an edit in any of them goes through the same handler.
        /// </summary>
        private static ISelmerelBarTextBoxCommand BarTextBox;

        private BarTextBoxCommandInstance()
        {
        }

        public static ISelmerelBarCommandLink GetInstance()
        {
            // The handler is attached only on this first build, so it is never attached twice
            // however often GetInstance is called.
            if (BarTextBox == null)
            {
                GetDefaultPreviewCount();

                BarTextBox = new UiBarTextBoxCommand("DataPreview", "PreviewCount", Localizable.Menu.PreviewCount, -1)
                {
                    Width = 60,
                    ControlValue = GetDefaultPreviewCount().ToString()
                };

                BarTextBox.ControlValueChanged += textBox_ControlValueChanged;
            }

            return BarTextBox.CreateCommandLink();
        }

        private static int GetDefaultPreviewCount()
        {
            return JaldaLinContext.Client.GetPreviewCount();
        }


        /// <summary>
        /// Checks run in order, and the first one that fails shows its message and restores the
        /// client's count without saving anything.
        /// </summary>
        private static void textBox_ControlValueChanged(object sender, EventArgs e)
        {
            var barTextBox = (ISelmerelBarTextBoxCommand)sender;

            // A cleared box is not an error: 0 is saved as the default and the box stays empty.
            if (string.IsNullOrEmpty(barTextBox.ControlValue))
            {
                DefaultManager.SetDefault(_PreviewCountTag, (0).ToString());
                return;
            }

            if (!ValueConverter.IsValueValidForType(barTextBox.ControlValue, typeof(int), false))
            {
                InfoBoxWPF.Show(Localizable.Messages.PreviewCountValueWasInvalid.Text);

                barTextBox.ControlValue = GetDefaultPreviewCount().ToString();
                return;
            }

            var count = int.Parse(barTextBox.ControlValue);

            if (count < 0)
            {
                InfoBoxWPF.Show(Localizable.Messages.PreviewCountMustBeAPositiveInteger.Text);
                barTextBox.ControlValue = GetDefaultPreviewCount().ToString();
                return;
            }

            // A maximum of -1 skips the licence check. For example, with a maximum of 100 an entry
            // of 150 is refused, while 100 itself is accepted.
            if (JaldaLinContext.Client.LicenseManager.MaxNumberOfRecordsAllowed != -1 &&
                count > JaldaLinContext.Client.LicenseManager.MaxNumberOfRecordsAllowed)
            {
                var message = "";
                // Restricted trial licences get their own wording; every other status gets the
                // general limit message.
                if (JaldaLinContext.Client.LicenseManager.Status == LicenseStatus.RestrictedTrial)
                {
                    message = string.Format(Localizable.Messages.PreviewCountIsLimitedToP0RecordsInTrialMode.Text, JaldaLinContext.Client.LicenseManager.MaxNumberOfRecordsAllowed);
                }
                else
                {
                    message = string.Format(Localizable.Messages.PreviewCountIsLimitedToP0Records.Text, JaldaLinContext.Client.LicenseManager.MaxNumberOfRecordsAllowed);
                }
                InfoBoxWPF.Show(message);
                
                barTextBox.ControlValue = GetDefaultPreviewCount().ToString();
                return;
            }

            // Writing the parsed number back keeps the box in step with what is saved. For
            // example, 007 is shown as 7.
            barTextBox.ControlValue = count.ToString();
            DefaultManager.SetDefault(_PreviewCountTag, count.ToString());
        }
    }
}
