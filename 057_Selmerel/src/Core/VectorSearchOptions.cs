/*
 * Options for vector search result count, ordering, merging, filtering and re-ranking, together
 * with the search fields. Verify adds errors to the shared context instead of throwing.
 */
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    public class VectorSearchOptions : IVerifiable
    {
        public bool SortBySimilarity { get; set; } = true;
        public int MaxRetrieveCount { get; set; } = 10;
        public bool MergeBVectorAndVectorResults { get; set; } = true;
        public bool ReRankResults { get; set; } = false;
        public bool FilterVectorResults { get; set; } = false;
        public RankingMethod ReRankingMethod { get; set; } = RankingMethod.CrossEncode;
        public VectorSearchFieldList SearchFields { get; set; } = new VectorSearchFieldList();

        public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Values from 1 through 100 inclusive pass, so the default 10 is valid, while 0 or 101
            // add an error.
            if (MaxRetrieveCount < 1 || MaxRetrieveCount > 100)
            {
                context.AddError(Messages.MaxRetrieveCountMustBeGreaterThan0AndLessThan100.Text);
            }

            // Field thresholds and weights are checked only when re-ranking is on; otherwise
            // SearchFields is not verified at all.
            if (ReRankResults)
            {
                SearchFields.Verify(context, contextIndex, contextType);
            }
        }
    }
}
