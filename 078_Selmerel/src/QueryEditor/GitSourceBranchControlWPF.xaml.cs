/*
 * Dropdown control listing the open repository's branches. It is filled once at construction, with
 * the current branch first and the first entry selected. The surrounding dialogs get or set
 * SelectedBranch and call ValidateSelectedBranch before accepting a choice.
 */
using System.Linq;
using Selmerel.Core;
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.Core.Versioning.Git;
using Selmerel.BaseControls;
using System.Collections.Generic;
using System;

namespace Selmerel.QueryEditor
{
	public partial class GitSourceBranchControlWPF : BaseUserControlWPF
	{
		/// <summary>
		/// Localized placeholder text that ValidateSelectedBranch treats the same as an empty
		/// selection.
		/// </summary>
		private static readonly string _DefaultSelectedValue = Selmerel.Localization.Localizable.Strings.Select;
		public GitSourceBranchControlWPF()
		{
			InitializeComponent();
			PopulateComboBox();
		}
		private static IGitController GitController => JaldaLinContext.GitController;

		public string SelectedBranch
		{
			// The cast relies on the items being strings, which holds because ItemsSource is the
			// string list built by GetBranches.
			get => (string)SourceBranchDropdown.SelectedItem;
			set => SourceBranchDropdown.SelectedItem = value;
		}

		public ComboBox sourceBranchDropdown => SourceBranchDropdown;

		private void PopulateComboBox()
		{
			SourceBranchDropdown.ItemsSource = GetBranches();
			// Selects index 0, which is always the current branch, so the control starts with the
			// current branch chosen.
			SourceBranchDropdown.SelectedIndex = 0;
		}

		private static IList<string> GetBranches(bool getRemote = false)
		{
			// The current branch is placed first and the controller's list is appended unchanged.
			// If that list also contains it, it appears twice; for example, current "main" with
			// branches [main, dev] yields [main, main, dev].
			var currentBranch = GitController.GetCurrentBranch();
			var allBranches = new List<string> { currentBranch };

			var branches = GitController.GetBranches(getRemote)?.ToList();
			allBranches = ConcatBranches(allBranches, branches).ToList();

			if (getRemote)
			{
				var remoteBranches = GitController.GetBranches(true)?.ToList();
				allBranches = ConcatBranches(allBranches, remoteBranches).ToList();
			}

			return allBranches.ToList();
		}

		/// <summary>
		/// A null or empty list returns the input unchanged, so with no branch list the dropdown
		/// holds just the current branch.
		/// </summary>
		private static IEnumerable<string> ConcatBranches(IEnumerable<string> allBranches, List<string> branches)
		{
			if(branches != null && branches.Any())
			{
				allBranches = allBranches.Concat(branches);
			}

			return allBranches;
		}

		public void ValidateSelectedBranch()
		{
			// Compares ordinally and case-sensitively against the placeholder, and also rejects
			// null or empty selections.
			if (string.IsNullOrEmpty(SelectedBranch) || SelectedBranch.Equals(_DefaultSelectedValue))
			{
				throw new GitException(Selmerel.Localization.Localizable.Messages.GitSourceBranchNotSelectedExceptionMessage.Text);
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			sourceBranchLabel.Content = Localizable.Controls.GitSourceBranchLabel_Text;
		}
	}
}
