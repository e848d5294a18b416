/*
 * Lets the user edit the authorization parameters of a SecurableUriTemplate. Setting RoleAuthUri
 * shows the resource URI without its permission and auth parameter parts and fills the text box
 * with the comma-joined parameters. Reading it first writes the text box back into the same
 * template object and rebuilds its Uri, so every read changes the stored template. A key filter
 * limits what can be typed into the text box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.ServerManager.Controls
{
    public partial class RoleAuthParamsControlWPF : BaseUserControlWPF
    {
        public RoleAuthParamsControlWPF()
        {
            InitializeComponent();
        }

        private SecurableUriTemplate _roleAuthUri;
        public  SecurableUriTemplate  RoleAuthUri
        {
            get
            {
                UpdateRoleAuthUri();
                return _roleAuthUri;
            }
            set
            {
                _roleAuthUri = value;
                UpdateUI();
            }
        }

        private void UpdateUI()
        {
            labelResourceUri.Content = "Resource URI: " + 
                                       SecurableUriTemplate.RemovePermissionFromUri(SecurableUriTemplate.RemoveAuthParamFromUri(_roleAuthUri.Uri));
            // With no parameters, the text box keeps its previous text; ["read","write"] shows as
            // "read,write".
            if(_roleAuthUri.AuthParams?.Count > 0)
                textBoxAuthParam.Text = string.Join(",", _roleAuthUri.AuthParams.ToArray());
        }

        private void UpdateRoleAuthUri()
        {
            // Empty text after trimming clears the list, and a null list stays null. Otherwise the
            // text is split on commas without trimming each part, so " a, b " gives ["a", " b"].
            if (string.IsNullOrEmpty(textBoxAuthParam.Text.Trim()))
            {
                _roleAuthUri.AuthParams?.Clear();
            }
            else
            {
                _roleAuthUri.AuthParams = textBoxAuthParam.Text.Trim().Split(',').ToList();
            }
            _roleAuthUri.Uri = _roleAuthUri.RebuildUri();
        }

        private void textBoxAuthParam_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key is mapped to its virtual-key code and treated as a character; any key not in
            // the allowed set is marked handled so it never reaches the text box.
            char c = Convert.ToChar(KeyInterop.VirtualKeyFromKey(e.Key));
            if (!(Char.IsLetterOrDigit(c) || c == ':' || c == ',' || Char.IsControl(c) ||
                  e.Key == Key.OemComma || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)))
            {
                e.Handled = true;
            }
        }
    }
}
