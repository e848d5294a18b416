/*
 * Shows a list of EvaluationResult objects in a grid and flags three winners: the fastest result,
 * the cheapest and the most accurate. Each refresh, whether from a document change or the view's
 * own refresh, clears the old flags, picks the winners in a single pass and refills the grid. The
 * time, accuracy and cost icons are loaded once in the constructor and exposed as image
 * properties.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.TransferFlowUI.AI.Views;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Windows.Media;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;

namespace Selmerel.TransferFlowUI.AI.Views
{
    public partial class EvaluationView : PromptTemplateViewBase, IPromptTemplateView, IDocumentObserver
    {
        public EvaluationView()
        {
            InitializeComponent();
            TimeSource = IconManager.GetImage(Localization.Localizable.Images.Time);
            AccuracySource = IconManager.GetImage(Localization.Localizable.Images.Accuracy);
            CostSource = IconManager.GetImage(Localization.Localizable.Images.Cost);
        }
        public ImageSource CostSource { get; set; }
        public ImageSource TimeSource { get; set; }
        public ImageSource AccuracySource { get; set; }

        /// <summary>
        /// This is null when no list is set, and PopulateGrid then does nothing.
        /// </summary>
        public List<EvaluationResult> currentInstance => (List<EvaluationResult>)CurrentInstance;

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
            if(currentInstance == null)
                return;
            EvaluationResult timeWinner = null, costWinner = null, accuracyWinner = null;
            foreach (EvaluationResult result in currentInstance)
            {
                // Flags from an earlier refresh are cleared first, so only the current winners
                // stay marked.
                result.TakesLeastTime = false;
                result.HasLeastCost = false;
                result.HasMostAccuracy = false;
                // The comparisons are strict, so on a tie the earliest result in list order keeps
                // the title. For example, with elapsed times 3, 2, 2, the second result wins.
                if (timeWinner == null || timeWinner.ElapsedTime > result.ElapsedTime)
                    timeWinner = result;
                // The least-cost winner is picked by OutputTokens.
                if (costWinner == null || costWinner.OutputTokens > result.OutputTokens)
                    costWinner = result;
                // The result with the highest WeightedScore wins, and ties again go to the
                // earliest result.
                if (accuracyWinner == null || accuracyWinner.WeightedScore < result.WeightedScore)
                    accuracyWinner = result;
            }
            // The winners are null only when the list is empty.
            if(timeWinner != null)
                timeWinner.TakesLeastTime = true;
            if (costWinner != null)
                costWinner.HasLeastCost = true;
            if (accuracyWinner != null)
                accuracyWinner.HasMostAccuracy = true;
            // The grid is cleared before it is refilled so that results do not accumulate across
            // refreshes.
            EvaluationGrid.Items.Clear();
            foreach (EvaluationResult result in currentInstance)
            {
                this.EvaluationGrid.Items.Add(result);
            }
        }
    }
}
