/*
 * Edits a CatalogDocument's name, namespace, description and first publish flag through text
 * boxes, a check box and two lock buttons. Setting Document fills the controls on the UI thread;
 * after that, each text change and publish click is written straight back to the document. The
 * lock buttons toggle the document's IsNameLocked and IsNamespaceLocked flags and mirror them in
 * the text boxes' enabled state, the button tooltip and a border. Documents of file type Sact also
 * get a warning label and icon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for DocumentWindowCatalogProperties.xaml
    /// </summary>
    public partial class DocumentWindowCatalogProperties : BaseUserControlWPF
    {
        private CatalogDocument _document;
        private readonly ToolTip _toolTipNameLock;
        private readonly ToolTip _toolTipNamespaceLock;


        public DocumentWindowCatalogProperties()
        {
            InitializeComponent();

            // The tooltips are created before the design mode check so they are set in every case;
            // in design mode no handlers are wired and no icons are loaded.
            _toolTipNameLock = new ToolTip();
            _toolTipNamespaceLock = new ToolTip();
            if (DesignMode)
            {
                return;
            }

            textBoxDescription.TextChanged += TextBoxDescription_TextChanged;
            textBoxArtifactName.TextChanged += TextBoxArtifactName_TextChanged;
            textBoxNamespace.TextChanged += TextBoxNamespace_TextChanged;
            ButtonNamespaceLock.Click += NamespaceLockButton_Click;
            ButtonNameLock.Click += ButtonNameLock_Click;
            // Click is raised by user interaction, not by setting IsChecked, so PopulateTextBoxes
            // setting the check box does not write back to the document.
            checkBoxPublish.Click += CheckBoxPublish_CheckedChanged;
            SetButtonImages();
        }

        private void SetButtonImages()
        {
            ButtonNamespaceLockImage.Source = IconManager.GetIcon(Localizable.Images.EditIcon16);
            ButtonNameLockImage.Source = IconManager.GetIcon(Localizable.Images.EditIcon16);
            imageWarning.Source = IconManager.GetIcon(Localizable.Images.Help16);
            imageWarning.ToolTip = Localizable.Strings.CatalogSharedActionWarningMessage;
        }

        /// <summary>
        /// Each text handler ignores changes while no document is set.
        /// </summary>
        private void TextBoxNamespace_TextChanged(object sender, EventArgs e)
        {
            if (_document == null)
            {
                return;
            }

            _document.Namespace = textBoxNamespace.Text;
        }

        private void TextBoxArtifactName_TextChanged(object sender, EventArgs e)
        {
            if (_document == null)
            {
                return;
            }

            _document.Name = textBoxArtifactName.Text;
        }

        private void TextBoxDescription_TextChanged(object sender, EventArgs e)
        {
            if (_document == null)
            {
                return;
            }

            _document.Description = textBoxDescription.Text;
        }

        public CatalogDocument Document
        {
            // Write only: assigning a document, including null, refreshes the control; a null
            // document leaves the controls as they were.
            set
            {
                _document = value;
                RefreshControl();
            }
        }

        private void RefreshControl()
        {
            // Called from another thread, the method runs itself again synchronously on the UI
            // thread, where CheckAccess succeeds and the else branch does the work.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(RefreshControl);
            }
            else
            {
                try
                {
                    if (_document == null)
                    {
                        return;
                    }

                    // Locks are applied before the text is filled in; filling the text boxes
                    // raises TextChanged, which writes the same values back into the document.
                    SetLocks();
                    PopulateTextBoxes();
                    if (_document is
                        {
                            ArtifactFileType:
                            
                            FileType.Sact
                        })
                    {
                        ShowWarning();
                    }
                }
                catch (Exception ex)
                {
                    // Any error while filling the controls is shown to the user instead of
                    // escaping the Document setter.
                    MessageBoxWPF.Show(ex.Message);
                }
            }
        }

        private void ShowWarning()
        {
            labelWarning.Visibility = Visibility.Visible;
            imageWarning.Visibility = Visibility.Visible;
        }

        private void CheckBoxPublish_CheckedChanged(object sender, EventArgs e)
        {
            if (_document == null)
            {
                return;
            }

            // The first entry is replaced by a new pair with the same key and the check state; an
            // indeterminate (null) state counts as true.
            _document.PublishToCatalog[0] = new SerialKeyValuePair<string, bool>(_document.PublishToCatalog[0].Key,
                checkBoxPublish.IsChecked ?? true);
        }

        private void NamespaceLockButton_Click(object sender, EventArgs e)
        {
            if (_document == null)
            {
                return;
            }

            if (_document.IsNamespaceLocked)
            {
                UnlockNamespace();
            }
            else
            {
                LockNamespace();
            }
        }

        private void PopulateTextBoxes()
        {
            // A null Name, Description or Namespace shows as an empty box.
            textBoxArtifactName.Text = _document?.Name ?? string.Empty;
            textBoxDescription.Text = _document?.Description ?? string.Empty;
            textBoxNamespace.Text = _document?.Namespace ?? string.Empty;
            var publishList = _document?.PublishToCatalog;
            // The check box is set only when the list has an entry; otherwise it keeps its current
            // state.
            if (publishList != null && publishList.Count > 0)
            {
                checkBoxPublish.IsChecked = _document?.PublishToCatalog[0].Value;
            }
        }

        private void SetLocks()
        {
            if (_document == null)
            {
                return;
            }

            // Lock and Unlock also write the flag back to the document, here storing the value it
            // already had, and set the tooltip and border to match.
            textBoxArtifactName.IsEnabled = !_document.IsNameLocked;
            if (_document.IsNameLocked)
            {
                LockName();
            }
            else
            {
                UnlockName();
            }

            textBoxNamespace.IsEnabled = !_document.IsNamespaceLocked;
            if (_document.IsNamespaceLocked)
            {
                LockNamespace();
            }
            else
            {
                UnlockNamespace();
            }
        }

        /// <summary>
        /// Each button keeps one ToolTip object, created in the constructor, whose content is
        /// swapped on each lock change.
        /// </summary>
        private void SetButtonTooltip(Button button, ToolTip toolTip, string tooltipText)
        {
            toolTip.Content = tooltipText;
            button.ToolTip = toolTip;
        }

        /// <summary>
        /// A border of 2 marks a locked field and 0 an unlocked one.
        /// </summary>
        private void SetButtonBorder(Button button, int borderWidth)
        {
            button.BorderThickness = new Thickness(borderWidth);
        }

        private void LockName()
        {
            if (_document != null)
                _document.IsNameLocked = true;
            textBoxArtifactName.IsEnabled = false;
            // The tooltip names the action the button will take next, so a locked name offers
            // unlocking.
            SetButtonTooltip(ButtonNameLock, _toolTipNameLock, Localizable.Strings.ArtifactNameUnlockToolTipText);
            SetButtonBorder(ButtonNameLock, 2);
        }

        private void UnlockName()
        {
            if (_document != null)
                _document.IsNameLocked = false;
            textBoxArtifactName.IsEnabled = true;
            SetButtonTooltip(ButtonNameLock, _toolTipNameLock, Localizable.Strings.ArtifactNameLockToolTipText);
            SetButtonBorder(ButtonNameLock, 0);
        }

        private void ButtonNameLock_Click(object sender, EventArgs e)
        {
            if (_document == null)
            {
                return;
            }

            // The click flips the current lock state; NamespaceLockButton_Click does the same for
            // the namespace.
            if (_document.IsNameLocked)
            {
                UnlockName();
            }
            else
            {
                LockName();
            }
        }

        private void LockNamespace()
        {
            if (_document != null)
                _document.IsNamespaceLocked = true;
            textBoxNamespace.IsEnabled = false;
            SetButtonTooltip(ButtonNamespaceLock, _toolTipNamespaceLock, Localizable.Strings.NamespaceUnlockToolTipText);
            SetButtonBorder(ButtonNamespaceLock, 2);
        }

        private void UnlockNamespace()
        {
            if (_document != null)
                _document.IsNamespaceLocked = false;
            textBoxNamespace.IsEnabled = true;
            SetButtonTooltip(ButtonNamespaceLock, _toolTipNamespaceLock, Localizable.Strings.NamespaceLockToolTipText);
            SetButtonBorder(ButtonNamespaceLock, 0);
        }

        #region ILocalizable Members

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelArtifactName.Content = Localizable.Strings.ArtifactName;
            labelNamespace.Content = Localizable.Strings.Namespace;
            labelDescription.Content = Localizable.Strings.Description;
            labelEnableForCatalog.Content = Localizable.Strings.EnableForCatalog;
        }

        #endregion
    }
}
