/*
 * Wraps a single-line, interpolated ExpressionEditor that fills the whole control, with no builder
 * button and no close button. It forwards an interpreter to the editor, reports each editor
 * modification as TextChanged followed by ExpressionChanged, and reports the editor losing focus
 * as LostFocus.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using System;
using System.Windows.Forms;


namespace Selmerel.WindowsControls
{
	public class ExpressionBoxParams : BaseUserControl, ICleanable
	{
    #region Members

    /// <summary>
    /// This member holds a reference to the rule interpreter that is to be used
    /// in the rule editor.
    /// </summary>
    private NetInterpreter _Interpreter;

    #endregion

    #region Events
    
    public event EventHandler ExpressionChanged;
    #endregion

    #region Properties

    public NetInterpreter Interpreter
    {
      get
      {
        return _Interpreter;
      }
      set
      {
        // Kept in the field and also pushed into the editor, so both hold the same interpreter.
        _Interpreter = value;
        this.ruleEditorText.Interpreter = this._Interpreter;
      }
    }
    #endregion

    #region Constructor / Destructor

    /// <summary> Constructor </summary>
    public ExpressionBoxParams()
      : base()
    {
      InitializeComponent();
 
      // Insert my events
      AddDelegates();
    }
    /// <summary>
    /// Sets the interpreter after InitializeComponent, which the setter needs because it writes
    /// into ruleEditorText; a null interpreter is simply stored.
    /// </summary>
    public ExpressionBoxParams(NetInterpreter interpreter)
      : base()
    {
      InitializeComponent();
      Interpreter = interpreter;
 
      // Insert my events
      AddDelegates();
    }

    #endregion

    #region Public Methods

    /// <summary> Cleaner for events! </summary>
    public void Clean()
    {
      CleanAll(this);
    }
		/// <summary>
		/// Focus on the control
		/// </summary>
		public void SetFocus() 
		{
			this.ruleEditorText.SetFocus();
		}

		/// <summary>
		/// Select the complete text
		/// </summary>
		public void SelectAll()
		{
			this.ruleEditorText.SelectAll();
		}
    #endregion

    #region Add Delegates
    /// <summary>
    /// Runs once from each constructor; calling it again would subscribe both handlers a second
    /// time.
    /// </summary>
    protected void AddDelegates()
    {
      this.ruleEditorText.DocumentModified += new EventHandler(ruleEditorText_DocumentModified);
      this.ruleEditorText.Leave += (RuleEditorText_LostFocus);
    }
    #endregion

    /// <summary>
    /// ExpressionChanged receives the editor as sender, not this control.
    /// </summary>
    private void ruleEditorText_DocumentModified(object sender, EventArgs e)
    {
      OnTextChanged(e);
      if (ExpressionChanged != null)
      {
        ExpressionChanged(sender, e);
      }
    }
    private void RuleEditorText_LostFocus(object sender, EventArgs e)
    {
      OnLostFocus(e);
    }
    public override string Text
    {
      get
      {
        return this.ruleEditorText.Text;
      }
      set
      {
        // Null is stored as an empty string.
        this.ruleEditorText.Text = value == null ? string.Empty : value;
      }
    }

    #region Designer Generated Code
    private System.ComponentModel.IContainer components;
    private Selmerel.WindowsControls.ExpressionEditor ruleEditorText;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.ruleEditorText = new Selmerel.WindowsControls.ExpressionEditor();
      this.SuspendLayout();
      // 
      // ruleEditorText
      // 
      this.ruleEditorText.AllowSkinning = true;
      this.ruleEditorText.BackColor = System.Drawing.SystemColors.Window;
      this.ruleEditorText.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ruleEditorText.IsModified = false;
      this.ruleEditorText.Location = new System.Drawing.Point(0, 0);
      this.ruleEditorText.Multiline = false;
      this.ruleEditorText.Name = "ruleEditorText";
      this.ruleEditorText.ParentOnly = false;
      this.ruleEditorText.SelectionStart = 0;
      this.ruleEditorText.ShowScrollBars = false;
      this.ruleEditorText.Size = new System.Drawing.Size(346, 34);
      this.ruleEditorText.TabIndex = 0;
      this.ruleEditorText.Wordwrap = false;
      this.ruleEditorText.IsInterpolated = true;
      // 
      // ExpressionBoxParams
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.ruleEditorText);
      this.Name = "ExpressionBoxParams";
      this.Size = new System.Drawing.Size(346, 34);
      this.ResumeLayout(false);

    }
    #endregion
  }



}
