/*
 * Code-behind for the versions view of a prompt template; each refresh defers entirely to the base
 * view.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.WPF;

namespace Selmerel.TransferFlowUI.AI.Views;

/// <summary>
/// Interaction logic for VersionsView.xaml
/// </summary>
public partial class VersionsView : PromptTemplateViewBase, IPromptTemplateView
{
    /// <summary>
    /// Casts CurrentInstance to the version list; null stays null and any other type throws
    /// InvalidCastException.
    /// </summary>
    public List<PromptVersion> currentInstance
        => (List<PromptVersion>)CurrentInstance;
    
    public VersionsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The transaction is ignored; every change leads to a full base refresh.
    /// </summary>
    public override void RefreshItems(AiTemplateDocumentTransaction adt)
    {
        RefreshView();
    }
    
    protected override void RefreshView()
    {
        base.RefreshView();
    }
}
