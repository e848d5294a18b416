/*
 * Dialog that edits a RestApiConnectInfo through the embedded Editor control. OK and Cancel only
 * set DialogResult. For OK, the Closing handler then reads the controls back into the info and
 * validates it. If validation fails, it shows a warning and cancels the close. The handler is
 * detached when the window unloads.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls.RestApi;

/// <summary>
/// Interaction logic for FormRestConnectionInfoWPF.xaml
/// </summary>
public partial class FormRestConnectionInfoWPF : OKCancelDialogFormWPF
{
    private RestApiConnectInfo _Info;

    public FormRestConnectionInfoWPF()
    {
        InitializeComponent();
        Closing += FormRestConnectionInfo_Closing;
        Unloaded += FormRestConnectionInfoWPF_Unloaded;
    }

    private void FormRestConnectionInfoWPF_Unloaded(object sender, RoutedEventArgs e)
    {
        Closing -= FormRestConnectionInfo_Closing;
    }
    
    /// <summary>
    /// The getter writes the current control values into the stored object and returns that same
    /// object. Assigning null is ignored and leaves the stored object and the controls as they
    /// were.
    /// </summary>
    public RestApiConnectInfo CurrentInstance
    {
        get => Editor.GetApiConnectInfo(_Info);
        set
        {
            if (value == null) 
                return;
            
            _Info = value;
            Editor.AssignApiConnectInfoToControls(value);
        }
    }

    private void FormRestConnectionInfo_Closing(object sender, CancelEventArgs e)
    {
        if(sender is FormRestConnectionInfoWPF frm)
        {
            if(frm.DialogResult == true)
            {
                var (result, message) = CurrentInstance.Validate();
                if (!result)
                {
                    Editor.ApplyValidation();
                    InfoBoxWPF.ShowWarning(message);
                    e.Cancel = true;
                }   
            }
        }
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        // Setting DialogResult closes the window, which raises Closing, where validation runs.
        DialogResult = true;
    }

    protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
    {
        DialogResult = false;
    }
}
