/*
 * Keeps a data flow job's pushdown flag in step with a checkbox and offers a file picker limited
 * to Dflx files. RefreshView copies the job's flag into the checkbox, and checkbox events copy
 * user changes back. When JobAction is not a dataflow start job, the checkbox is disabled instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Controls;

public partial class StartDataFlowJobWPF : StartJobControlBaseWPF
{
	public StartDataFlowJobWPF()
	{
		this.InitializeComponent();
		filePathWithButtonFileLocation.Height = 100.0;
		filePathWithButtonFileLocation.FileTypes = [FileType.Dflx];
		filePathWithButtonFileLocation.OverrideLocalRestriction = true;
		// Both events share one handler, so checking and unchecking each write the new state.
		checkBoxPushdown.Checked += CheckBoxPushdown_CheckedChanged;
		checkBoxPushdown.Unchecked += CheckBoxPushdown_CheckedChanged;
		this.Loaded += StartDataFlowJobWPF_Loaded;
	}

	private void StartDataFlowJobWPF_Loaded(object sender, RoutedEventArgs e)
	{
		if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("Pushdown"))
		{
			groupBoxDataflowProperties.Visibility = Visibility.Visible;
		}
		else
		{
			// Hidden rather than Collapsed keeps the group's layout space when pushdown is
			// unlicensed.
			groupBoxDataflowProperties.Visibility = Visibility.Hidden;
		}
	}

	public bool IsPushdown { get; set; }

	private void CheckBoxPushdown_CheckedChanged(object sender, EventArgs e)
	{
		if (_Suspended)
		{
			return;
		}
		if (JobAction is WorkflowItemDataStartDataflowJobBase workflowItemDataStartDataflowJobBase)
		{
			workflowItemDataStartDataflowJobBase.IsPushdown = checkBoxPushdown.IsChecked.Value;
		}
		else
		{
			checkBoxPushdown.IsEnabled = false;
		}
	}

	protected override void RefreshView()
	{
		base.RefreshView();
		filePathWithButtonFileLocation.FileContextProvider = DesignerContext;
		// Suppresses the handler while IsChecked is set from the job, so the resulting event does
		// not write the value back.
		_Suspended = true;
		if (JobAction is WorkflowItemDataStartDataflowJobBase workflowItemDataStartDataflowJobBase)
		{
			checkBoxPushdown.IsChecked = workflowItemDataStartDataflowJobBase.IsPushdown;
		}
		else
		{
			checkBoxPushdown.IsEnabled = false;
		}
		_Suspended = false;
	}
}
