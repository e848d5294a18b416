/*
 * A WinForms control that lets the user edit, in one expression box, the text of the first filter
 * rule in a layout's reader options. Setting BaseLayout loads that rule's text, an interpreter and
 * the enabled state into the box. Text edits flow back: trimmed text replaces the first rule's
 * expression, empty text clears all rules, and text with no existing rule adds a new one. Clean
 * detaches the text handler.
 */
using System;
using Selmerel.Transfer;
using Selmerel.Core;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{

	public class SourceRecordFilter : BaseUserControl, ICleanable
	{
		private Selmerel.Transfer.BaseLayout _BaseLayout = null;
		/// <summary>
		/// Set only while RefreshView runs, so the TextChanged raised by assigning Text is not
		/// written back into the rules.
		/// </summary>
		private bool _Refreshing = false;
		private Selmerel.WindowsControls.ExpressionBox expressionEditorSourceFilter;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public SourceRecordFilter(): base()
		{
			InitializeComponent();
			expressionEditorSourceFilter.TextChanged += new EventHandler(expressionEditorSourceFilter_TextChanged);
		}

		public Selmerel.Transfer.BaseLayout BaseLayout{
			get
			{
				return _BaseLayout;
			}
			set
			{
				_BaseLayout = value;
				// When the new layout or its ReaderOptions is null, RefreshView returns early and
				// the box keeps its previous text.
				RefreshView();
			}
		}

		public Selmerel.Transfer.ReaderOptions Options
		{
			get
			{
				if (_BaseLayout == null)
					return null;

				return _BaseLayout.ReaderOptions;
			}
		}

		public void Clean()
		{
			if(expressionEditorSourceFilter != null)
			{
				expressionEditorSourceFilter.TextChanged -= new EventHandler(expressionEditorSourceFilter_TextChanged);
			}
		}

		private void RefreshView()
		{
			if (Options == null)
				return;

			_Refreshing = true;

			// Only the first rule is shown; any later rules are neither displayed nor edited here.
			if(Options.FilterRules.Count == 0)
				expressionEditorSourceFilter.Text = string.Empty;
			else
				expressionEditorSourceFilter.Text = Options.FilterRules[0].ExpressionText;

			expressionEditorSourceFilter.Interpreter = BaseLayout.CreateValidationRulesInterpreter() ;
			// Editing stays disabled until the layout has Meta.
			expressionEditorSourceFilter.Enabled = (BaseLayout.Meta != null);
			_Refreshing = false;
		}

        private void expressionEditorSourceFilter_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing || BaseLayout == null)
				return;
            
			string newText = expressionEditorSourceFilter.Text;
            
			if(!string.IsNullOrEmpty(newText))
				newText = newText.Trim();

			// For example, "  " trims to empty and clears every rule, so the count check below
			// finds none and nothing is added.
			if(string.IsNullOrEmpty(newText))
				Options.FilterRules.Clear();

			if(Options.FilterRules.Count > 0)
				Options.FilterRules[0].ExpressionText = newText;
            else
            {
                if(!String.IsNullOrEmpty(newText))
                {
                    ValidationRule rule = new ValidationRule(newText, string.Empty, string.Empty);
                    Options.FilterRules.Add(rule);
                }
            }
        }
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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


		#region Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.expressionEditorSourceFilter = new Selmerel.WindowsControls.ExpressionBox();
            this.SuspendLayout();
            // 
            // expressionEditorSourceFilter
            // 
            this.expressionEditorSourceFilter.AllowEmptyExpression = false;
            this.expressionEditorSourceFilter.AllowSkinning = true;
            this.expressionEditorSourceFilter.BackColor = System.Drawing.SystemColors.Window;
            this.expressionEditorSourceFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.expressionEditorSourceFilter.Enabled = false;
            this.expressionEditorSourceFilter.IncludeAggregateFunctions = false;
            this.expressionEditorSourceFilter.IsBoolean = false;
            this.expressionEditorSourceFilter.Location = new System.Drawing.Point(0, 0);
            this.expressionEditorSourceFilter.MultiLine = true;
            this.expressionEditorSourceFilter.Name = "expressionEditorSourceFilter";
            this.expressionEditorSourceFilter.ReturnType = null;
            this.expressionEditorSourceFilter.Size = new System.Drawing.Size(506, 130);
            this.expressionEditorSourceFilter.TabIndex = 2;
            // 
            // SourceRecordFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.expressionEditorSourceFilter);
            this.Name = "SourceRecordFilter";
            this.Size = new System.Drawing.Size(506, 130);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
