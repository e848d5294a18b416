/*
 * Lets the user enter the committer name and e-mail used for Git commits. The two text boxes are
 * read and written as one GitCommitterInfo pair through GetCommitterInfo and SetCommitterInfo.
 * ValidateCommitterInfo is the check to run before the values are used. The labels are filled from
 * localized strings.
 */
using Selmerel.BaseControls;
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Text.RegularExpressions;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for GitCommitAuthorControlWPF.xaml
    /// </summary>
    public partial class GitCommitAuthorControlWPF : BaseUserControlWPF
    {
        public GitCommitAuthorControlWPF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Backed directly by the text box, so the value is exactly what the user typed, with no
        /// trimming.
        /// </summary>
        private string CommitterName
        {
            get
            {
                return nameTextBox.Text;
            }

            set
            {
                nameTextBox.Text = value;
            }
        }
        
        private string CommitterEmail
        {
            get
            {
                return emailTextBox.Text;
            }

            set
            {
                emailTextBox.Text = value;
            }
        }

        /// <summary>
        /// Returns the current text as typed. No validation happens here, so call
        /// ValidateCommitterInfo first when the values must be usable.
        /// </summary>
        public GitCommitterInfo GetCommitterInfo()
        {
            return new GitCommitterInfo(CommitterName, CommitterEmail);
        }

        public void SetCommitterInfo(GitCommitterInfo committerInfo)
        {
            CommitterName = committerInfo.Name;
            CommitterEmail = committerInfo.Email;
        }

        /// <summary>
        /// Checks in this order: name present, e-mail present, then e-mail shape; the first failure
        /// throws with a localized message. Whitespace-only values pass the empty checks, because
        /// only null or empty is tested.
        /// </summary>
        public void ValidateCommitterInfo()
        {
            if (String.IsNullOrEmpty(CommitterName))
            {
                throw new Exception(Localizable.Messages.GitCommitterNameEmptyExceptionMessage.Text);
            }

            if(String.IsNullOrEmpty(CommitterEmail))
            {
                throw new Exception(Localizable.Messages.GitCommitterEmailEmptyExceptionMessage.Text);
            }

            // An address that does not match this pattern throws GitException, while the two
            // emptiness checks throw a plain Exception.
            var emailPattern = new Regex("^[\\w-\\.]+@([\\w-]+\\.)+[\\w-]{2,}$");
            if(!emailPattern.IsMatch(CommitterEmail))
            {
                throw new GitException(Localizable.Messages.GitInvalidEmailExceptionMessage.Text);
            }
        }

        protected override void LocalizeStrings()
        {
            // Base localization runs first, then the two labels are set.
            base.LocalizeStrings();

            nameLabel.Content = Localizable.Controls.GitCommitterNameLabel_Text;
            emailLabel.Content = Localizable.Controls.GitCommitterEmailLabel_Text;
        }
    }
}
