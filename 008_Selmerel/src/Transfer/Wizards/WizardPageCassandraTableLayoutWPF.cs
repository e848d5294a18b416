/*
 * Wizard page showing the Cassandra source's field layout in a read-only LayoutEditorControlWPF
 * with its tree visible. When the item changes, OnActionChanged configures the control and hands
 * it the item through SetItemDataToLayoutBuilderControl, which moves to the UI thread when needed.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "Cassandra", Title = "Cassandra Pick Table Layout", Tooltip = "Cassandra Pick Table Layout")]
	public class WizardPageCassandraTableLayoutWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
		{
			get { return typeof (LayoutEditorControlWPF); }
		}

		private LayoutEditorControlWPF layoutEditorControl1
		{
			get { return editorControl as LayoutEditorControlWPF; }
		}
		
		private DataflowItemDataSourceCassandra _CassandraSource
		{
			get { return (DataflowItemDataSourceCassandra) ItemData; }
		}

		protected override void OnActionChanged()
		{
			var action = (IHasLayout) ItemData;
			// In safe mode an item with no layout yet is left alone, so the control keeps its
			// previous state.
			if (DesignerContext.IsSafeMode && action.Layout == null)
				return;

			layoutEditorControl1.TreeVisible = true;
			layoutEditorControl1.IsReadOnlyMode = true;
			layoutEditorControl1.ItemData = action;
			layoutEditorControl1.DesignerContext = DesignerContext;
			layoutEditorControl1.ShowFieldErrors = false;

			SetItemDataToLayoutBuilderControl(action);
		}

        private void SetItemDataToLayoutBuilderControl(IHasLayout iHasLayout)
        {
            // When called off the UI thread, the method re-invokes itself synchronously through
            // the Dispatcher and returns, so ItemData is always set on the UI thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new SetItemDataDelegate(SetItemDataToLayoutBuilderControl), args: iHasLayout);
                return;
            }

            layoutEditorControl1.ItemData = iHasLayout;
        }

        private delegate void SetItemDataDelegate(IHasLayout iHasLayout);
	}
}
