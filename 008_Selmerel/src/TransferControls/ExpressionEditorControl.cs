/*
 * Adapts the expression builder to act as a flow item editor for expression maps. Assigning a
 * non-null Action builds an interpreter from DesignerContext and loads the map's expression text,
 * and every edit writes the expression back to the map.
 */
namespace Selmerel.TransferControls
{
	using System;
	using System.ComponentModel;
	using Core;
	using Transfer;
	using WindowsControls;

	public class ExpressionEditorControl : UserControlExpressionBuilder, IFlowItemDataEditorControl
	{
		public ExpressionEditorControl()
		{
			Size = new System.Drawing.Size(590,405);
			IsBoolean = false;
		}

		DataflowItemDataExpressionMap TransformationObject
		{
			get { return _Action as DataflowItemDataExpressionMap; }
		}

		Transfer.IFlowItemData _Action;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Transfer.IFlowItemData Action
		{
			get { return _Action; }
			set 
			{ 
				// A null value is stored without a refresh, so the builder keeps showing the
				// previous expression.
				_Action = value;
				if (value != null)
					RefreshView();
			}
		}

		public Transfer.DesignerContext DesignerContext { get; set;}


		public event System.EventHandler CommandsChanged;

		public ICommand[] Commands { get { return null; } }

		public string Title { get; set; }
		#region Methods

		void RefreshView()
		{           
			// DesignerContext is read at the moment Action is set, so the context has to be
			// assigned first.
			this.Interpreter =
				TransformationObject.CreateInterpreter(DesignerContext);

			this.Expression = TransformationObject.ExpressionText;
		}

		protected override void RuleEditor1TextChanged(object sender, System.EventArgs e)
		{
			base.RuleEditor1TextChanged (sender, e);
			TransformationObject.ExpressionText = this.Expression;
		}

		void RaiseCommandsChanged()
		{
			if (CommandsChanged != null)
				CommandsChanged(this, new EventArgs());
		}

		#endregion
    }
}
