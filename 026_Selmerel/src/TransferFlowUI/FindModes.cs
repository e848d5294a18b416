/*
 * Scope of a find: the entire project, all open documents, or the current document.
 */
using Selmerel.Core;

namespace Selmerel.TransferFlowUI
{
    public enum FindModes
    {
        [EnumDescription("Entire Project")]
        EntireProject,
        
        [EnumDescription("All Open Documents")]
        AllOpenDocument,
        
        [EnumDescription("Current Document")]
        CurrentDocument
    }
}
