/*
 * An expression entry box that wraps a rule editor with a builder button and a close button. Its
 * constructors build the XAML, set editor defaults and then hook the editor's modified, focus and
 * text-input events, re-raising them as this control's own events. Most properties forward
 * straight to the editor or the buttons, and the Interpreter and IsInterpolated setters copy their
 * value into ruleEditorText as well as a local field. The builder button opens a modal
 * ExpressionBuilderWindow seeded with the current settings and text; a confirmed result replaces
 * the editor text and calls the overridable Close. Width can be bound to the root element through
 * WidthConverter with different parameters depending on focus style.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using Application = System.Windows.Application;

namespace Selmerel.WindowsControls;

public partial class ExpressionBoxWPF
{
    /// <summary>
    /// Backing field for Interpreter; it is also passed to the builder window as its
    /// NetInterpreter.
    /// </summary>
    private NetInterpreter _Interpreter;

    /// ----------------------------------------------------------------------------------------------
    /// <summary>
    /// Calls the ExpressionBuilderWindow to show an interface for creating complex expressions, which usually serves as a criterion for validations.
    /// </summary>
    /// ----------------------------------------------------------------------------------------------
    protected virtual void CallExpressionBuilderWPF()
    {
        // On Mac the dialog owner is the last visible BaseWindowWpf, which is null when none is
        // visible; elsewhere the main window is used.
        var focusedWindow = Application.Current.Windows.OfType<BaseWindowWpf>().LastOrDefault(w => w.IsVisible);

        var form = new ExpressionBuilderWindow
        {
            IncludeAggregateFunctions = IncludeAggregateFunctions,
            ReturnType = ReturnType,
            IsBoolean = IsBoolean,
            IsInterpolated = IsInterpolated,
            ShowRuntimeError = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ShowChildNodes = ShowChildNodes,
            NetInterpreter = _Interpreter,
            Expression = Text,
            Owner = JaldaLinContext.IsMac ? focusedWindow : Application.Current.MainWindow
        };

        // ShowDialog blocks until the builder closes, so the result check below runs only after
        // the user is done.
        form.ShowDialog();

        // DialogResult is a nullable bool; only an explicit true copies the expression back, so a
        // cancelled or dismissed window leaves the text as it was.
        if (form.DialogResult == true)
        {
            ruleEditorText.Text = form.Expression;
            Close();
        }
    }

    private void ButtonClose_Click(object sender, ExecuteRoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Empty here; derived classes override it to react to the close button and to a confirmed
    /// builder result.
    /// </summary>
    protected virtual void Close()
    {

    }

    private void PanelBackground_Click(object sender, EventArgs eventArgs)
    {

    }

    /// <summary>
    /// Defaults to true and is passed on to each builder window this control opens.
    /// </summary>
    public bool ShowChildNodes { get; set; } = true;

    /// <summary>
    /// InitializeComponent must run first because InitializeEditor and AddDelegates use the named
    /// XAML elements it creates.
    /// </summary>
    public ExpressionBoxWPF()
    {
        InitializeComponent();
        InitializeEditor();
        AddDelegates();
    }

    /// <summary>
    /// Editor defaults set in code, not in XAML; word wrap on and multiline on until
    /// StretchRuleEditorHorizontally turns wrap off.
    /// </summary>
    private void InitializeEditor()
    {
        ruleEditorText.AllowDrop = true;
        ruleEditorText.AllowSkinning = true;
        ruleEditorText.ApplyControlFormatting = false;
        ruleEditorText.IsInterpolated = false;
        ruleEditorText.IsModified = false;
        ruleEditorText.Multiline = true;
        ruleEditorText.ParentOnly = true;
        ruleEditorText.SelectionStart = 0;
        ruleEditorText.TabIndex = 1;
        ruleEditorText.Wordwrap = true;
    }

    /// <summary>
    /// Moves the editor to grid column 0 and the button panel to column 1, with a 10-unit left
    /// margin on the builder button.
    /// </summary>
    public void ChangeExpressionView()
    {
        Grid.SetColumn(ruleEditorText, 0);
        Grid.SetColumn(expButtonPanel, 1);
        buttonExpressionEditor.Margin = new Thickness(10, 0, 0, 0);
    }

    private readonly string _CompileErrorMessage = string.Empty;
    public void SetRuleEditorHeightandWidth(double height, double width)
    {
        ruleEditorText.Width = width;
        ruleEditorText.Height = height;
    }

    /// <summary>
    /// Width follows root.ActualWidth through the WidthConverter resource; calling it again
    /// replaces the earlier width binding on the editor.
    /// </summary>
    private void SetConverterBinding(int converterParameter)
    {
        Binding widthBinding = new Binding("ActualWidth")
        {
            Source = root,
            Converter = (WidthConverter)Resources["WidthConverter"],
            ConverterParameter = converterParameter,
            Mode = BindingMode.OneWay
        };

        ruleEditorText.SetBinding(WidthProperty, widthBinding);
    }

    /// <summary>
    /// Binds with parameter 40 first and then rebinds with 0, so the final width binding uses
    /// parameter 0.
    /// </summary>
    public void StretchRuleEditorHorizontallyUnFocused(int height)
    {
        StretchRuleEditorHorizontally(height);
        SetConverterBinding(0);
    }

    public void StretchRuleEditorHorizontally(int height)
    {
        SetRuleEditorHeight(height);
        SetConverterBinding(40);
    }

    /// <summary>
    /// Stretching the editor horizontally also turns word wrap off, so long lines stay on one line.
    /// </summary>
    private void SetRuleEditorHeight(int height)
    {
        ruleEditorText.HorizontalAlignment = HorizontalAlignment.Stretch;
        ruleEditorText.Height = height;
        ruleEditorText.Wordwrap = false;
    }

    private readonly CompileStatus _CompileStatus = CompileStatus.NotCompiled;
    private bool _IsInterpolated;
    public bool IsInterpolated
    {
        get
        {
            return _IsInterpolated;
        }

        set
        {
            _IsInterpolated = value;
            ruleEditorText.IsInterpolated = value;
        }
    }

    /// <summary>
    /// Throws ArgumentNullException for a null interpreter, before any event handlers are attached.
    /// </summary>
    public ExpressionBoxWPF(NetInterpreter interpreter)
    {
        InitializeComponent();
        InitializeEditor();

        // The property setter passes the interpreter on to ruleEditorText.
        Interpreter = interpreter ?? throw new ArgumentNullException(nameof(interpreter));

        AddDelegates();
    }

    /// <summary>
    /// Both constructors call this exactly once; calling it again would attach each handler a
    /// second time.
    /// </summary>
    private void AddDelegates()
    {
        ruleEditorText.DocumentModified += RuleEditorText_DocumentModified;
        ruleEditorText.GotFocus += RuleEditorText_Enter;
        ruleEditorText.LostFocus += RuleEditorText_LostFocus;
        buttonExpressionEditor.Click += BitmapButtonExpressionBuilder_Click;
        root.MouseDown += PanelBackground_Click;
        ruleEditorText.TextInput += RuleEditorText_TextInput;
    }

    private void RuleEditorText_TextInput(object sender, TextCompositionEventArgs e)
    {
        ExpressionBoxTextChanged?.Invoke(sender, e);
    }

    private void RuleEditorText_Enter(object sender, RoutedEventArgs eventArgs)
    {
        // Raises the control's own GotFocus handling first, then the ExpressionBoxFocused event
        // with this control as sender.
        OnGotFocus(eventArgs);

        if (ExpressionBoxFocused == null) return;

        ExpressionBoxFocused(this, eventArgs);
    }

    private void RuleEditorText_LostFocus(object sender, RoutedEventArgs eventArgs)
    {
        OnLostFocus(eventArgs);

        if (ExpressionBoxLostFocused == null) return;

        ExpressionBoxLostFocused(this, eventArgs);
    }

    /// <summary>
    /// ExpressionChanged is raised with the editor as sender, unlike the focus events, which pass
    /// this control.
    /// </summary>
    private void RuleEditorText_DocumentModified(object sender, EventArgs eventArgs)
    {
        OnTextInput(eventArgs as TextCompositionEventArgs);

        if (ExpressionChanged == null) return;

        ExpressionChanged(sender, eventArgs);
    }

    /// <summary>
    /// Each row is a from/to pair of types accepted by CanConvertToType: int to double and long to
    /// double.
    /// </summary>
    private static readonly Type[,] ConvertMatrix = {{typeof(int),typeof(double)},
                                                   {typeof(long),typeof(double)}};

    public event EventHandler ExpressionChanged;

    public event EventHandler ExpressionBoxFocused;

    public event EventHandler ExpressionBoxLostFocused;

    public event TextCompositionEventHandler ExpressionBoxTextChanged;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

    public Visibility CloseButtonVisible
    {
        get
        {
            return buttonClose.Visibility;
        }
        set
        {
            buttonClose.Visibility = value;
        }
    }

    public Visibility ExpressionEditorButtonVisible
    {
        get
        {
            return buttonExpressionEditor.Visibility;
        }
        set
        {
            buttonExpressionEditor.Visibility = value;
        }
    }

    public bool AllowEmptyExpression { get; set; }

    [Browsable(false)]
    public CompileStatus CompileStatus => _CompileStatus;

    [Browsable(false)]
    public string CompileErrorMessage => _CompileErrorMessage;

    /// <summary>
    /// Assigning null stores an empty string in the editor, so reading Text after that gives ""
    /// rather than null.
    /// </summary>
    public string Text
    {
        get
        {
            return ruleEditorText.Text;
        }
        set
        {
            ruleEditorText.Text = value ?? string.Empty;
        }
    }

    public bool IncludeAggregateFunctions { get; set; }

    public Type ReturnType { get; set; }

    /// <summary>
    /// Reads as false and ignores writes while ruleEditorText or its editor is null, for example
    /// before the template exists.
    /// </summary>
    public bool AcceptsTab
    {
        get => ruleEditorText?.editor?.AcceptsTab == true;
        set
        {
            if (ruleEditorText?.editor == null)
                return;

            ruleEditorText.editor.AcceptsTab = value;
        }
    }

    public void Clean()
    {
        CleanAll(this);
    }

    private void BitmapButtonExpressionBuilder_Click(object sender, EventArgs e)
    {
        CallExpressionBuilderWPF();
    }

    private void ExpressionBox_Load(object sender, EventArgs e)
    {
    }

    public void SetFocus()
    {
        ruleEditorText.SetFocus();
    }

    public void SelectAll()
    {
        ruleEditorText.SelectAll();
    }

    /// <summary>
    /// Any type converts to string; otherwise the pair must match a ConvertMatrix row, so (int,
    /// double) is true and (double, int) is false.
    /// </summary>
    private bool CanConvertToType(Type fromType, Type toType)
    {
        if (toType == typeof(string))
            return true;

        for (var i = 0; i < ConvertMatrix.GetLength(0); i++)
        {
            if (ConvertMatrix[i, 0] != fromType || ConvertMatrix[i, 1] != toType)
                continue;

            return true;
        }

        return false;
    }

    public bool HasFocusOnButton()
    {
        // This reports whether the button currently has keyboard focus; it takes it before the
        // editor's LostFocus is raised, while IsFocused is set only after.
        return buttonExpressionEditor.IsKeyboardFocused;
    }

    /// <summary>
    /// The builder button label comes from the localized resources and is reapplied whenever the
    /// strings are relocalized.
    /// </summary>
    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        buttonExpressionEditor.Content =
            Localizable.Controls.ExpressionBox_buttonExpressionEditor_Text;
    }
}
