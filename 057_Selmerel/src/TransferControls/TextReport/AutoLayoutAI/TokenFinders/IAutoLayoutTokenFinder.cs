/*
 * Searches report lines for a field model, starting at a given index: FindField returns one token
 * info and FindFields returns a list of them.
 */
using System.Collections.Generic;
using Selmerel.Core.CommonAIModels;
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport.AutoLayoutAI.TokenFinders
{
    public interface IAutoLayoutTokenFinder
    {
        AutoLayoutTokenInfo FindField(AutoLayoutFieldModel field, ReportLine[] lines, int startLineIndex);
        List<AutoLayoutTokenInfo> FindFields(AutoLayoutFieldModel field, ReportLine[] lines, int startLineIndex);
    }
}
