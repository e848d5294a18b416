/*
 * User control with a base URL box, a timeout spinner and a security-scheme control for one REST
 * connection. AssignApiConnectInfoToControls fills the controls from an info object, and
 * GetApiConnectInfo writes their values back into a given one. The group box height follows the
 * panel of the chosen security scheme.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls.RestApi;

/// <summary>
/// Interaction logic for RestConnectInfoControlWPF.xaml
/// </summary>
public partial class RestConnectInfoControlWPF : BaseUserControlWPF
{ 
    public RestConnectInfoControlWPF()
    {
        InitializeComponent();
        SetAuthControl();
        // Each spinner step changes the timeout by 1000.
        numericUpDownTimeout.Increment = 1000;
    }
    
    public void AssignApiConnectInfoToControls(RestApiConnectInfo apiConnectInfo)
    {
        textBoxBaseUrl.Text = apiConnectInfo.BaseUrl;
        numericUpDownTimeout.Value = apiConnectInfo.Timeout;
        
        // Without authentication info, the security control keeps its current state.
        if (apiConnectInfo.AuthenticationInfo != null) 
            apiSecurityControl.SetAuthInfo(apiConnectInfo.AuthenticationInfo, true);
    }
        
    private void SetAuthControl()
    {
        apiSecurityControl.OnSecuritySchemeChanged += apiSecurityControl_OnSecuritySchemeChanged;
        apiSecurityControl.FillCombo(apiSecurityControl.GetCustomRestApiSecurities(), null);
    }

    public RestApiConnectInfo GetApiConnectInfo(RestApiConnectInfo connectInfo)
    {
        // Changes and returns the object it is given instead of creating a new one.
        connectInfo.BaseUrl = textBoxBaseUrl.Text.Trim();
        connectInfo.AuthenticationInfo = apiSecurityControl.SaveAuthInfo();
        // Value is nullable; an empty box keeps the current timeout.
        connectInfo.Timeout = (int)(numericUpDownTimeout.Value ?? connectInfo.Timeout);
        return connectInfo;
    }

    public void ApplyValidation()
    {
        apiSecurityControl.GetApiSecurityObject().ApplyValidation();
    }

    private void apiSecurityControl_OnSecuritySchemeChanged()
    {
        // Keeps the group box 40 taller than the scheme panel, so a panel 200 high gives a group
        // box 240 high.
        groupBox.Height = apiSecurityControl.GetApiSecurityObject().Height + 40;
    }
}
