/*
 * Base for regression commands; every subclass is placed in the Regression category when
 * constructed.
 */
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    public abstract class RegressionCommandsBase: CommandBaseWPF
    {
        protected RegressionCommandsBase()
        {
            Category = "Regression";
        }
    }
}
