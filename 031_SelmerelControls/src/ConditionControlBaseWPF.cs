/*
 * Base class for WPF editors that edit the condition rules of a data-flow item. Derived classes
 * supply the rule list, grid columns, toolbars, interpreter setup and rule creation, while this
 * class holds the current rule and the move-up and move-down commands. Assigning a non-null Action
 * refreshes the view: a new interpreter is made, SetInterpreter is called, and then RefreshDetails
 * runs. Assigning CurrentRule also calls RefreshDetails. SetNameCollectionHash indexes the rules
 * by description so that duplicate names can be found. Several virtual members throw
 * NotImplementedException here, so a derived class has to override them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Selmerel.Transfer;

namespace Selmerel.Controls;
public class ConditionControlBaseWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Filled once by InitializeCommands; it stays null when the control is built in design mode.
    /// </summary>
    public ICommand [] _Commands;

    public int _Counter = 1;
    private IExpressionText _CurrentRule;
    private NetInterpreter _Interpreter;
    public Hashtable _NameHash;

    private bool _SetExpressionBoxInterpreter = true;
    private bool modifiedbyclick = true;

    public ConditionControlBaseWPF()
    {
        // In the designer the constructor returns early, so no commands or toolbars are built and
        // Commands stays null.
        if (DesignMode)
        {
            return;
        }

        InitializeCommands();
        // BuildToolbars is virtual and is called from this constructor. Its override therefore
        // runs before the derived constructor body, so it cannot rely on fields set there.
        BuildToolbars();
    }

    public override ICommand[] Commands => _Commands;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual NetInterpreter Interpreter
    {
        get => _Interpreter;
        set { }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IExpressionText CurrentRule
    {
        get => _CurrentRule;
        set
        {
            _CurrentRule = value;
            RefreshDetails();
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override IFlowItemData Action
    {
        get => base.Action;
        set
        {
            base.Action = value;

            // A null Action is stored without a refresh, so the view keeps showing the previous
            // item.
            if (value != null)
            {
                RefreshView();
            }
        }
    }

    public virtual bool CanMoveToPreviousRule { get; }
    public virtual bool CanMoveToNextRule { get; }
    public virtual bool CanDeleteRule { get; }

    private void InitializeCommands()
    {
        // Only the move commands are made here, bound to this editor. The add and remove commands
        // come from the toolbar builder and find the editor through the grid.
        _Commands =
        [
            new ConditionRulesCommandMoveUp(this),
            new ConditionRulesCommandMoveDown(this)
        ];
    }

    public void SetNameCollectionHash()
    {
        _NameHash = new Hashtable();

        // In the base class RuleList is null, so a derived class must override it before this is
        // called. When two rules share a description, the later rule replaces the earlier one in
        // the hash. Rules with an empty description are left out.
        foreach (IExpressionText rule in RuleList)
        {
            if (!string.IsNullOrEmpty(rule.Description))
            {
                _NameHash[rule.Description] = rule;
            }
        }
    }

    protected Control GetTopMostParentControl()
    {
        // Walks up logical parents and returns the top-most one that is a Control; parents of
        // other types are passed through.
        Control topMostParent = this;
        DependencyObject current = this;

        // For example, if this control sits in a Grid inside a Window, the loop passes over the
        // Grid and returns the Window. The walk ends at the first parent that is not a
        // FrameworkElement.
        while ((current = (current as FrameworkElement)?.Parent) != null)
        {
            if (current is Control control)
            {
                topMostParent = control;
            }
        }

        return topMostParent;
    }

    public void SetCurrentRuleValue(IExpressionText expressionText)
    {
        CurrentRule = expressionText;
    }

    protected override void RefreshView()
    {
        base.RefreshView();
        _SetExpressionBoxInterpreter = false;
        Interpreter = new NetInterpreter(false);
        _SetExpressionBoxInterpreter = true;

        // SetInterpreter runs after the fresh interpreter is assigned and before RefreshDetails,
        // so the details are shown with the configured interpreter.
        SetInterpreter();
        RefreshDetails();
    }

    protected virtual void RefreshDetails()
    {
    }

    public virtual void RemoveRule()
    {
    }

    public virtual void AddRule()
    {
    }

    public virtual void MoveRuleUp()
    {
    }

    public virtual void MoveRuleDown()
    {
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
    }

    protected virtual IList RuleList => null;

    protected virtual void SetInterpreter()
    {
        throw new NotImplementedException(Messages.ThisMethodMustBeImplementedByTheDerivedClass.Text);
    }

    protected virtual DataGridColumn GetExpressionColumn()
    {
        throw new NotImplementedException(Messages.ThisMethodMustBeImplementedByTheDerivedClass.Text);
    }

    protected virtual DataGridColumn GetDescriptionColumn()
    {
        throw new NotImplementedException(Messages.ThisMethodMustBeImplementedByTheDerivedClass.Text);
    }

    protected virtual DataGridColumn GetActiveColumn()
    {
        throw new NotImplementedException(Messages.ThisMethodMustBeImplementedByTheDerivedClass.Text);
    }

    protected virtual void BuildGridColumns()
    {
        throw new NotImplementedException(Messages.YouMustImplementThisMethodInTheDerivedClass.Text);
    }

    protected virtual void BuildToolbars()
    {
        throw new NotImplementedException(Messages.YouMustImplementThisMethodInTheDerivedClass.Text);
    }

    protected virtual IExpressionText CreateRule()
    {
        throw new NotImplementedException(Messages.YouMustImplementThisMethodInTheDerivedClass.Text);
    }
}
