/*
 * Fills a command link collection for the multiple key resolution control. Each of the five rule
 * commands is created around the same control and wrapped by MakeLink.
 */
using Selmerel.DataTransfer.Wizards;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.TransferControls
{
    public class MultipleKeyResolutionControlToolBuilder : ToolBarBuilderBase
    {
        #region Constructors

        public MultipleKeyResolutionControlToolBuilder(MultipleKeyResolutionControlWPF control)
        {
            multipleKeyResolutionControl = control;
        }

        #endregion

        #region Properties

        MultipleKeyResolutionControlWPF multipleKeyResolutionControl { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Links are added in a fixed order: add, remove, edit name, move up, move down. Every call
        /// creates new command objects, and all of them share the control passed to the
        /// constructor.
        /// </summary>
        public void Build(ISelmerelBarCommandLinkCollection commands)
        {
            commands.Add(MakeLink(new DataModelCommandMultipleResolutionAddRule(multipleKeyResolutionControl)));
            commands.Add(MakeLink(new DataModelCommandMultipleResolutionRemoveRule(multipleKeyResolutionControl)));
            commands.Add(MakeLink(new DataModelCommandMultipleResolutionEditRuleName(multipleKeyResolutionControl)));
            commands.Add(MakeLink(new DataModelCommandMultipleResolutionRuleMoveUp(multipleKeyResolutionControl)));
            commands.Add(MakeLink(new DataModelCommandMultipleResolutionRuleMoveDown(multipleKeyResolutionControl)));
        }

        #endregion
    }
}
