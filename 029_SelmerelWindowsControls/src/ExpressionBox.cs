/*
 * Hosts an ExpressionEditor text area beside a button that opens ExpressionBuilderForm as a modal
 * dialog. The interpreter and interpolation flag set here are pushed into the editor at once,
 * while the builder gets a copy of the box's settings and text each time it opens. Edits in the
 * editor surface as this control's TextChanged and ExpressionChanged events, and leaving the
 * editor surfaces as LostFocus. The dialog's width and height are read from the user context under
 * keys that the form itself writes when it closes. Both constructors must run InitializeComponent
 * before anything touches ruleEditorText.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using System;
using System.Drawing;
using System.Windows.Forms;


namespace Selmerel.WindowsControls
{
  /// <summary>
  /// Derived classes can reach the editor through the protected ruleEditorText field and give the
  /// close button meaning by overriding Close.
  /// </summary>
  public class ExpressionBox : BaseUserControl, ICleanable
  {
    #region Members

    /// <summary>
    /// This member holds a reference to the rule interpreter that is to be used
    /// in the rule editor.
    /// </summary>
    private NetInterpreter _Interpreter;

    /// <summary>
    /// Both are read through properties that run Compile first; the status starts as NotCompiled
    /// and the message as empty.
    /// </summary>
    private string _CompileErrorMessage = string.Empty;
    private CompileStatus _CompileStatus = CompileStatus.NotCompiled;

    private bool isInterpolated;

    #endregion

    #region Public Properties

    /// <summary>
    /// Copied into the builder dialog each time it opens; a later change does not reach a dialog
    /// already shown.
    /// </summary>
    public bool ShowChildNodes { get; set; } = true;

    #endregion

    #region Constructor

    public ExpressionBox()
      : base()
    {
      InitializeComponent();

      // In design mode the editor events are left unwired, so the designer surface raises no
      // ExpressionChanged.
      if (DesignMode)
      {
        return;
      }

      AddDelegates();
    }

    public bool IsInterpolated
    {
      get => isInterpolated;
      // Writes both the local field and the editor, while the getter returns only the field, not
      // the editor's own value.
      set
      {
        isInterpolated = value;
        ruleEditorText.IsInterpolated = value;
      }
    }

    /// <summary>
    /// Same as the default constructor, but it requires an interpreter, which it passes on to the
    /// editor as the Interpreter setter does.
    /// </summary>
    public ExpressionBox(NetInterpreter interpreter)
      : base()
    {
      InitializeComponent();

      if (interpreter == null)
      {
        throw new ArgumentNullException("interpreter");
      }

      // Goes through the property setter so the editor gets the same interpreter; the setter
      // writes into ruleEditorText, which InitializeComponent created above.
      Interpreter = interpreter;

      AddDelegates();
    }


    #endregion

    #region Add Delegates

    /// <summary>
    /// Called once per constructor; a second call would subscribe each handler again, so each event
    /// would be raised twice per change.
    /// </summary>
    protected void AddDelegates()
    {
      ruleEditorText.DocumentModified += ruleEditorText_DocumentModified;
      ruleEditorText.Leave += RuleEditorText_LostFocus;
      buttonExpressionEditor.Click += bitmapButtonExpressionBuilder_Click;
    }
    #endregion

    #region Private Methods

    private void RuleEditorText_LostFocus(object sender, EventArgs e)
    {
      OnLostFocus(e);
    }
    /// <summary>
    /// Forwards each editor modification as TextChanged on this control and then as
    /// ExpressionChanged, whose sender is the editor rather than this box.
    /// </summary>
    private void ruleEditorText_DocumentModified(object sender, EventArgs e)
    {
      OnTextChanged(e);
      if (ExpressionChanged != null)
      {
        ExpressionChanged(sender, e);
      }
    }

    #endregion

    #region Events

    public event EventHandler ExpressionChanged;

    #endregion

    #region Properties

    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DesignerSerializationVisibility(
      System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public NetInterpreter Interpreter
    {
      get
      {
        return _Interpreter;
      }
      set
      {
        _Interpreter = value;
        ruleEditorText.Interpreter = value;
      }
    }

    /// <summary> If true, the expression box can only compile into a value boolean value </summary>
    public bool IsBoolean { get; set; }

    public bool MultiLine
    {
      get
      {
        return ruleEditorText.Multiline;
      }
      set
      {
        ruleEditorText.Multiline = value;
      }
    }

    public bool CloseButtonVisible
    {
      get
      {
        return buttonClose.Visible;
      }
      set
      {
        buttonClose.Visible = value;
      }
    }

    /// <summary>
    /// If true, empty expressions are allowed.
    /// </summary>
    public bool AllowEmptyExpression { get; set; }

    [System.ComponentModel.Browsable(false)]
    public CompileStatus CompileStatus
    {
      // Every read runs Compile before returning the stored status.
      get
      {
        Compile();
        return _CompileStatus;
      }
    }

    [System.ComponentModel.Browsable(false)]
    public string CompileErrorMessage
    {
      get
      {
        Compile();
        return _CompileErrorMessage;
      }
    }

    public override string Text
    {
      get
      {
        return ruleEditorText.Text;
      }
      set
      {
        // Null is stored as an empty string.
        ruleEditorText.Text = value == null ? string.Empty : value;
      }
    }

    public bool IncludeAggregateFunctions { get; set; }

    /// <summary>
    /// Returns return type of Expression if available.
    /// </summary>
    public Type ReturnType { get; set; }

    #endregion

    #region Public Methods

    /// <summary> Cleaner for events! </summary>
    public void Clean()
    {
      CleanAll(this);
    }

    #endregion

    #region Private Methods

    private void bitmapButtonExpressionBuilder_Click(object sender, EventArgs e)
    {
      CallExpressionBuilder();
    }


    private void ExpressionBox_Load(object sender, EventArgs e)
    {
    }

    private void ExpressionBox_EnabledChanged(object sender, EventArgs e)
    {
    }
    private void Compile()
    {
    }

    #region Public Methods

    public void SetFocus()
    {
      ruleEditorText.SetFocus();
    }

    public void SelectAll()
    {
      ruleEditorText.SelectAll();
    }

    public void CallExpressionBuilder()
    {
      // We will create a dialog box with a custom dialog that contains the UserControlExpressionBuilder
      ExpressionBuilderForm expressionBuilderForm = new ExpressionBuilderForm();
      // Copies the box's settings and current text into a new dialog; runtime errors are always
      // hidden here, overriding the form's designer default of true.
      expressionBuilderForm.IncludeAggregateFunctions = IncludeAggregateFunctions;
      expressionBuilderForm.ReturnType = ReturnType;
      expressionBuilderForm.IsBoolean = IsBoolean;
      expressionBuilderForm.IsInterpolated = IsInterpolated;
      expressionBuilderForm.ShowRuntimeError = false;

      expressionBuilderForm.StartPosition = FormStartPosition.CenterScreen;
      expressionBuilderForm.ShowChildNodes = ShowChildNodes;
      expressionBuilderForm.NetInterpreter = _Interpreter;
      expressionBuilderForm.Expression = Text;
      // Stored sizes are looked up under the form's own keys, which its FormClosing handler
      // writes, so the dialog reopens at the size it last closed with.
      int indexOfWidth = JaldaLinContext.UserContext.IndexOfDefault(expressionBuilderForm._ExpressionBuilderFormWidth);
      int indexOfHeight = JaldaLinContext.UserContext.IndexOfDefault(expressionBuilderForm._ExpressionBuilderFormHeight);
      // Each stays a boxed 0 when no size is stored; the form's MinimumSize of 600 by 500 then
      // raises it, so a first opening is at least 600 by 500.
      object width = 0;
      object height = 0;
      if (indexOfWidth > -1)
      {
        var data = JaldaLinContext.UserContext[indexOfWidth];
        width = JaldaLinContext.UserContext.RetrieveAndDeserialize(expressionBuilderForm._ExpressionBuilderFormWidth, typeof(int));
      }
      if (indexOfHeight > -1)
      {
        var data = JaldaLinContext.UserContext[indexOfHeight];
        height = JaldaLinContext.UserContext.RetrieveAndDeserialize(expressionBuilderForm._ExpressionBuilderFormHeight, typeof(int));
      }
      // The unboxing casts need each object to hold an int; any other stored type throws
      // InvalidCastException.
      expressionBuilderForm.Width = (int)width;
      expressionBuilderForm.Height = (int)height;
      // The editor text is replaced only when the dialog returns OK; a cancel keeps the old
      // expression, although the form still saves its size when it closes.
      if (expressionBuilderForm.ShowDialog(ParentForm) == DialogResult.OK)
      {
        ruleEditorText.Text = expressionBuilderForm.Expression;
      }
    }

    #endregion

    /// <summary>
    /// Each row pairs a source type with a target type it may widen to: Int32 to Double and Int64
    /// to Double.
    /// </summary>
    static Type[,] ConvertMatrix = new[,]{ { typeof(Int32), typeof(Double) },
      { typeof(Int64), typeof(Double) }
    };

    /// <summary>
    /// True for any source when the target is string, and otherwise only for a listed pair; for
    /// example, Int32 to Double gives true and Double to Int32 gives false.
    /// </summary>
    private bool CanConvertToType(Type fromType, Type toType)
    {
      if (toType == typeof(string)) return true;
      for (int i = 0; i < ConvertMatrix.GetLength(0); i++)
      {
        if (ConvertMatrix[i, 0] == fromType && ConvertMatrix[i, 1] == toType) return true;
      }
      return false;
    }

    /// <summary>
    /// Replaces the designer texts of the label and the builder button with localized strings after
    /// the base class has done its own localization.
    /// </summary>
    protected override void LocalizeStrings()
    {
      base.LocalizeStrings();

      this.labelElementName.Text = Localizable.Controls.ExpressionBox_labelElementName_Text;

      this.buttonExpressionEditor.Text = Localizable.Controls.ExpressionBox_buttonExpressionEditor_Text;
    }

    private void buttonClose_Click(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Empty here; the close button calls it and is hidden unless CloseButtonVisible is set, so
    /// derived controls supply what closing does.
    /// </summary>
    protected virtual void Close()
    {
    }
    #endregion

    #region Designer Generated Code
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button buttonExpressionEditor;
    public System.Windows.Forms.Label labelElementName;
    private System.Windows.Forms.Panel panel1;
    protected Selmerel.WindowsControls.ExpressionEditor ruleEditorText;
    private Selmerel.WindowsControls.BitmapButton buttonClose;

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
      this.labelElementName = new System.Windows.Forms.Label();
      this.buttonExpressionEditor = new System.Windows.Forms.Button();
      this.ruleEditorText = new Selmerel.WindowsControls.ExpressionEditor();
      this.panel1 = new System.Windows.Forms.Panel();
      this.buttonClose = new Selmerel.WindowsControls.BitmapButton();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelElementName
      // 
      this.labelElementName.BackColor = System.Drawing.SystemColors.Window;
      this.labelElementName.Location = new System.Drawing.Point(-111, 69);
      this.labelElementName.Name = "labelElementName";
      this.labelElementName.Size = new System.Drawing.Size(104, 17);
      this.labelElementName.TabIndex = 3;
      this.labelElementName.Text = "Element Name:";
      // 
      // buttonExpressionEditor
      // 
      this.buttonExpressionEditor.BackColor = System.Drawing.SystemColors.ButtonHighlight;
      this.buttonExpressionEditor.Location = new System.Drawing.Point(0, 0);
      this.buttonExpressionEditor.Name = "buttonExpressionEditor";
      this.buttonExpressionEditor.Size = new System.Drawing.Size(28, 21);
      this.buttonExpressionEditor.TabIndex = 7;
      this.buttonExpressionEditor.Text = "...";
      this.buttonExpressionEditor.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      this.buttonExpressionEditor.UseVisualStyleBackColor = false;
      // 
      // ruleEditorText
      // 
      this.ruleEditorText.AllowDrop = true;
      this.ruleEditorText.AllowSkinning = true;
      this.ruleEditorText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ruleEditorText.ApplyControlFormatting = false;
      this.ruleEditorText.AutoScroll = true;
      this.ruleEditorText.BackColor = System.Drawing.Color.White;
      this.ruleEditorText.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
      this.ruleEditorText.IsInterpolated = false;
      this.ruleEditorText.IsModified = false;
      this.ruleEditorText.Location = new System.Drawing.Point(29, 0);
      this.ruleEditorText.Margin = new System.Windows.Forms.Padding(1);
      this.ruleEditorText.Multiline = true;
      this.ruleEditorText.Name = "ruleEditorText";
      this.ruleEditorText.ParentOnly = false;
      this.ruleEditorText.SelectionStart = 0;
      this.ruleEditorText.ShowScrollBars = false;
      this.ruleEditorText.Size = new System.Drawing.Size(428, 176);
      this.ruleEditorText.TabIndex = 1;
      this.ruleEditorText.Wordwrap = true;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.buttonClose);
      this.panel1.Controls.Add(this.labelElementName);
      this.panel1.Controls.Add(this.ruleEditorText);
      this.panel1.Controls.Add(this.buttonExpressionEditor);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(459, 179);
      this.panel1.TabIndex = 8;
      // 
      // buttonClose
      // 
      this.buttonClose.BackColor = System.Drawing.SystemColors.ButtonHighlight;
      this.buttonClose.DisabledImage = "OKIcon";
      this.buttonClose.Image = "OKIcon";
      this.buttonClose.Location = new System.Drawing.Point(1, 24);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(28, 21);
      this.buttonClose.TabIndex = 8;
      this.buttonClose.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      this.buttonClose.UseVisualStyleBackColor = false;
      this.buttonClose.Visible = false;
      this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
      // 
      // ExpressionBox
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panel1);
      this.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
      this.Name = "ExpressionBox";
      this.Size = new System.Drawing.Size(459, 179);
      this.Load += new System.EventHandler(this.ExpressionBox_Load);
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

  }
}
