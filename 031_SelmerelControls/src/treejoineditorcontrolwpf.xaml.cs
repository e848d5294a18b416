/*
 * Specializes the join editor for tree joins, whose keys pair a parent field with a child field.
 * Sorting is switched off. The grid gets two tree-view columns whose context comes from the step's
 * layout, and its rows are view models copied from the step's join keys.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.Atl;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using NetInterpreter = Selmerel.RulesEngine.NetInterpreter;

namespace Selmerel.Controls
{
	public class TreeJoinEditorControlWPF : JoinEditorControlWPF
	{
		protected string _TJLeftField = Localizable.Strings.ParentField;
		protected string _TJRightField = Localizable.Strings.ChildField;

		public TreeJoinEditorControlWPF()
		{
			JoinMergeEditorBase.IsSortingApplicable = false;
			InitializeComponent();
		}

		protected DataflowItemDataTreeJoin CurrentInstance => (DataflowItemDataTreeJoin)Action;

		protected override void BuildGrid()
		{
			var context = GetNetContext();
			DataGridView.AddTreeViewColumn(_TJLeftField, "LeftKey", context);
			DataGridView.AddTreeViewColumn(_TJRightField, "RightKey", context);
		}

		private NetContext GetNetContext()
		{
			// Declares the step's layout under its own name in a fresh interpreter, so the
			// columns' context knows that layout by that name.
			var interpreter = new NetInterpreter(false);
			interpreter.Declare(CurrentInstance.Layout.Name, CurrentInstance.Layout, true);

			return interpreter.Context;
		}

		protected override void FillGrid()
		{
			// Each row is a new view model holding copies of one key's LeftKey and RightKey, so
			// grid edits reach the step only through the PropertyChanged and CollectionChanged
			// handlers attached here.
			ObservableCollection<JoinKeyViewModel> joinKeysViewModel = new ObservableCollection<JoinKeyViewModel>(CurrentInstance.JoinKeys
				.Select(key =>
				{
					var joinKeyViewModel = new JoinKeyViewModel()
					{
						LeftKey = key.LeftKey,
						RightKey = key.RightKey
					};

					joinKeyViewModel.PropertyChanged += JoinKeyViewModel_PropertyChanged;
					return joinKeyViewModel;
				}));

			DataGridView.ItemsSource = joinKeysViewModel;
			// Attached to the same collection the grid displays, so rows added or removed in the
			// grid raise it.
			joinKeysViewModel.CollectionChanged += Items_CollectionChanged;
		}
	}
}
