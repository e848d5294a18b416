/*
 * Defines the snippet that applies one placeholder expression to all columns through the command's
 * ApplyExpression property.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class AtlComputeAllColumnsSnippet : AtlTransformationSnippet
    {
        public AtlComputeAllColumnsSnippet()
        {
            SnippetName = Localizable.Commands.AtlComputeAllColumns;
            SnippetCommand = new AtlApplyExpToAll
            {
                ApplyExpression = AddExpression(columnName: Localizable.Strings.Expression)
            };
        }
    }
}
