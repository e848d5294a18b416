/*
 * Prepares a dataflow document for a regression baseline or current run by inserting profile
 * actions that record what selected chain items produce. Process first redirects destination
 * outputs to the regression output directory and empties this document's regression directory. It
 * then builds a DataflowChain and picks the items that are set processors or have preceding set
 * processors. Each picked item gets a profile action named with the "__Regression_" prefix, which
 * CreateItem adds to the document straight away. Copies of the item's maps, re-pointed at that
 * profiler, are collected in MapsToAdd and added in one call at the end of Process. In basic mode
 * only destination items are profiled, and their flag for skipping records with errors is turned
 * off first.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    internal class RegressionDocumentProcessorImp
    {
        /// <summary>
        /// Rebuilt on every Process call, after destination paths have been rewritten.
        /// </summary>
        protected DataflowChain Chain;
        /// <summary>
        /// Records each profiler CreateItem makes; those actions are already in the document when
        /// they are listed here.
        /// </summary>
        protected List<FlowDocumentItemAction> ActionsToAdd = new List<FlowDocumentItemAction>();
        /// <summary>
        /// Accumulates the re-pointed maps for every profiled item until Process hands them to
        /// Document.AddMaps.
        /// </summary>
        protected List<FlowDocumentItemMap> MapsToAdd = new List<FlowDocumentItemMap>();
        protected FlowDocument Document;
        /// <summary>
        /// Set by Process and read by SetFilePath, so the profiler file paths follow the current
        /// job's regression settings.
        /// </summary>
        private RegressionProperties Properties;
        private RegressionType RegressionType;

        public virtual DocumentEvents ApplicableEvents => DocumentEvents.RegressionBaseline | DocumentEvents.RegressionCurrent;

        /// <summary>
        /// Exact type match, so an instance of a class derived from DataflowDocument is not
        /// accepted.
        /// </summary>
        public bool IsApplicable(FlowDocument document)
        {
            return document.GetType() == typeof(DataflowDocument);
        }

        public virtual void Process(FlowDocument document, DocumentEvents documentEvent, Job job)
        {
            // Runs before the chain is built, so the chain reflects the rewritten destination
            // paths.
            ChangeFlowOutputPathsForRegression(document, job.FilePathResolved.UncPath, job);

            Document = document;
            RegressionType = job.RegressionType;
            Properties = job.RegressionProperties;
            
            // Stale output from an earlier run of the same document and regression type is
            // removed; the directory itself is kept.
            var directory = Properties.GetDirectory(document.Name, RegressionType);
            if (FilePath.DirectoryExists(directory))
            {
                FilePath.DeleteDirectoryContents(directory);
            }

           
            var builder = new DataflowChainBuilder(document, job);
            Chain = builder.Build();

            if (Properties.IsBasic)
            {
                // The Where query is lazy, so it is evaluated again by each of the two calls that
                // follow.
                var destinationItems = Chain.AllItems.Where(item => item.Action.ItemData is DataflowItemDataDestination);
                ClearDoNotProcessOnErrorFlag(destinationItems);
                AddProfileToItems(destinationItems);
            }
            else
            {
                AddProfileToItems(Chain.AllItems);
            }
            
            // Added only after every profiler exists, because the end of each map names a profiler
            // action.
            Document.AddMaps(MapsToAdd, new FlowDocumentTransaction());
        }

        private void ClearDoNotProcessOnErrorFlag(IEnumerable<DataflowChainItemBase> items)
        {
            items.ForEach(i =>
            {
                // Items with a null Action, or whose data does not implement the interface, are
                // skipped.
                if (i.Action?.ItemData is ISupportDoNotProcessRecordsWithErrors action)
                {
                    action.DoNotProcessRecordsWithErrors = false;
                }
            });
        }

        private void ChangeFlowOutputPathsForRegression(FlowDocument flow, string flowPath, Job job)

        {
            var regressionOutputDirectory = job?.RegressionProperties?.FlowDestinationsDirectory;
            // With no regression properties or a blank output path, destinations are left
            // unchanged.
            if (regressionOutputDirectory is null  || string.IsNullOrWhiteSpace(regressionOutputDirectory.UncPath))
            {
                return;
            }

            DestinationFormat format = job.RegressionProperties.SeparateDestinationDirectories? DestinationFormat.SeparateFolders : DestinationFormat.Direct;
            var controller = new CommandChangeFlowsDestinationController(format, regressionOutputDirectory.UncPath, job.ArchivePath);
            controller.ConvertAllActionDestinations(flow, flowPath);
        }

        private void AddProfileToItems(IEnumerable<DataflowChainItemBase> items)
        {
            foreach (var item in items)
            {
                // An item that is neither a set processor nor preceded by one gets no profiler.
                var itemIsFollowedBySetProcessor = item.PrecedingSetProcessors.Count > 0;

                if(!item.Action.IsSetProcessor && !itemIsFollowedBySetProcessor)
                    continue;

                GetMapsForProfile(item);
            }
        }

        private void GetMapsForProfile(DataflowChainItemBase item)
        {
            var mapsOutbound = new List<FlowDocumentItemMap>(Document.Maps.GetAllOutgoingForAction(item.Name));
            // Outgoing maps are preferred, and incoming maps are used only when there are none. An
            // item with neither gets no profiler.
            if (mapsOutbound.Count > 0)
            {
                AddAction(item, mapsOutbound);
            }
            else
            {
                var mapsInbound = new List<FlowDocumentItemMap>(Document.Maps.GetAllIncomingForAction(item.Name));
                if (mapsInbound.Count > 0)
                {
                    AddAction(item, mapsInbound, false);
                }
            }
        }

        protected virtual void AddAction(DataflowChainItemBase item, IEnumerable<FlowDocumentItemMap> maps, bool mapsAreOutbound = true)
        {
            var mapsToProcess = maps.ToList();

            // A map counts as enabled when its end is not a BaseField, or is a field with
            // regression enabled. Example: three maps, one ending at a field with regression
            // disabled, gives two enabled maps.
            var enabledMaps = mapsToProcess.Where(map => IsRegressionEnabled(map.End)).ToList();
            var disabledMaps = mapsToProcess.Where(map => !IsRegressionEnabled(map.End)).ToList();

            var addBasicStatisticsOnly = enabledMaps.Any() && IsDataProfilingEnabled(item);

            // When that condition fails, a baseline run records no field statistics; other
            // run types still get basic statistics.
            var noStatistics = !addBasicStatisticsOnly && RegressionType == RegressionType.Baseline;

            var profiler = AddProfilerToDocument(item,  noStatistics);
            // With basic statistics on a baseline run, only the enabled maps are copied; in the
            // example that is two of the three. Otherwise all three are copied.
            var profilerMapsParams = new AddProfilerMapsModel
            {
                Profiler = profiler,
                AreMapsOutbound = mapsAreOutbound,
                Maps = addBasicStatisticsOnly && RegressionType == RegressionType.Baseline ? enabledMaps : mapsToProcess
            };

            AddMaps(item, profilerMapsParams);
        }

        protected void AddMaps(DataflowChainItemBase item, AddProfilerMapsModel profilerMapsParams)
        {
            // For outbound maps the profiler is fed from the item's original start. For inbound
            // maps the start is rebuilt from the item's input path, and the end is always built
            // from the item-side path under the profiler's name.
            foreach (var adjustedMap in profilerMapsParams.Maps.Select(map => new FlowDocumentItemMap
            {
                MapLinkType = map.MapLinkType,
                Start = profilerMapsParams.AreMapsOutbound ? map.Start : GetMapStartPath(item, map.End),
                End = GetMapEndPath(item, profilerMapsParams.AreMapsOutbound ? map.Start : map.End, profilerMapsParams.Profiler.Name)
            }))
            {
                MapsToAdd.Add(adjustedMap);
            }
        }

        /// <summary>
        /// Expects at least two dot-separated segments. Example: "Corr.Input.X" on a correlation
        /// analysis becomes "Corr.Output.Correlation.X", and a per-action database destination gets
        /// only its second segment set to "Output".
        /// </summary>
        private static string GetMapStartPath(DataflowChainItemBase item, string startPath)
        {
            var pathBuilder = startPath.Split('.').ToList();
            switch (item.Action.ItemData)
            {
                case DataflowItemDataCorrelationAnalysis:
                    pathBuilder[1] = "Output";
                    pathBuilder.Insert(2, "Correlation");
                    return pathBuilder.ToDelimitedString(".") ?? "";

                case DataflowItemDataDestinationDatabase
                {
                    PortType: WritePortType.OneForEachAction
                }:                    
                    pathBuilder[1] = "Output";
                    return pathBuilder.ToDelimitedString(".") ?? "";
            }
            return startPath;
        }

        private static string GetMapEndPath(DataflowChainItemBase item, string originalPath, string profileActionName)
        {
            var pathBuilder = originalPath.Split('.');

            string path;
            // The second argument given to ToDelimitedString is 3 for correlation analysis, 2 for
            // multi-file Excel and per-action database destinations, and 1 otherwise. These match
            // the deeper source nodes that CreateItem lays out for the same types.
            switch (item.Action.ItemData)
            {
                case DataflowItemDataCorrelationAnalysis:
                    path = profileActionName + "." + pathBuilder.ToDelimitedString(".", 3);
                    break;

                case DataflowItemDataDestinationExcel { WriteToMultipleFiles: true }:
                case DataflowItemDataDestinationDatabase
                {
                    PortType: WritePortType.OneForEachAction
                }:
                    path = profileActionName + "." + pathBuilder.ToDelimitedString(".", 2);
                    break;
                default:
                    path = profileActionName + "." + pathBuilder.ToDelimitedString(".", 1);
                    break;
            }

            return path;
        }
     
        private FlowDocumentItemAction AddProfilerToDocument(DataflowChainItemBase item, bool noStatistics)
        {
            // The profiler is named "__Regression_" plus the item name and is built from the
            // "Profile" template.
            var profilerParams = new CreateProfilerModel
            {
                Prefix = "__Regression_",
                TemplateType = "Profile",
                NoStatistics = noStatistics
            };

            var profiler = CreateItem(item, profilerParams);
            ActionsToAdd.Add(profiler);
            return profiler;
        }

        protected FlowDocumentItemAction CreateItem(DataflowChainItemBase item, 
            CreateProfilerModel profilerOptions)
        {
            var newActionName = profilerOptions.Prefix + item.Name;
            var newAction = new FlowDocumentItemAction(profilerOptions.TemplateType, newActionName);

            // The source node depends on the item type and must agree with the paths built by
            // GetMapStartPath and GetMapEndPath.
            var sourcePath = item.Action.ItemData switch
            {
                DataflowItemDataDestinationDatabase
                {
                    PortType: WritePortType.OneForEachAction
                } => new ObjectPath(item.OutboundMeta.Referenced["Output"]),
                DataflowItemDataCorrelationAnalysis => new ObjectPath(item.OutboundMeta.Referenced["Output"]?.Children["Correlation"]),
                DataflowItemDataDestinationExcel { WriteToMultipleFiles: true } => new ObjectPath(item.OutboundMeta.Referenced["Data"]),
                _ => new ObjectPath(item.OutboundMeta)
            };

            var destinationPath = new ObjectPath(newAction.InboundMeta);
            SetFilePath(newAction, item.Name, profilerOptions.NoStatistics);
            Document.AddAction(newAction, false);

            // Copies the layout of the chosen source node into the profiler's inbound meta, so the
            // re-pointed maps have fields to land on.
            Document.AutoCreateLayout(sourcePath, new FlowDocumentTransaction(), destinationPath, true, true);
            return newAction;
        }


        protected virtual void SetFilePath(FlowDocumentItemAction action, string name, bool noStatistics)
        {
            // The cast relies on the "Profile" template producing DataflowItemDataProfile item
            // data.
            var profile = (DataflowItemDataProfile)action.ItemData;
            profile.IsRegression = true;
            // The output file is set per document, regression type and profiled item name.
            var actionFilePath = Properties.GetActionFilePath(Document.Name, RegressionType, name);
            profile.FilePath.SetPath(actionFilePath);
            if (noStatistics)
            {
                profile.FieldLevelStatistics = FieldLevelStatisticsType.NoStatistics;
            }
            else
            {
                profile.FieldLevelStatistics = FieldLevelStatisticsType.BasicStatistics;
            }
        }

        private static bool IsRegressionEnabled(IMetaElement element)
        {
            var field = element as BaseField;
            return field == null || field.IsRegressionEnabled;
        }

        private bool IsRegressionEnabled(string endMap)
        {
            var destinationElement = Document.GetDestinationElement(endMap);
            return IsRegressionEnabled(destinationElement);
        }

        private bool IsDataProfilingEnabled(DataflowChainItemBase item)
        {
            // Items that are not destinations always count as enabled; destinations use their own
            // profiling flag.
            return item.Action.ItemData is not DataflowItemDataDestination destination || destination.IsDataProfilingEnabled;
        }
    }
}
