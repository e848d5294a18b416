/*
 * Settings for one field used in vector search: its name, method, match threshold, expression and
 * weight. Verify checks only the threshold; weights are checked across all fields by
 * VectorSearchFieldList.
 */
using Selmerel.Transfer;
using static Selmerel.Localization.Localizable;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Core
{
    public class VectorSearchField : IVerifiable
    {
        public string VectorFieldName { get; set; } = string.Empty;
        public SearchMethod SearchMethod { get; set; } = SearchMethod.CosineSimilar;
        public DbLayoutField? LayoutField { get; set; }
        public double MatchThreshold { get; set; } = .7;
        public string Expression { get; set; }
        public double Weight { get; set; } = .5;

        public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // The threshold must lie in (0, 1]: the default 0.7 and the value 1 pass, while 0 or
            // 1.2 add an error.
            if (MatchThreshold <= 0 || MatchThreshold > 1)
            {
                context.AddError(Messages.MatchThresholdMustBeGreaterthan0AndLessThan1.Text);
            }
        }
    }
}
