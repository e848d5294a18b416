/*
 * Binds a WorkflowLoopOptions object to a check box and a numeric box. Assigning LoopOptions
 * copies its values into the controls, and user edits then write back directly. A null assignment
 * is ignored and keeps the previous object.
 */
using System;
using System.Windows.Forms;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
	public partial class LoopOptionsControl : WindowsControls.BaseUserControl
	{
		private WorkflowLoopOptions _LoopOptions;

		private bool _IsRefreshing;

		public WorkflowLoopOptions LoopOptions
		{
			get => _LoopOptions;

			set
			{
				if (value is null)
				{
					return;
				}
				_LoopOptions = value;
				RefreshView();
			}
		}

		public LoopOptionsControl()
		{
			InitializeComponent();
		}

		private void RefreshView()
		{
			// The flag stops the change events raised by these assignments from writing the same
			// values back.
			_IsRefreshing = true;
			checkBoxRunItemsInParallel.Checked = LoopOptions.RunItemsInParallel;
			// The designer sets no range, so values outside the default 0 to 100 throw
			// ArgumentOutOfRangeException.
			numericUpDownDegreeOfParallelism.Value = LoopOptions.DegreeOfParallelism;
			_IsRefreshing = false;
		}

		private void checkBoxRunItemsInParallel_CheckedChanged(object sender, EventArgs e)
		{
			if (_IsRefreshing)
			{
				return;
			}

			LoopOptions.RunItemsInParallel = checkBoxRunItemsInParallel.Checked;
		}

		private void numericUpDownDegreeOfParallelism_ValueChanged(object sender, EventArgs e)
		{
			if (_IsRefreshing)
			{
				return;
			}

			LoopOptions.DegreeOfParallelism = (int)numericUpDownDegreeOfParallelism.Value;
		}
	}
}
