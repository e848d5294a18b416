/*
 * A marker holding a link label: LocalizeStrings sets the label's caption, and clicking the link
 * opens an info box with a localized message about using parameters.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for ParameterSupportMarkerWPF.xaml
/// </summary>
public partial class ParameterSupportMarkerWPF : BaseUserControlWPF
{
    public ParameterSupportMarkerWPF()
    {
        InitializeComponent();
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        linkLabel.Text = Localizable.Controls.ParameterSupportMarker_linkLabel_Text;
    }

    private void linkLabel_LinkClicked(object sender, RoutedEventArgs e)
    {
        // String.Format places the application name into the message's format placeholder before
        // the info box shows it.
        InfoBoxWPF.ShowMessage(String.Format(Localizable.Messages.UseOfParametersIsSupported_ToLearnMoreAboutHowToUseTheParameterReplacementInLorlaviaPleaseReferToTheLorlaviaHelp.Text, JaldaLinContext.ApplicationName));
    }
}
