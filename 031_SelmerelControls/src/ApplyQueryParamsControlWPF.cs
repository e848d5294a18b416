/*
 * Shows two check boxes that mirror the ApplyFilter and ApplySort flags of the dataflow item held
 * in Action. RefreshView pushes the flags into the boxes while _refreshing is set. The Checked and
 * Unchecked handlers otherwise write each box's state back to the item, and the flag makes them
 * ignore these programmatic changes.
 */
using System;
using System.Windows;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
	public partial class ApplyQueryParamsControlWPF
	{
		private bool _refreshing;

		public ApplyQueryParamsControlWPF()
		{
			_refreshing = false;
			InitializeComponent();
			SubscribeEvents();
			Loaded += OnLoaded;

			infoIconFilterParams.SetToolTipText(Localizable.Strings.ApplyFilter);
			infoIconSortParams.SetToolTipText(Localizable.Strings.ApplySort);
		}

		private void SubscribeEvents()
		{
			// Checked and Unchecked share one handler, so a single method writes the flag
			// whichever way the box changes.
			CheckBoxApplyFilter.Checked += CheckBoxApplyFilter_CheckedChanged;
			CheckBoxApplyFilter.Unchecked += CheckBoxApplyFilter_CheckedChanged;

			CheckBoxApplySort.Checked += CheckBoxApplySort_CheckedChanged;
			CheckBoxApplySort.Unchecked += CheckBoxApplySort_CheckedChanged;
			Unloaded += OnUnloaded;
		}

		/// <summary>
		/// Attaches the handlers again when the control is loaded, removing any still attached first
		/// so none is attached twice.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			OnUnloaded(sender, e);
			SubscribeEvents();
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			CheckBoxApplyFilter.Checked -= CheckBoxApplyFilter_CheckedChanged;
			CheckBoxApplyFilter.Unchecked -= CheckBoxApplyFilter_CheckedChanged;

			CheckBoxApplySort.Checked -= CheckBoxApplySort_CheckedChanged;
			CheckBoxApplySort.Unchecked -= CheckBoxApplySort_CheckedChanged;
			Unloaded -= OnUnloaded;
		}

		public DataflowItemDataApplyQueryParams DataflowItemDataApplyQueryParamsInstance
		{
			// This is a direct cast, so an Action of any other non-null type throws
			// InvalidCastException on the first read.
			get { return (DataflowItemDataApplyQueryParams)Action; }
		}

		private void CheckBoxApplySort_CheckedChanged(object sender, EventArgs e)
		{
			if (_refreshing)
			{
				return;
			}

			// IsChecked is a nullable bool, and comparing it with true maps both false and the
			// indeterminate null to false.
			DataflowItemDataApplyQueryParamsInstance.ApplySort = CheckBoxApplySort.IsChecked == true;
		}

		private void CheckBoxApplyFilter_CheckedChanged(object sender, EventArgs e)
		{
			if (_refreshing)
			{
				return;
			}

			DataflowItemDataApplyQueryParamsInstance.ApplyFilter = CheckBoxApplyFilter.IsChecked == true;
		}

		protected override void RefreshView()
		{
			_refreshing = true;
			CheckBoxApplyFilter.IsChecked = DataflowItemDataApplyQueryParamsInstance.ApplyFilter;
			CheckBoxApplySort.IsChecked = DataflowItemDataApplyQueryParamsInstance.ApplySort;
			_refreshing = false;
		}
	}
}
