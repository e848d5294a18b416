/*
 * Lists the prompt versions held by CurrentInstance in a grid. Each refresh, from RefreshItems or
 * the base class, clears VersionGrid and adds back every PromptVersion from the list.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.TransferFlowUI.AI.Views
{
    public partial class PromptVersionsView : PromptTemplateViewBase, IPromptTemplateView
    {
        public List<PromptVersion> currentInstance => (List<PromptVersion>)CurrentInstance;

        public PromptVersionsView()
        {
            InitializeComponent();
        }

        public override void RefreshItems(Transfer.AiTemplateDocumentTransaction adt)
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
            // A null list returns before Clear, so rows from an earlier refresh stay in the grid.
            if (currentInstance == null)
            {
                return;
            }

            VersionGrid.Items.Clear();

            foreach (var version in currentInstance)
            {
                VersionGrid.Items.Add(version);
            }
        }
    }
}
