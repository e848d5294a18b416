/*
 * Text box control for a new branch name, with validation used by the create-branch and
 * rename-branch dialogs.
 */
using Selmerel.Core.Versioning.Git;
using Selmerel.Localization;
using Selmerel.BaseControls;
using System.Text.RegularExpressions;

namespace Selmerel.QueryEditor
{
	public partial class GitNewBranchControlWPF : BaseUserControlWPF
	{
		public GitNewBranchControlWPF()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Null text is turned into an empty string, so callers and the validation never receive
		/// null.
		/// </summary>
		public string NewBranchName => newBranchTextBox.Text ?? string.Empty;

		public void ValidateBranchName()
		{
			if (string.IsNullOrEmpty(NewBranchName))
			{
				throw new GitException(Selmerel.Localization.Localizable.Messages.GitEmptyBranchNameExceptionMessage.Text);
			}

			// Accepts one or more ASCII letters, digits, '.', '_', '-', '/' or '#'. For example,
			// "feature/x-1" passes, while "my branch" fails because of the space.
			var isValidBranchName = new Regex(@"^[A-Za-z0-9._\-/#]+$");
			if (!isValidBranchName.IsMatch(NewBranchName))
			{
				throw new GitException(Selmerel.Localization.Localizable.Messages.GitInvalidBranchNameExceptionMessage.Text);
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			newBranchLabel.Content = Selmerel.Localization.Localizable.Controls.GitNewBranchLabel_Text;
		}
	}
}
