/*
 * Shows a List<LlmModel> taken from CurrentInstance in a grid. The grid is rebuilt on each view
 * refresh and on each document change notice.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.TransferFlowUI.AI.Views;
using System.Collections.Generic;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;

namespace Selmerel.TransferFlowUI.AI.Views
{
    public partial class LlmsView : PromptTemplateViewBase, IPromptTemplateView, IDocumentObserver
    {
        public LlmsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is null when no list is set.
        /// </summary>
        public List<LlmModel> currentInstance => (List<LlmModel>)CurrentInstance;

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
            // With no list, the method returns before clearing, so the grid keeps its previous
            // rows.
            if (currentInstance == null)
                return;
            // The grid is cleared before it is refilled so that models are not listed twice.
            LlmGrid.Items.Clear();
            foreach (LlmModel llm in currentInstance)
            {
                this.LlmGrid.Items.Add(llm);
            }
        }
    }
}
