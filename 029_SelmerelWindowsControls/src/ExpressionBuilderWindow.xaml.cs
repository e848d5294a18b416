/*
 * The modal window that hosts the expression-builder user control. Its constructor sets defaults
 * on the inner control, such as no aggregate functions, no interpreter, no return type and runtime
 * errors shown. A caller's object initializer runs after the constructor and can then override
 * those values. Almost every property passes straight through to userControlExpressionBuilder, and
 * several of them can only be set. On closing, the window stores its width and height in the user
 * context under the two localized key strings.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls;

public partial class ExpressionBuilderWindow
{
    /// <summary>
    /// The window offers no minimise button.
    /// </summary>
    public override bool ShowMinimiseButton => false;

    /// <summary>
    /// Keys under which the window's height and width are stored on close; both are read from the
    /// localized strings.
    /// </summary>
    public readonly string _ExpressionBuilderFormHeight = Localizable.Strings.ExpressionBuilderFormHeight;
    public readonly string _ExpressionBuilderFormWidth = Localizable.Strings.ExpressionBuilderFormWidth;

    public ExpressionBuilderWindow()
    {
        InitializeComponent();

        userControlExpressionBuilder.AllowSkinning = true;

        userControlExpressionBuilder.IncludeAggregateFunctions = false;
        userControlExpressionBuilder.Interpreter = null;
        userControlExpressionBuilder.ReturnType = null;
        userControlExpressionBuilder.ShowRuntimeError = true;
        // Goes through the setter below, so the inner control shows its pushdown functions combo
        // by default.
        ShowPushdownFunctionsCombo = true;

        // Only on Windows does the window size its height to its content; the width stays as set.
        if (JaldaLinContext.IsWindows)
        {
            SizeToContent = SizeToContent.Height;
        }

        Closing += ExpressionBuilderForm_FormClosing;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        Title = Localizable.Controls.ExpressionBuilderForm_Text;
    }

    private void ExpressionBuilderForm_FormClosing(object sender, CancelEventArgs e)
    {
        // Unsubscribes first so that any later Closing event on this window does not store the
        // size again.
        Closing -= ExpressionBuilderForm_FormClosing;

        // Width and Height are stored as they are at the moment of closing, under the two keys
        // declared above.
        JaldaLinContext.UserContext.SerializeAndDeposit(_ExpressionBuilderFormWidth, Width);
        JaldaLinContext.UserContext.SerializeAndDeposit(_ExpressionBuilderFormHeight, Height);
    }

    public string CompileError
    {
        get
        {
            return userControlExpressionBuilder.CompileError;
        }
        set
        {
            userControlExpressionBuilder.CompileError = value;
        }
    }

    /// <summary>
    /// Write-only: IsBoolean is passed to the inner control and cannot be read back from this
    /// window.
    /// </summary>
    public bool IsBoolean
    {
        set
        {
            userControlExpressionBuilder.IsBoolean = value;
        }
    }

    public bool ShowPushdownFunctionsCombo
    {
        set
        {
            userControlExpressionBuilder.ShowPushdownFunctionsCombo = value;
        }
    }

    public bool ShowChildNodes
    {
        get => userControlExpressionBuilder.ShowChildNodes;
        set => userControlExpressionBuilder.ShowChildNodes = value;
    }

    /// <summary>
    /// Write-only: the interpreter is handed straight to the inner control's Interpreter.
    /// </summary>
    public NetInterpreter NetInterpreter
    {
        set
        {
            userControlExpressionBuilder.Interpreter = value;
        }
    }

    public bool ShowRuntimeError
    {
        get
        {
            return userControlExpressionBuilder.ShowRuntimeError;
        }
        set
        {
            userControlExpressionBuilder.ShowRuntimeError = value;
        }
    }

    /// <summary>
    /// The text the caller reads after a confirmed dialog to replace the expression box content.
    /// </summary>
    public string Expression
    {
        get
        {
            return userControlExpressionBuilder.Expression;
        }
        set
        {
            userControlExpressionBuilder.Expression = value;
        }
    }

    public CompileStatus CompileStatus
    {
        get
        {
            return userControlExpressionBuilder.CompileStatus;
        }
        set
        {
            userControlExpressionBuilder.CompileStatus = value;
        }
    }

    public bool IncludeAggregateFunctions
    {
        get
        {
            return userControlExpressionBuilder.IncludeAggregateFunctions;
        }
        set
        {
            userControlExpressionBuilder.IncludeAggregateFunctions = value;
        }
    }

    public Type ReturnType
    {
        get
        {
            return userControlExpressionBuilder.ReturnType;
        }
        set
        {
            userControlExpressionBuilder.ReturnType = value;
        }
    }

    public bool IsInterpolated
    {
        get
        {
            return userControlExpressionBuilder.IsInterpolated;
        }
        set
        {
            userControlExpressionBuilder.IsInterpolated = value;
        }
    }
}
