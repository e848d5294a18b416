/*
 * Builds a whole dataflow document from a parsed script. Each command except variables and invalid
 * commands goes through its factory-chosen builder, and the current dataset advances to each
 * returned action. The last action is then renamed "$Output", excluded from pushdown and made the
 * preview. After that, redundant passthroughs are removed, meta objects reset, shared-resource
 * paths and config-file parameters resolved, and a test dataflow saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class AtlDataflowBuilder2
{
    private readonly AtlScript Script;
    private readonly IArchive Archive;

    public List<ParameterInfoBase> DynamicParameters = [];

    public AtlDataflowBuilder2(AtlScript script, IArchive archive)
    {
        Script = script;
        Archive = archive;
    }

    bool IncludeCommand(AtlCommand command) => command
        is not (AtlVariable or AtlInvalidCommand);

    public DataflowDocument Build(Guid? cacheId = null, string filePath = "")
    {
        var script = Script;
        var context = new AtlFlowBuilderContext(script, DynamicParameters, Archive);

        script.CommandInfos
            .Where(item => IncludeCommand(item.Command))
            .ForEach(commandInfo =>
            {
                var atlCommand = AtlCommandBuilderFactory.Create(commandInfo.Command);
                var item = atlCommand.Build(context);
                // A builder returning null leaves the current dataset unchanged for the next
                // command.
                if (item == null)
                {
                    return;
                }

                context.UpdateCurrentDataset(commandInfo.Command, item);
            });

        // A script whose commands produce no action throws a TransferException.
        var finalAction = context.CurrentAction;
        if (finalAction == null)
        {
            throw new TransferException(Localization.Localizable.Messages.NoStepActionsWereFoundInTheScript.Text);
        }

        // An outbound prefix on the last action causes a passthrough to be appended, and that
        // passthrough becomes the renamed output instead.
        if (!string.IsNullOrWhiteSpace(finalAction.ItemData.OutboundPrefix))
        {
            finalAction = context.AddActionWithSameLayout(null, Constants.AtlFunctions.Passthru);
        }

        // The old name is read before renaming so ObjectRenamed receives both the new and the old
        // name.
        var oldName = (finalAction?.Name)!;
        finalAction!.Name = "$Output";
        finalAction.DoNotPushdown = true;
        context.Dataflow.ObjectRenamed(finalAction.Name, oldName);
        context.Dataflow.PreviewAction = finalAction;
        context.RemoveUnnecessaryPassthrus();
        context.Dataflow.ResetMetaObjects();
        context.SetArchiveForSharedResourceFilePath();

        context.ResolveConfigFileParameters();
        context.SaveTestDataflow(Archive.Path, filePath);

        return context.Dataflow;
    }
}
