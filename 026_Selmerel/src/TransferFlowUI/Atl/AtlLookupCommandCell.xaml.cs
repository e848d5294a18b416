/*
 * Builds a lookup command for a dataprep grid cell, using the column names that the current
 * dataset and the read source share as both lookup keys and returned columns. Metadata is gathered
 * the same way as for a join: the left side from the controller's command list and the right side
 * from the named shared source or file. When no shared names are found, placeholder key and column
 * names are inserted. UpdatingCell enables the cell only when a read command exists and the cell
 * is neither a shared action nor on an object or element node.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.TransferFlowUI.Atl
{
    public partial class AtlLookupCommandCellWPF : AtlCommandCellWPF
    {
        /// <summary>
        /// When true, UpdatingCell keeps the cell disabled whatever the controller reports.
        /// </summary>
        public bool IsSharedAction { get; set; }

        public AtlLookupCommandCellWPF()
        {
            InitializeComponent();
            
        }

        protected override bool SupportsAutPreview => false;
        

        protected override void InitializeCellProperties()
        {
            
            CommandName = Commands.AtlLookUp.MenuItemText;
            CommandImage = Images.DataPrepGridLookup;
        }
        /// <summary>
        /// Returns null when no shared item matches the relative path or when the item reports no
        /// source info.
        /// </summary>
        private static IMetaObject GetMetaForSource(string sourceName)
        {
            var archive = JaldaLinContext.ProjectController.GetArchive();
            archive.AtlSharedItemsProvider.TryGetValueByRelativePath(sourceName, out var sharedItem);
            return sharedItem == null ? null : sharedItem.GetSourceInfo(new DependencyTracker(archive.SharedItemsProvider))?.Meta;
        }

        private static IMetaObject GetMetaForFile(AtlReadFromFile readFromFile)
        {
            var sharedProvider = JaldaLinContext.ProjectController.GetArchive().AtlSharedItemsProvider;
            var fileReadInfo = readFromFile.FileInfo.GetFileReadInfo();
            return sharedProvider.SourceMetaProvider.GetFileMeta(fileReadInfo);
        }
        /// <summary>
        /// Only source reads and file reads can supply right-side metadata; any other read type
        /// yields null, which leads to the placeholder keys and columns.
        /// </summary>
        private static IMetaObject GetRightDataSourceMeta(AtlRead readCommand) =>
          readCommand switch
          {
              AtlReadFromSource sourceCommand => GetMetaForSource(sourceCommand.SharedAction.Token),
              AtlReadFromFile fileCommand => GetMetaForFile(fileCommand),
              _ => null
          };
        /// <summary>
        /// Uses the dataset metadata of the last command when the current index is -1, and
        /// otherwise the metadata of the command at that index; it returns null when there is no
        /// controller or no command.
        /// </summary>
        private AtlMetaObject GetLeftDatasetMeta()
        {
            AtlMetaObject leftMeta = null;
            if (Controller == null)
                return leftMeta;
            var list = Controller.UICommandList;
            var index = Controller.CurrentCommandIndex;
            if (list.Count == 0)
                return leftMeta;
            var lastMeta=list.LastOrDefault()?.Dataset?.Meta;
            return index == -1 ? lastMeta : list[index].Dataset?.Meta;
        }
        private static IEnumerable<IMetaElement> GetCommonNames(IMetaObject leftMeta,
          IMetaObject rightMeta)
        {
            // Keeps the left-side elements whose name the right side's elements contain, in
            // left-side order.
            return leftMeta.Elements.Cast<IMetaElement>().Where(item => rightMeta.Elements.Contains(item.Name));
        }
        /// <summary>
        /// Each shared name becomes one key, and GetLookupColumns turns the same names into
        /// columns, so keys and columns match one for one.
        /// </summary>
        private static IEnumerable<AtlKey> GetLookupKeys(IEnumerable<IMetaElement> commonNameMetaElements)
        {
            return commonNameMetaElements.Select(commonNameMetaElement => commonNameMetaElement.Name)
                .Select(name => new AtlKey(new AeIdentifier(name)));
        }

        private static IEnumerable<AtlColumn> GetLookupColumns(IEnumerable<IMetaElement> commonNameMetaElements)
        {
            return commonNameMetaElements.Select(commonNameMetaElement => commonNameMetaElement.Name)
                .Select(name => new AtlColumn(new AeIdentifier(name)));
        }

        protected override void InitializeCommand(AtlRead readCommand, DataPrepUICommandInfo commandInfo)
        {
            var snippet = new AtlLookupSnippetBase();
            var snippetCommand = snippet.GetAtlLookupInstance(readCommand);
            snippet.SnippetCommand = snippetCommand;
            var command = new AtlLookup(readCommand, new AtlSelectedColumns(),new AtlSelectedKeys());
            var source = GetReadSourcePath(readCommand);
            command.DestinationDataset = GetDestinationDataset(source, commandInfo, "Lookup");
            var rightDataSourceMeta = GetRightDataSourceMeta(readCommand);
            var leftDatasetMeta=GetLeftDatasetMeta();
            // Shared names are inferred only when both sides' metadata is known and the command
            // has no keys yet.
            if (rightDataSourceMeta is not null && leftDatasetMeta is not null) {
                if (command.LookupKeys.Nodes.Count != 0) return;
                // The query is materialised once so that the keys and the columns are built from
                // the same snapshot.
                var commonNames=GetCommonNames(leftDatasetMeta, rightDataSourceMeta).ToArray();

                var lookupKeys = GetLookupKeys(commonNames).ToList();
                var lookupColumns = GetLookupColumns(commonNames).ToList();
                command.LookupKeys.Nodes.AddRange(lookupKeys);
                command.Columns.Nodes.AddRange(lookupColumns);
            }
            // When inference added nothing, for example because the two sides share no column
            // names, a single placeholder key is inserted.
            if (command.LookupKeys.Nodes.Count == 0)
            {
                command.LookupKeys.Nodes.AddRange(new[] { new AtlKey(new AeIdentifier("Key1")) });
            }
            // Two placeholder columns are inserted when inference supplied none.
            if (command.Columns.Nodes.Count == 0)
            {
                command.Columns.Nodes.AddRange(new[] { new AtlColumn("Column1"), new AtlColumn("Column2") });
            }
            Command = command;

        }

        /// <summary>
        /// Returns without changes when there is no controller; otherwise it disables the cell for
        /// shared actions, when no read command exists, or on object and element nodes, and enables
        /// it in every other case.
        /// </summary>
        public override void UpdatingCell()
        {
            if (Controller == null)
            {
                return;
            }

            if (IsSharedAction || !Controller.HasReadCommand(false) || IsObjectOrElementNode)
            {
                DisableCell();
                return;
            }

            EnableCell();
        }

    }
}
