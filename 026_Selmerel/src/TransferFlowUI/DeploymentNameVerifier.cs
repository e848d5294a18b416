/*
 * Checks the deployment name typed into a text box before a deployment is created. Three checks
 * run in order: not blank, no slash characters, and no existing deployment with that name on the
 * current server. Each failing check puts its own localized error on the text box.
 */
using System.Linq;
using System.Windows.Controls;
using Selmerel.UserInterface;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI
{
    public class DeploymentNameVerifier : DisposableBase
    {
        #region Declarations

        TextBox _TextBox;

        #endregion

        #region Constructor

        public DeploymentNameVerifier(TextBox textBox)
        {
            _TextBox = textBox;
        }

        #endregion

        #region Public Functions

        #region VerifyFormWithTextBox

        /// <summary>
        /// Verifies the deployment form.
        /// </summary>
        /// <returns><c>true</c> if verification succeeds, <c>false</c> otherwise.</returns>
        public bool VerifyForm()
        {
            // The && chain short-circuits, so only the first failing check marks the box. The
            // server lookup runs only when the name is non-blank and slash-free.
            return (VerifyEmptyName() && VerifyValidName() && VerifyUniqueName());
        }

        #endregion

        #endregion

        #region Private Functions

        #region VerifyFormWithTextbox


        #region VerifyEmptyName

        /// <summary>
        /// Verifies the empty deployment name.
        /// </summary>
        /// <returns><c>true</c> if verification succeeds, <c>false</c> otherwise.</returns>
        private bool VerifyEmptyName()
        {
            // Whitespace-only text counts as empty, as do null and "".
            var isNotNull = !string.IsNullOrWhiteSpace(_TextBox.Text);
            if (!isNotNull)
            {
                ErrorHandlerWPF.SetError(_TextBox, Messages.PleaseProvideADeploymentName.Text, false, true);
            }
            return isNotNull;
        }

        #endregion

        #region VerifyUnique

        /// <summary>
        /// Verifies the deployment name unique.
        /// </summary>
        /// <returns><c>true</c> if verification succeeds, <c>false</c> otherwise.</returns>
        private bool VerifyUniqueName()
        {
            var isUnique = IsDeploymentNameUnique();
            if (!isUnique)
            {
                ErrorHandlerWPF.SetError(_TextBox, Messages.PleaseEnterAUniqueName.Text, false, true);
            }
            return isUnique;
        }
        #endregion

        #region VerifyValidName

        /// <summary>
        /// Verifies if deployment name contains any slashes.
        /// </summary>
        /// <returns><c>true</c> if verification succeeds, <c>false</c> otherwise.</returns>
        private bool VerifyValidName()
        {
            var isValid = !NameContainsSlashes();

            if (!isValid)
            {
                ErrorHandlerWPF.SetError(_TextBox, Messages.DeploymentNameCannotContainSlashes.Text, false, true);
            }
            return isValid;
        }

        private bool NameContainsSlashes()
        {
           // Both separators are rejected, e.g. "prod/v2" and "prod\v2" both fail.
           return _TextBox.Text.Contains("/") || _TextBox.Text.Contains(@"\");
        }
        #endregion

        #endregion

        #region IsDeploymentNameUnique
        private bool IsDeploymentNameUnique()
        {
            // The text is looked up exactly as typed, without trimming. A name with surrounding
            // spaces is therefore checked as a different name from the trimmed one the form saves.
            return JaldaLinContext.Client.Servers.Current.LoadDeployment(_TextBox.Text) == null;
        }
        #endregion

        #endregion
    }
}
