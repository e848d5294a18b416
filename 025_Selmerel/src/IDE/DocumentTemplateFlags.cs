using System;

namespace Selmerel.IDE
{
    /// <summary>
    /// Identifies the allowable actions on a document window.
    /// </summary>
    [Flags]
    public enum DocumentTemplateFlags
    {
        /// <summary>
        /// Values are bit flags, so they combine, for example 1|2 = 3 for create and open.
        /// </summary>
        None=0,
        CanCreateNew = 1,
        CanOpen = 2,
        CanVerify = 4,
        CanDeploy = 8,
        CanRun = 16,
        CanGenerateFlows = 32,
        CanDeployModel = 64,
        /// <summary>
        /// CanRunAtl combines two flags, 16|64 = 80; test it with HasFlag, which needs both bits
        /// set.
        /// </summary>
        CanRunAtl = CanRun | CanDeployModel
    }

}
