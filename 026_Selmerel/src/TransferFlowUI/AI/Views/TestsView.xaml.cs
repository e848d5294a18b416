/*
 * Shows the test messages of the current prompt template in a grid, refilled from CurrentInstance
 * on each refresh.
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
/// Interaction logic for TestsView.xaml
/// </summary>
public partial class TestsView : PromptTemplateViewBase, IPromptTemplateView
{
    /// <summary>
    /// A direct cast: null passes through, but any other type throws InvalidCastException.
    /// </summary>
    public List<TestMessage> currentInstance
        => (List<TestMessage>)CurrentInstance;
    
    public TestsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Ignores the transaction and redraws the whole view.
    /// </summary>
    public override void RefreshItems(AiTemplateDocumentTransaction adt)
    {
        RefreshView();
    }
    
    protected override void RefreshView()
    {
        base.RefreshView();
        PopulateGrid();
    }
    
    private void PopulateGrid()
    {
        // With no list, the grid keeps its previous rows.
        if (currentInstance == null)
        {
            return;
        }
        
        TestGrid.Items.Clear();

        foreach (var item in currentInstance)
        {
            TestGrid.Items.Add(item);
        }
    }
}
