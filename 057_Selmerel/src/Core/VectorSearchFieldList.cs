/*
 * List of vector search fields that verifies each field and then requires their weights to sum to
 * at most 1.
 */
using System.Collections.Generic;
using System.Linq;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.Core
{
    public class VectorSearchFieldList : List<VectorSearchField>, IVerifiable
    {
        public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            ForEach(field =>
            {
                field.Verify(context, contextIndex, contextType);
            });

            // Two fields at the default weight 0.5 sum to exactly 1 and pass; weights 0.6 and 0.5
            // sum to 1.1 and add one error.
            if (this.Sum(field => field.Weight) > 1)
            {
                context.AddError(Messages.CombinedWeightOfAllFieldsCannotBeGreaterThanOne.Text);
            }
        }
    }
}
