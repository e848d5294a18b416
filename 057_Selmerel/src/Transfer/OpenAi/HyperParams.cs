/*
 * Holds the user's training settings, which StartJob copies into the job request and the cost
 * methods multiply by as epochs.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.OpenAi;

public class HyperParams : IVerifiable
{
    [Parameterize(8)]
    public int Epochs { get; set; }

    [Parameterize(9)]
    public int Batch_Size { get; set; }

    [Parameterize(10)]
    public double Learning_Rate_Multiplier { get; set; }

    /// <summary>
    /// The checks are independent, so all three errors can be reported in one pass; a zero
    /// multiplier passes, but zero epochs or batch size fails.
    /// </summary>
    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        if (Epochs < 1)
        {
            context.AddError("Epochs", "Epochs must be greater than 0.");
        }

        if (Batch_Size < 1)
        {
            context.AddError("Batch_Size", "Batch size must be greater than 0.");
        }

        if (Learning_Rate_Multiplier < 0)
        {
            context.AddError("Learning_Rate_Multiplier", "Learning rate multiplier must be greater than or equal to 0.");
        }
    }
}
