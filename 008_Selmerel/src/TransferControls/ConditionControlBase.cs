/*
 * Provides a base WinForms editor for an ordered list of condition rules. A grid in the upper
 * split panel lists the rules, and the lower panel edits the selected rule's description,
 * expression and active flag. Derived classes supply the rule list, grid columns, rule creation,
 * interpreter set-up and toolbars; the base versions of those members throw
 * NotImplementedException or return null. Setting Action calls RefreshView, which creates a new
 * interpreter, rebuilds the grid from RuleList, selects the first rule and loads its details.
 * Edits in the detail controls are written straight into CurrentRule, and then its row is
 * refreshed and its expression is recompiled for errors. The inherited _ModifiedByRefresh flag
 * silences those handlers while the code itself fills the controls, and each row's Tag holds its
 * rule so that rows and rules can be matched.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;
using TranslationException = Selmerel.Transfer.TransferException;

namespace Selmerel.TransferControls
{
	public class ConditionControlBase : BaseDataFlowItemEditorControl
	{       
        #region Control Declarations
        protected FlowConditionRulesGrid rulesGrid;
		
		
		
		protected System.Windows.Forms.GroupBox groupBoxExpression;
		protected System.Windows.Forms.SplitContainer splitContainer;
		protected Selmerel.WindowsControls.ExpressionBox expressionBox;
		internal Selmerel.IDE.SelmerelToolbar toolBar;
        protected System.Windows.Forms.TextBox textBoxConditionName;
        protected Label label1;
        protected CheckBox checkBoxActive;
        #endregion

        #region Fields
        /// <summary>
        /// Holds the move-up and move-down commands, which are exposed through Commands.
        /// </summary>
        private ICommand[] _Commands;
		private IExpressionText _CurrentRule;
		private NetInterpreter _Interpreter;
		private int _Counter = 1;
        /// <summary>
        /// Maps each non-empty description to its rule for duplicate checks. It stays null until
        /// the first add or remove, and it is rebuilt only at those points, so it reflects
        /// descriptions as they were at the last rebuild.
        /// </summary>
        private Hashtable _NameHash;
        /// <summary>
        /// Is cleared while RefreshRowValues writes the Active cell, so that the CellValueChanged
        /// handler does not toggle the rule a second time.
        /// </summary>
        bool modifiedbyclick = true;
        /// <summary>
        /// When false, the Interpreter setter stores the value without passing it to expressionBox;
        /// RefreshView uses this to swap interpreters quietly.
        /// </summary>
        bool _SetExpressionBoxInterpreter = true;
        #endregion

        #region Constructors

        public ConditionControlBase()
		{
			InitializeComponent();

            // In design mode only the designer layout is built; commands, the timer, event
            // handlers, the grid and the toolbars are all skipped.
            if (DesignMode)
            {
                return;
            }

			InitializeCommands();
			Timer.Start();
			Timer.Tick += Timer_Tick;

            expressionBox.ExpressionChanged += expressionBox_ExpressionChanged;
			textBoxConditionName.TextChanged += textBoxConditionName_TextChanged;
            textBoxConditionName.Validating += textBoxConditionName_Validating;
			checkBoxActive.CheckedChanged += checkBoxActive_CheckedChanged;
			
			
			// BuildGrid creates rulesGrid, so it must run before the CellValueChanged subscription
			// below.
			BuildGrid();
			BuildToolbars();

			rulesGrid.CellValueChanged += myDataGrid_OnCellValueChanged;
        }

		void myDataGrid_OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Reacts only to Active cells in data rows (row -1 is the header). It flips IsActive
			// instead of reading the cell, so it depends on modifiedbyclick being false during
			// every programmatic write to that cell. A column named "Active" must exist.
			if (e.ColumnIndex == rulesGrid.Columns["Active"].Index && e.RowIndex != -1)
			{
				if (CurrentRule != null && modifiedbyclick)
				{
					CurrentRule.IsActive = !CurrentRule.IsActive;
					RefreshDetails();
				}

				
			}
			
		}
        
        #endregion

        #region Properties

        public override ICommand[] Commands
		{
			get { return _Commands; }
		}

        
		/// <summary>
		/// Gets or sets interpreter assigned to the editor
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public NetInterpreter Interpreter
        {
			get { return _Interpreter; }
            set
            {
                _Interpreter = value;
                // Lets RefreshView set a new interpreter without also handing it to the expression
                // box.
                if (_SetExpressionBoxInterpreter)
                {
                    expressionBox.Interpreter = value;
                }
            }
		}

        public string ExpressionDescriptionNameLabel
        {
            get { return label1.Text; }
            set { label1.Text = value; }

        }

        /// <summary>
		/// Gets or sets the rule which is being edited currently
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IExpressionText CurrentRule
		{
			get { return _CurrentRule; }
			set
			{
				_CurrentRule = value;
				// Setting the property always reloads the detail panel, even when the same rule is
				// assigned again.
				RefreshDetails();
			}
		}

		
		/// <summary>
		/// Gets a reference to the rules collection edited by the control.
		/// </summary>
        protected virtual System.Collections.IList RuleList
        {
            // Derived classes must return the real list, because FillGrid,
            // SetDefaultRuleAsCurrent, the add, remove and move methods and the name hash all use
            // it directly.
            get { return null; }
        }


        /// <summary>
		/// Gets or sets the Action with which the editor is associated.
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override IFlowItemData Action
		{
			get { return base.Action; }
			set
			{
				base.Action = value;

				// Assigning null updates the base value but leaves the grid and details showing
				// the previous rules.
				if (value != null)
				{
					RefreshView();
				}
			}
		}

		public virtual bool CanMoveToPreviousRule
		{
			// Looks only at the first selected row; the grid allows a single selection.
			get { return rulesGrid.SelectedRows.Count == 0 ? false : rulesGrid.SelectedRows[0].Index > 0; }
		}

		public virtual bool CanMoveToNextRule
		{
			// True unless the selected row is the last one, for example row 2 of 3.
			get { return rulesGrid.SelectedRows.Count == 0 ? false : rulesGrid.SelectedRows[0].Index < rulesGrid.Rows.Count - 1; }
		}

		public virtual bool CanDeleteRule
		{
			get { return rulesGrid.SelectedRows.Count == 1; }
        }

        #endregion

        #region Initialization

        void InitializeCommands()
		{
			// Stored as ICommand[] for the Commands property, though the elements are rule
			// commands bound to this editor.
			_Commands = new ConditionRulesCommandBase[2]{
				new ConditionRulesCommandMoveUp(this), 
				new ConditionRulesCommandMoveDown(this)};
		}

		/// <summary>
		/// Derived classes configure Interpreter here; RefreshView calls this just after assigning
		/// a new interpreter and before filling the grid.
		/// </summary>
		protected virtual void SetInterpreter()
		{
            throw new NotImplementedException(Localizable.Messages.ThisMethodMustBeImplementedByTheDerivedClass.Text);
		}

        /// <summary>
        /// Rebuilds the description-to-rule map from RuleList. If two rules share a description,
        /// the later one in the list wins.
        /// </summary>
        void SetNameCollectionHash()
        {
            _NameHash = new Hashtable();
            foreach (IExpressionText cond in RuleList)
            {
                // Empty descriptions are not indexed; ValidateName rejects them separately.
                if (!string.IsNullOrEmpty(cond.Description))
                {
                    _NameHash[cond.Description] = cond;
                }
            }
        }
		
        protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
            
            
		}
			

		/// <summary>
		///Get topmost parent control
		/// </summary>
		/// <returns></returns>
		protected System.Windows.Forms.Control GetTopMostParentControl()
		{
			// Climbs Parent links to the root control and returns this control itself if it has no
			// parent.
			System.Windows.Forms.Control tmpControl = this as System.Windows.Forms.Control;

			while (tmpControl.Parent != null)
			{
				tmpControl = tmpControl.Parent as System.Windows.Forms.Control;						
			}

			return tmpControl;
		}
		
		/// <summary>
		/// Handles refreshing the view.
		/// </summary>
		protected override void RefreshView()
		{
			base.RefreshView();

            // Assigns the new interpreter with forwarding turned off, so the expression box keeps
            // its current interpreter until SetInterpreter runs.
            _SetExpressionBoxInterpreter = false;
			Interpreter = new NetInterpreter(false);
			_SetExpressionBoxInterpreter = true;
            
            SetInterpreter();
			// Order matters: the rows must exist before row 0 is selected, and the selection must
			// be set before the details are loaded.
			FillGrid();
			SetDefaultRuleAsCurrent(0);
			RefreshDetails();
		
		}
		
		protected virtual void RefreshDetails()
		{
			// Raised first so that clearing the text boxes and check box below does not write
			// empty values back into the rule.
			_ModifiedByRefresh = true;

			var row = GetRow(CurrentRule);

			expressionBox.Text = String.Empty;
			textBoxConditionName.Text = String.Empty;
			expressionBox.Enabled = false;
			textBoxConditionName.Enabled = false;
			checkBoxActive.Enabled = false;
			checkBoxActive.Checked = false;
			
			// When the rule is null or has no row, the controls stay cleared and disabled.
			if (row == null)
				return;
			
			expressionBox.Text = CurrentRule.ExpressionText;
			textBoxConditionName.Text = CurrentRule.Description;
			checkBoxActive.Checked = CurrentRule.IsActive;
			expressionBox.Enabled = true;
			textBoxConditionName.Enabled = true;
			checkBoxActive.Enabled = true;
			// Cleared only after every control holds the rule's values, so later user edits flow
			// into the rule.
			_ModifiedByRefresh = false;
		}
    
		#endregion

		#region Event handling
		
		void BuildGrid()
		{
			// The grid is created in code instead of in the designer layout, and it replaces
			// anything already in Panel1.
			splitContainer.Panel1.Controls.Clear();
			rulesGrid = new FlowConditionRulesGrid(this);
			rulesGrid.ReadOnly = false;
			// Selection changes are the only way a click in the grid changes CurrentRule.
			rulesGrid.SelectionChanged += rulesGrid_SelectionChanged;
			BuildGridColumns();
			rulesGrid.MRUTag = rulesGrid.MRUTag;
			rulesGrid.Dock = DockStyle.Fill;
			splitContainer.Panel1.Controls.Add(rulesGrid);
            rulesGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
		}
		
		void rulesGrid_SelectionChanged(object sender, EventArgs e)
		{
			// Ignored while the code itself is filling or reordering rows, so the rebuilt
			// selection does not replace CurrentRule.
			if (_ModifiedByRefresh)
				return;

			if(rulesGrid.SelectedRows.Count == 0) 
				return;

			var row = rulesGrid.SelectedRows[0];
			// The row's Tag was set by AddRuleToGrid to the rule it shows.
			CurrentRule = (IExpressionText)row.Tag;
		}
		
		private void expressionBox_ExpressionChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// Writes the expression into the rule at once; RefreshRow then updates the cells and
			// recompiles to refresh the row error.
			CurrentRule.ExpressionText = expressionBox.Text;
			RefreshRow(CurrentRule);
		}
		
		protected virtual void BuildGridColumns()
		{
            throw new NotImplementedException(Localizable.Messages.YouMustImplementThisMethodInTheDerivedClass.Text);
		}
		
		private void textBoxConditionName_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// Renaming goes through RefreshRow and then AssignError, which runs ValidateName, so
			// an empty or duplicate name shows up as a row error as well.
			CurrentRule.Description = textBoxConditionName.Text;
			RefreshRow(CurrentRule);
		}

		private void checkBoxActive_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			CurrentRule.IsActive = checkBoxActive.Checked;
			RefreshRow(CurrentRule);
        }

        /// <summary>
        /// Cancels the focus change while the name is empty or already used by another rule.
        /// TranslationException is an alias for TransferException.
        /// </summary>
        private void textBoxConditionName_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                ValidateName(CurrentRule);
            }
            catch (TranslationException)
            {
                e.Cancel = true;
            }
        }

		
		#region Toolbar
		
		protected virtual void BuildToolbars()
		{
            throw new NotImplementedException(Localizable.Messages.YouMustImplementThisMethodInTheDerivedClass.Text);
		}
		
		
		void Timer_Tick(object sender, EventArgs e)
		{
            // Polls on every tick so the toolbar buttons follow the current selection, for example
            // whether a rule can be removed.
            IdeManager.Instance.RefreshEnabledDisabled(toolBar.CommandLinks);
		}
		
		#endregion
		
		#endregion

		#region Rule handling
		
		/// <summary>
		/// Rebuilds every row from RuleList, so the grid order always matches the list order.
		/// </summary>
		private void FillGrid()
		{
			rulesGrid.SuspendLayout();

			rulesGrid.Rows.Clear();
            
			foreach (IExpressionText expr in RuleList)
			{
				AddRuleToGrid(expr);
			}			
			rulesGrid.ResumeLayout();
			
		}
		
		/// <summary>
		/// Appends a row, fills its cells, makes the rule current unless a refresh is under way,
		/// records its error and tags the row with the rule.
		/// </summary>
		private void AddRuleToGrid(IExpressionText rule)
		{
			rulesGrid.Rows.Add();
			RefreshRow(rulesGrid.Rows[rulesGrid.Rows.Count -1],rule);
			if (!_ModifiedByRefresh)
				CurrentRule = rule;
			
			AssignError(rulesGrid.Rows[(rulesGrid.Rows.Count - 1)],rule);
			rulesGrid.Rows[(rulesGrid.Rows.Count - 1)].Tag = rule;
			_Counter++;
		}
		
		private void SetSelectedRow(int index)
		{
			// Indexes outside the grid are ignored, so an empty grid is harmless.
			if (index < 0 || index >= rulesGrid.Rows.Count) return;

			rulesGrid.Rows[index].Selected = true;
		}
		
		private void SetDefaultRuleAsCurrent(int index)
		{
			// With no rules, only the expression box is cleaned; CurrentRule keeps its previous
			// value.
			if (RuleList.Count == 0)
			{
				expressionBox.Clean();
				return;
			}

			SetSelectedRow(index);
			// Assumes index is valid for RuleList whenever the list is not empty.
			CurrentRule = (IExpressionText)RuleList[index];
			
		}
		
        /// <summary>
        /// Does a linear search matching the row Tag by reference. It returns null for a null rule
        /// or for a rule with no row.
        /// </summary>
        protected DataGridViewRow GetRow(IExpressionText dataflowRouterCondition)
		{
			if (dataflowRouterCondition == null)
				return null;
			
			foreach(DataGridViewRow row in rulesGrid.Rows)
			{
				if(row.Tag as IExpressionText == dataflowRouterCondition)
					return row;
			}
			return null;
		}

		protected void RefreshRow(IExpressionText dataflowRouterCondition)
		{
			var row = GetRow(dataflowRouterCondition);
			RefreshRow(row, dataflowRouterCondition);
		}

		/// <summary>
		/// Values are written before errors, so AssignError always sees the current expression and
		/// description.
		/// </summary>
		protected virtual void RefreshRow(DataGridViewRow row, IExpressionText rule)
		{
			RefreshRowValues(row, rule);
			AssignError(row, rule);
		}

		protected virtual void RefreshRowValues(DataGridViewRow row, IExpressionText rule)
		{
			// A null row means the rule has no row in the grid, so there is nothing to update.
			if (row == null)
			{
				return;
			}

			row.Cells[GetExpressionColumn().Index].Value = rule.ExpressionText;
			row.Cells[GetDescriptionColumn().Index].Value = rule.Description;
			// Suppresses the toggle handler only for this single cell write.
			modifiedbyclick = false;
			((DataGridViewCheckBoxCell) row.Cells[GetActiveColumn().Index]).Value = rule.IsActive;
			modifiedbyclick = true;
			
			
			// Expression and description cells are read-only, so those values change only through
			// the detail panel; the Active cell stays editable.
			row.Cells[GetExpressionColumn().Index].ReadOnly = true;
			row.Cells[GetDescriptionColumn().Index].ReadOnly = true;
		}
		
		/// <summary>
		/// Derived classes return their grid columns here, and the cell writes in RefreshRowValues
		/// index by them.
		/// </summary>
		protected virtual DataGridViewColumn GetExpressionColumn()
		{
            throw new NotImplementedException(Localizable.Messages.ThisMethodMustBeImplementedByTheDerivedClass.Text);
		}
		
		protected virtual DataGridViewColumn GetDescriptionColumn()
		{
            throw new NotImplementedException(Localizable.Messages.ThisMethodMustBeImplementedByTheDerivedClass.Text);
		}

		protected virtual DataGridViewColumn GetActiveColumn()
		{
            throw new NotImplementedException(Localizable.Messages.ThisMethodMustBeImplementedByTheDerivedClass.Text);
		}

		private void AssignError(DataGridViewRow row, IExpressionText rule)
		{
			if (row == null) 
				return;

			// The error is cleared first, so a rule that now compiles loses its old message.
			row.ErrorText = string.Empty;

			// A blank expression or a missing interpreter skips both compiling and the name check,
			// leaving the row without an error.
			if (Interpreter == null || string.IsNullOrWhiteSpace(rule.ExpressionText))
				return;

			try
			{
				// The expression is compiled before the name is checked, so a compile error hides
				// a name error on the same row.
				Interpreter.Compile(rule.ExpressionText, false);
				ValidateName(rule);
			}
			catch (TranslationException tex)
			{
				row.ErrorText = tex.Message;
			}
            catch (Selmerel.Parser.LangException lex)
            {
                // Parser errors report the message from LangErrorInfo, not the exception's own
                // message.
                row.ErrorText = lex.LangErrorInfo.Message;
            }
        }

		private void AssignError(DataGridViewRow row)
		{
			if (Interpreter != null)
				row.ErrorText = expressionBox.CompileErrorMessage;
		}
		
		/// <summary>
		/// A null rule passes. Example: if the map holds "Rule1" for rule A and rule B is renamed
		/// "Rule1", the entry is not B, so this throws; A keeping "Rule1" passes.
		/// </summary>
		private void ValidateName(IExpressionText rule)
		{
			if (rule == null)
				return;

			if (string.IsNullOrEmpty(rule.Description))
			{
                throw new TranslationException(Localizable.Messages.ConditionNameCannotBeEmpty.Text, null);
			}

			if (_NameHash != null)
			{
				if (_NameHash.Contains(rule.Description) && (_NameHash[rule.Description] as IExpressionText) != rule)
				{
                    throw new TranslationException(Localizable.Messages.ConditionNameWasUsedPreviouslyForAnotherCondition.Text, null);
				}
								
			}
		}
		
	
		public virtual void RemoveRule()
		{
			if (CurrentRule == null)
				return;

			// Reads the selected row before removing it and assumes a row is selected.
			int index = rulesGrid.SelectedRows[0].Index;
			RuleList.Remove(CurrentRule);
            SetNameCollectionHash();
			rulesGrid.Rows.Remove(rulesGrid.SelectedRows[0]);


            // Selects the row above the removed one, or the first row: removing index 3 selects 2,
            // and removing index 0 selects 0.
            SetDefaultRuleAsCurrent((index < 1) ? 0 : index - 1);
			RefreshDetails();
		}

		public virtual void AddRule()
		{
			IExpressionText r = CreateRule();
		
			// A null result from CreateRule cancels the add.
			if (r == null)
				return;

			// The name is derived before the rule is added to the list, and the map is rebuilt
			// afterwards so the new name is indexed.
			r.Description = GetNextRuleName();
			RuleList.Add(r);
            SetNameCollectionHash();
	        AddRuleToGrid(r);
			SetSelectedRow(rulesGrid.Rows.Count -1);
		    // Assigned again after AddRuleToGrid has tagged the row, so that RefreshDetails finds
		    // the row and enables the detail controls.
		    CurrentRule = r;
			textBoxConditionName.SelectAll();
			textBoxConditionName.Focus();
            ((DataGridViewCheckBoxCell)rulesGrid.Rows[rulesGrid.Rows.Count - 1].Cells[GetActiveColumn().Index]).Value = true;
        }

		
		public virtual void MoveToPreviousRule()
		{
			// With no selection, the default of 1 moves the selection to row 0. Callers check
			// CanMoveToPreviousRule first.
			int index = 1;
			
			if (rulesGrid.SelectedRows.Count > 0)
			{
				index = rulesGrid.SelectedRows[0].Index;
			}

			rulesGrid.Rows[--index].Selected = true;
		}

		public virtual void MoveToNextRule()
		{
			// With no selection, the default of -1 moves the selection to row 0.
			int index = -1;
			
			if (rulesGrid.SelectedRows.Count > 0)
			{
				index = rulesGrid.SelectedRows[0].Index;
			}

			rulesGrid.Rows[++index].Selected = true;
		}

		protected virtual IExpressionText CreateRule()
		{
            throw new NotImplementedException(Localizable.Messages.YouMustImplementThisMethodInTheDerivedClass.Text);
		}
		
		protected virtual string GetNextRuleName()
		{
			// Numbers from the list size: with two rules the next name is "Rule3".
			int index = RuleList.Count + 1;
	
			return "Rule" + index.ToString();
		}

		public void MoveRuleUp()
		{
			MoveRule(true);
		}

		public void MoveRuleDown()
		{
			MoveRule(false);
		}
		
		/// <summary>
		/// Swaps the current rule with its neighbour in RuleList, rebuilds the grid and selects the
		/// new position. Example: moving up from index 2 swaps entries 2 and 1 and selects row 1.
		/// The flag stays raised for the whole body so that the rebuild and reselection do not
		/// change CurrentRule, and the finally block clears it even on early returns.
		/// </summary>
		private void MoveRule(bool up)
		{
			try
			{
				_ModifiedByRefresh = true;
				if(CurrentRule == null)
					return;

				int index = RuleList.IndexOf(CurrentRule);

				int newIndex;
				if (up)
				{
					if (index == 0)
						return;

					newIndex = index -1;
				}
				else
				{
					if (index == RuleList.Count - 1)
						return;

					newIndex = index + 1;
				}
			
				if (newIndex < 0) return;

				IExpressionText nxtRule = (IExpressionText)RuleList[newIndex];
				RuleList[newIndex] = CurrentRule;
				RuleList[index] = nxtRule;

				FillGrid();

				SetSelectedRow(newIndex);
			}
			finally
			{
				_ModifiedByRefresh = false;
			}
		}
		#endregion

		/// <summary>
		/// Replaces the designer texts with localized ones, including the label that
		/// ExpressionDescriptionNameLabel can change later.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			groupBoxExpression.Text = Localizable.Controls.ConditionControlBase_groupBoxExpression_Text;
			checkBoxActive.Text = Localizable.Controls.ConditionControlBase_checkBoxActive_Text;
			label1.Text = Localizable.Controls.ConditionControlBase_label1_Text;
			toolBar.Text = Localizable.Controls.ConditionControlBase_toolBar_Text;
		}
        #region Dispose
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxExpression = new System.Windows.Forms.GroupBox();
			this.expressionBox = new Selmerel.WindowsControls.ExpressionBox();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.checkBoxActive = new System.Windows.Forms.CheckBox();
			this.textBoxConditionName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.toolBar = new Selmerel.IDE.SelmerelToolbar();
			this.groupBoxExpression.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxExpression
			// 
			this.groupBoxExpression.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxExpression.Controls.Add(this.expressionBox);
			this.groupBoxExpression.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBoxExpression.Location = new System.Drawing.Point(0, 63);
			this.groupBoxExpression.Name = "groupBoxExpression";
			this.groupBoxExpression.Size = new System.Drawing.Size(566, 105);
			this.groupBoxExpression.TabIndex = 8;
			this.groupBoxExpression.TabStop = false;
			this.groupBoxExpression.Text = "When the following condition holds:";
			// 
			// expressionBox
			// 
			this.expressionBox.AllowEmptyExpression = false;
			this.expressionBox.AllowSkinning = true;
			this.expressionBox.ApplyControlFormatting = false;
			this.expressionBox.AutoScroll = true;
			this.expressionBox.BackColor = System.Drawing.SystemColors.Window;
			this.expressionBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.expressionBox.IncludeAggregateFunctions = false;
			this.expressionBox.IsBoolean = false;
			this.expressionBox.Location = new System.Drawing.Point(3, 16);
			this.expressionBox.Margin = new System.Windows.Forms.Padding(4);
			this.expressionBox.MultiLine = true;
			this.expressionBox.Name = "expressionBox";
			this.expressionBox.ReturnType = null;
			this.expressionBox.ShowChildNodes = true;
			this.expressionBox.Size = new System.Drawing.Size(560, 86);
			this.expressionBox.TabIndex = 11;
			// 
			// splitContainer
			// 
			this.splitContainer.BackColor = System.Drawing.SystemColors.Window;
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.Location = new System.Drawing.Point(0, 0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.BackColor = System.Drawing.SystemColors.Window;
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
			this.splitContainer.Panel2.Controls.Add(this.checkBoxActive);
			this.splitContainer.Panel2.Controls.Add(this.textBoxConditionName);
			this.splitContainer.Panel2.Controls.Add(this.label1);
			this.splitContainer.Panel2.Controls.Add(this.toolBar);
			this.splitContainer.Panel2.Controls.Add(this.groupBoxExpression);
			this.splitContainer.Size = new System.Drawing.Size(566, 339);
			this.splitContainer.SplitterDistance = 167;
			this.splitContainer.TabIndex = 9;
			// 
			// checkBoxActive
			// 
			this.checkBoxActive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.checkBoxActive.AutoEllipsis = true;
			this.checkBoxActive.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxActive.Location = new System.Drawing.Point(507, 40);
			this.checkBoxActive.Name = "checkBoxActive";
			this.checkBoxActive.Size = new System.Drawing.Size(56, 17);
			this.checkBoxActive.TabIndex = 11;
			this.checkBoxActive.Text = "Active";
			this.checkBoxActive.UseVisualStyleBackColor = false;
			// 
			// textBoxConditionName
			// 
			this.textBoxConditionName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxConditionName.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxConditionName.Location = new System.Drawing.Point(92, 38);
			this.textBoxConditionName.Name = "textBoxConditionName";
			this.textBoxConditionName.Size = new System.Drawing.Size(409, 20);
			this.textBoxConditionName.TabIndex = 10;
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(3, 41);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(83, 17);
			this.label1.TabIndex = 9;
			this.label1.Text = "Description:";
			// 
			// toolBar
			// 
			this.toolBar.BackColor = System.Drawing.SystemColors.Window;
			this.toolBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.Size = new System.Drawing.Size(566, 30);
			this.toolBar.TabIndex = 2;
			this.toolBar.Text = "toolBar1";
			// 
			// ConditionControlBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "ConditionControlBase";
			this.Size = new System.Drawing.Size(566, 339);
			this.groupBoxExpression.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
