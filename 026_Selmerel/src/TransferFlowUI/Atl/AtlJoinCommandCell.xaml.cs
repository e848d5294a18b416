/*
 * Builds an inner join command for a dataprep grid cell, pre-filled with join keys for every
 * column name that the current dataset and the chosen read source share. The left side's metadata
 * comes from the controller's command list, and the right side's comes from the shared source or
 * file that the read command names. When either side's metadata cannot be found, the join keeps an
 * empty key list.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using System.Collections.Generic;
using System.Linq;


namespace Selmerel.TransferFlowUI.Atl
{
    public partial class AtlJoinCommandCellWPF:AtlCommandCellWPF
    {
        public AtlJoinCommandCellWPF()
        {
            InitializeComponent();
        }

        protected override void InitializeCellProperties()
        {
            CommandName = Commands.AtlJoin.MenuItemText;
            CommandImage = Images.DataPrepGridJoin;
        }
        /// <summary>
        /// Looks up the shared item by its relative path in the project archive and asks it for
        /// source info; this yields null when no item matches the path or when the item reports no
        /// source info.
        /// </summary>
        private static IMetaObject GetMetaForSource(string sourceName)
        {
            var archive = JaldaLinContext.ProjectController.GetArchive();
            archive.AtlSharedItemsProvider.TryGetValueByRelativePath(sourceName, out var sharedItem);
            return sharedItem == null ? null : sharedItem.GetSourceInfo(new DependencyTracker(archive.SharedItemsProvider))?.Meta;
        }

        /// <summary>
        /// Resolves column metadata for a file read by turning the command's file info into read
        /// info and passing it to the shared source-meta provider.
        /// </summary>
        private static IMetaObject GetMetaForFile(AtlReadFromFile readFromFile)
        {
            var sharedProvider = JaldaLinContext.ProjectController.GetArchive().AtlSharedItemsProvider;
            var fileReadInfo = readFromFile.FileInfo.GetFileReadInfo();
            return sharedProvider.SourceMetaProvider.GetFileMeta(fileReadInfo);
        }
        /// <summary>
        /// Only source reads and file reads can supply right-side metadata; any other read type
        /// yields null, which makes the join skip key inference.
        /// </summary>
        private static IMetaObject GetRightDataSourceMeta(AtlRead readCommand) =>
            readCommand switch
            {
                AtlReadFromSource sourceCommand => GetMetaForSource(sourceCommand.SharedAction.Token),
                AtlReadFromFile fileCommand => GetMetaForFile(fileCommand),
                _ => null
            };
        /// <summary>
        /// Picks the dataset metadata of the command at the controller's current index, or of the
        /// last command when the index is -1; for example, with three commands and index -1 it uses
        /// the third.
        /// </summary>
        private AtlMetaObject GetLeftDatasetMeta()
        {
            AtlMetaObject leftMeta = null;
            if (Controller == null)
                return leftMeta;
            var list = Controller.UICommandList;
            var index = Controller.CurrentCommandIndex;
            // With no commands there is no left dataset, so the method returns null.
            if (list.Count == 0)
                return leftMeta;
            var lastMeta = list.LastOrDefault()?.Dataset?.Meta;
            return index == -1 ? lastMeta : list[index].Dataset?.Meta;
        }
        /// <summary>
        /// Keeps the left-side elements whose name the right side's elements contain, in left-side
        /// order.
        /// </summary>
        private static IEnumerable<IMetaElement> GetCommonNames(IMetaObject leftMeta,
          IMetaObject rightMeta)
        {
            return leftMeta.Elements.Cast<IMetaElement>().Where(item => rightMeta.Elements.Contains(item.Name));
        }

        /// <summary>
        /// For example, a left side with Id, Name and Date and a right side with Id and Date
        /// produce the keys Id and Date.
        /// </summary>
        private static IEnumerable<AtlKey> GetJoinKeys(IMetaObject leftMeta,IMetaObject rightMeta)
        {
           return GetCommonNames(leftMeta,rightMeta).Select(commonNameMetaElement => commonNameMetaElement.Name)
                .Select(name=> new AtlKey(new AeIdentifier(name)));
        }

        protected override void InitializeCommand(AtlRead readCommand, DataPrepUICommandInfo commandInfo)
        {
            var command = new AtlJoin(readCommand, new AtlSelectedKeys(), AtlJoinType.Inner);
            var source = GetReadSourcePath(readCommand);
            command.DestinationDataset = GetDestinationDataset(source, commandInfo, "Join");
            var rightDataSourceMeta = GetRightDataSourceMeta(readCommand);
            var leftDatasetMeta=GetLeftDatasetMeta();
            // Without both sides' metadata no common names can be found, so the command is stored
            // with its empty key list.
            if (rightDataSourceMeta is null || leftDatasetMeta is null) {
                Command = command;
                return;

            }
            // Keys are inferred only when the command has none yet, so no existing key is
            // duplicated.
            if (command.JoinKeys.Nodes.Count != 0) return;
            var atlKeys=GetJoinKeys(leftDatasetMeta, rightDataSourceMeta).ToList();
            if (atlKeys.Count>0)
                command.JoinKeys.Nodes.AddRange(atlKeys);
            Command = command;

        }
    }
}
