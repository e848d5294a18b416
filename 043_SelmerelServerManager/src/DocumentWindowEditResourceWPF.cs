/*
 * Hosts a role-resource editor as a persistable document window and decides whether it may close.
 * Dirtiness is judged by serializing the editor's current resource list to XML and comparing it
 * with the role's stored XmlData. Closing a dirty window asks whether to save first. ForceClose
 * lets CloseRemoveRoleWindow detach the window without that prompt.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowEditResourceWPF.xaml
    /// </summary>
    public partial class DocumentWindowEditResourceWPF : DocumentWindowPersistableBaseWPF
    {
        public bool ForceClose { get; private set; }

        public Role _CurrentRoleInformation
        {
            get => editRoleResource._CurrentRole;
            set => editRoleResource._CurrentRole = value;
        }

        public DocumentWindowEditResourceWPF(IDocumentWindow holder) : base(holder) => InitializeComponent();

        public override bool IsDirty => TryDirty();

        public override bool CanCloseWindow
        {
            get
            {
                if (ForceClose)
                    return true;

                if (IsDirty)
                {
                    string messageBoxHeader = string.Format(Localizable.Messages.DoYouWantToSaveChangesToP0.Text, Text);
                    var result = InfoBoxWPF.ShowYesNoWithCancel(messageBoxHeader, MessageBoxResult.Cancel);
                    // Cancel keeps the window open, No closes it without saving, and Yes closes it
                    // only when Save returns true.
                    return result != MessageBoxResult.Cancel && (result == MessageBoxResult.No || Save());
                }
                return true;
            }
        }

        public override bool Save()
        {
            new EditRoleResourceClickManager(editRoleResource).Save();
            // Returns true once the editor's save returns, so a Yes answer in CanCloseWindow lets
            // the window close.
            return true;
        }

        public override bool SaveAs()
        {
            new EditRoleResourceClickManager(editRoleResource).Save();
            return true;
        }

        private bool TryDirty()
        {
            // A role counts as new when the editor has no resource list, or when the role has no
            // stored XML and the list is empty, and new roles are never dirty. A stored role is
            // dirty whenever its re-serialized list differs in any way from XmlData.
            if (IsNewRole())
                return false;

            var currentRoleResourceXml = XmlConverter.ClassObjectToXml(editRoleResource._CurrentRoleResources, typeof(List<SecurableResource>), null);
            return currentRoleResourceXml != _CurrentRoleInformation.XmlData;
        }

        private bool IsNewRole()
        {
            return editRoleResource?._CurrentRoleResources == null || (_CurrentRoleInformation.XmlData == null && editRoleResource?._CurrentRoleResources.Count == 0);
        }

        private delegate void NoParamDelegate();
        public void InvokeResourceChanged()
        {
            // May be called from any thread. Off the UI thread it re-enters itself synchronously
            // through the Dispatcher, so the prompt and InitData run on the UI thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(InvokeResourceChanged);
            }
            else
            {
                if (InfoBoxWPF.ShowYesNo(Localizable.Messages.ResourceInformationIsChanged.Text) == MessageBoxResult.Yes)
                {
                    editRoleResource.InitData();
                }
            }
        }

        public void CloseRemoveRoleWindow()
        {
            // Set first so CanCloseWindow skips the save prompt. The cases are tried in order, so
            // a parent matching several types takes the first, and a parent of any other type is
            // left as it is.
            ForceClose = true;
            switch (Parent)
            {
                case Panel panel:
                    panel.Children.Remove(this);
                    break;
                case IDE.WPF.DocumentWindowHolder holder:
                    holder.CloseHolder();
                    break;
                case System.Windows.Controls.ContentControl contentControl:
                    contentControl.Content = null;
                    break;
            }
        }
    }
}
