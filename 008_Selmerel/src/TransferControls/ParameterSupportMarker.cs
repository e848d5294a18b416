using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Marks a field that accepts parameters; its link explains parameter replacement.
    /// </summary>
    public class ParameterSupportMarker : BaseUserControl
    {
        private readonly LinkLabel linkLabel;

        public ParameterSupportMarker()
        {
            linkLabel = new LinkLabel { AutoSize = true, Dock = DockStyle.Fill, Name = "linkLabel" };
            linkLabel.LinkClicked += linkLabel_LinkClicked;
            Controls.Add(linkLabel);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            linkLabel.Text = Localizable.Controls.ParameterSupportMarker_linkLabel_Text;
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            InfoBox.ShowMessage(String.Format(Localizable.Messages.UseOfParametersIsSupported_ToLearnMoreAboutHowToUseTheParameterReplacementInLorlaviaPleaseReferToTheLorlaviaHelp.Text, JaldaLinContext.ApplicationName));
        }
    }
}
