/*
 * Shows a UserControlExpressionBuilder inside an OK/Cancel dialog and exposes its settings as
 * pass-through properties. Callers such as ExpressionBox set up the builder before ShowDialog and
 * read Expression afterwards. The dialog has a minimum size of 600 by 500. When it closes, it
 * stores its width and height in the user context under two keys, and callers read these back to
 * size the next dialog.
 */
using Selmerel.Localization;
using Selmerel.RulesEngine;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Summary description for ExpressionBuilderForm.
	/// </summary>
	public class ExpressionBuilderForm : OKCancelDialogForm
	{
		private System.ComponentModel.IContainer components;
    private UserControlExpressionBuilder userControlExpressionBuilder;
    /// <summary>
    /// The size keys come from localized strings; any caller that reads the stored size must use
    /// these same fields.
    /// </summary>
    public readonly string _ExpressionBuilderFormWidth = Localizable.Strings.ExpressionBuilderFormWidth;
    public readonly string _ExpressionBuilderFormHeight = Localizable.Strings.ExpressionBuilderFormHeight;

    public ExpressionBuilderForm()
    {
      InitializeComponent();
      // Set after InitializeComponent because the setter writes into the builder, which must exist
      // first.
      this.ShowPushdownFunctionsCombo = true;
      this.MinimumSize = new Size(600, 500);
    }

    public string CompileError
    {
      get { return userControlExpressionBuilder.CompileError; }
      set { userControlExpressionBuilder.CompileError = value; }
    }

    /// <summary>
    /// Write-only, like NetInterpreter: values go straight into the builder and cannot be read back
    /// from the form.
    /// </summary>
    public bool IsBoolean
    {
      set { this.userControlExpressionBuilder.IsBoolean = value; }
    }

    public bool ShowPushdownFunctionsCombo
    {
      set { this.userControlExpressionBuilder.ShowPushdownFunctionsCombo = value; }
    }

    public bool ShowChildNodes
    {
      get { return this.userControlExpressionBuilder.ShowChildNodes; }
      set { this.userControlExpressionBuilder.ShowChildNodes = value; }
    }
    public NetInterpreter NetInterpreter
    {
      set { userControlExpressionBuilder.Interpreter = value; }
    }

    public bool ShowRuntimeError
    {
      get
      {
        return this.userControlExpressionBuilder.ShowRuntimeError;
      }
      set
      {
        this.userControlExpressionBuilder.ShowRuntimeError = value;
      }
    }

    public string Expression
    {
      get { return this.userControlExpressionBuilder.Expression; }
      set { this.userControlExpressionBuilder.Expression = value; } 
    }

    public CompileStatus CompileStatus
    {
      get { return this.userControlExpressionBuilder.CompileStatus; }
      set { this.userControlExpressionBuilder.CompileStatus = value; }
    }

    public bool IncludeAggregateFunctions
    {
      get { return this.userControlExpressionBuilder.IncludeAggregateFunctions; }
      set { this.userControlExpressionBuilder.IncludeAggregateFunctions = value; }
    }

    public Type ReturnType
    {
      get { return this.userControlExpressionBuilder.ReturnType; }
      set { this.userControlExpressionBuilder.ReturnType = value; }
    }

    public bool IsInterpolated
    {
      get { return this.userControlExpressionBuilder.IsInterpolated; }
      set { this.userControlExpressionBuilder.IsInterpolated = value; }
    }

    protected override void LocalizeStrings()
    {
      base.LocalizeStrings();

      this.bitmapButtonOK.Text = Localizable.Controls.ExpressionBuilderForm_bitmapButtonOK_Text;

      this.bitmapButtonCancel.Text = Localizable.Controls.ExpressionBuilderForm_bitmapButtonCancel_Text;

      this.Text = Localizable.Controls.ExpressionBuilderForm_Text;
    }

    /// <summary>
    /// Runs on every close, whatever the dialog result, so a cancelled dialog still records its
    /// size; it removes itself first, so the save happens once per form instance.
    /// </summary>
    void ExpressionBuilderForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      var form = (ExpressionBuilderForm)sender;
      form.FormClosing -= ExpressionBuilderForm_FormClosing;
      // Width and Height are saved as ints, which ExpressionBox reads back with typeof(int) and
      // unboxes.
      Core.JaldaLinContext.UserContext.SerializeAndDeposit(_ExpressionBuilderFormWidth, form.Width);
      Core.JaldaLinContext.UserContext.SerializeAndDeposit(_ExpressionBuilderFormHeight, form.Height);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.userControlExpressionBuilder = new Selmerel.WindowsControls.UserControlExpressionBuilder();
      this.SuspendLayout();
      // 
      // userControlExpressionBuilder
      // 
      this.userControlExpressionBuilder.AllowSkinning = true;
      this.userControlExpressionBuilder.BackColor = SystemColors.Window;
      this.userControlExpressionBuilder.CompileError = "";
      this.userControlExpressionBuilder.CompileStatus = Selmerel.WindowsControls.CompileStatus.Compiled;
      this.userControlExpressionBuilder.Dock = DockStyle.Fill;
      this.userControlExpressionBuilder.Expression = "";
      this.userControlExpressionBuilder.IncludeAggregateFunctions = false;
      this.userControlExpressionBuilder.Interpreter = null;
      this.userControlExpressionBuilder.Location = new Point(0, 0);
      this.userControlExpressionBuilder.Name = "userControlExpressionBuilder";
      this.userControlExpressionBuilder.ReturnType = null;
      this.userControlExpressionBuilder.ShowRuntimeError = true;
      this.userControlExpressionBuilder.Size = new Size(597, 416);
      this.userControlExpressionBuilder.TabIndex = 0;
      // 
      // ExpressionBuilderForm
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(597, 439);
      this.panelBody.Controls.Add(this.userControlExpressionBuilder);
      this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
      this.MaximizeBox = false;
      this.Name = "ExpressionBuilderForm";
      this.helpProvider.SetShowHelp(this, true);
      this.Text = "Expression Builder";
      this.FormClosing += ExpressionBuilderForm_FormClosing;
      this.ResumeLayout(false);

		}
		#endregion
	}
}
