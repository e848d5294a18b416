/*
 * Code-behind for an editor of SFTP connection settings. It lists each SftpAuthType in a combo box
 * by its description text, writes the user's choices back into the SftpProtocolDetails object and
 * puts an authentication sub-control matching the chosen type into a panel. The Suspended flag
 * makes the handlers do nothing while the code itself fills or selects controls, so filling the
 * combo or refreshing the view does not write values back into the details. Setting Details also
 * passes the same object to the embedded ftpProtocolDetailsControlBaseWPF1, so both controls edit
 * one instance.
 */
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.BaseControls;

/// <summary>
/// Interaction logic for SftpProtocolDetailsControlWPF.xaml
/// </summary>
public partial class SftpProtocolDetailsControlWPF
{
    public SftpProtocolDetailsControlWPF()
    {
        InitializeComponent();
        AssignEventHandlers();
        
        FillAuthTypeCombo();
    }

    private void AssignEventHandlers()
    {
        comboBoxAuthType.SelectionChanged += ComboBoxAuthType_SelectionChanged;
        checkBoxDisableSftp4.Click += CheckBoxDisableSftp4_Click;

    }

    private void CheckBoxDisableSftp4_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        if (Suspended) return;
        sftpProtocolDetails.DisableSftp4 = checkBoxDisableSftp4.IsChecked.GetValueOrDefault();
    }

    private void ComboBoxAuthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (Suspended) return;
        
        // Turns the displayed description back into its enum value, then rebuilds the sub-control
        // so the panel matches the new type.
        sftpProtocolDetails.AuthenticationType = (SftpAuthType)EnumProcessor.GetValueForDescription(typeof(SftpAuthType), (string)comboBoxAuthType.SelectedItem);
        
        SetAuthControl();
    }

    /// <summary>
    /// The as-cast yields null when Details holds some other RemoteFileProtocolDetails subtype.
    /// </summary>
    public SftpProtocolDetails sftpProtocolDetails => Details as SftpProtocolDetails;

    public override RemoteFileProtocolDetails Details 
    { 
        get => base.Details as SftpProtocolDetails; 
        set
        { 
            base.Details = value;
            this.ftpProtocolDetailsControlBaseWPF1.Details = value;
        }
    }

    private void comboBoxAuthType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        if (Suspended) return;
        
        sftpProtocolDetails.AuthenticationType = (SftpAuthType)EnumProcessor.GetValueForDescription(typeof(SftpAuthType), (string)comboBoxAuthType.SelectedItem);
        
        SetAuthControl();
    }
    
    private void SetAuthControl()
    {
        // Clearing first means at most one auth sub-control is ever in the panel.
        panelAuthControl.Children.Clear();

        var ftpAuthControl = GetAuthControl();
        
        if (ftpAuthControl != null)
        {
            panelAuthControl.Children.Add(ftpAuthControl);
        }
    }
    
    private Control GetAuthControl()
    {
        FTPAuthControlNamePasswordWPF ftpAuthControl = null;

        // Only PrivateKey and X509Cert produce a control; for any other type null is returned and
        // the panel stays empty.
        switch (sftpProtocolDetails.AuthenticationType)
        {
            case SftpAuthType.PrivateKey:
                ftpAuthControl = new FTPAuthControlPrivateKeyWPF();
                ftpAuthControl.Details = sftpProtocolDetails;
                break;
            case SftpAuthType.X509Cert:
                ftpAuthControl = new FTPAuthControlCertWPF();
                ftpAuthControl.Details = sftpProtocolDetails;
                break;
        }
        
        return ftpAuthControl;
    }
    
    private void FillAuthTypeCombo()
    {
        // The earlier value is saved so that a caller which had already suspended stays suspended
        // after the fill.
        var restoreSuspended = Suspended;
        Suspended = true;
        
        comboBoxAuthType.Items.Clear();

        foreach (SftpAuthType t in EnumProcessor.GetAllValues(typeof(SftpAuthType)))
        {
            comboBoxAuthType.Items.Add(EnumProcessor.GetDescription(t));
        }
        
        Suspended = restoreSuspended;
    }
    
    protected override void RefreshView()
    {
        try
        {
            Suspended = true;

            base.RefreshView();

            // Selection works by string equality, which matches because FillAuthTypeCombo added
            // the same GetDescription strings.
            SetCombo();
            
            SetAuthControl();
            checkBoxDisableSftp4.IsChecked = Details.DisableSftp4;
        }
        finally
        {
            // Always leaves Suspended false afterward, even if it was true before the call.
            Suspended = false;
        }     
    }

    private void SetCombo()
    {
        comboBoxAuthType.SelectedItem = EnumProcessor.GetDescription(sftpProtocolDetails.AuthenticationType);
    }

    #region Locallization
    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        groupBox3.Header = Localizable.Controls.SftpProtocolDetailsControl_groupBox1_Text;
    }
    #endregion
}
