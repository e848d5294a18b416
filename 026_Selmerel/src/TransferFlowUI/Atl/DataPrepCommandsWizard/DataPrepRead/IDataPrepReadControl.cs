/*
 * Contract for a control that builds from Atl command info and returns an updated AtlRead command.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepRead
{
    public interface IDataPrepReadControl
    {
        void BuildReadControl(AtlCommandInfo updatedCommandInfo);

        AtlRead GetUpdatedReadCommand();

        void BuildMeta();
    }
}
