/*
 * Builds the profile viewer's toolbar by creating command objects, handing each one the viewer,
 * and adding their links to a given collection in an order set by the viewer's profile mode.
 * Transfer profiles get view switches, exports, log-level filters and search; data flow profiles
 * get the field view, plus transfer info for exception logs; data flow record logs get filters and
 * search. The search box pushes its text into the viewer and, in record-detail view, straight into
 * the log filter. Once building is done, the filter commands are given the filter label link so
 * they can update its text.
 */
using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Log;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    internal class ProfileToolbarBuilder : ToolBarBuilderBase
    {
        /// <summary>
        /// The builder can be made with only a bar manager, but BuildProfileViewerToolbar reads
        /// Viewer.ProfileMode, so Viewer must be set before building.
        /// </summary>
        public ProfileToolbarBuilder(ISelmerelBarManager barManager)
        {
            BarManager = barManager;
        }

        public ProfileToolbarBuilder(ProfileViewerWPF viewer, ISelmerelBarManager barManager):this(barManager)
        {
            Viewer = viewer;
        }

        public ProfileViewerWPF Viewer { get; set; }
        public ISelmerelBarManager BarManager { get; set; }

        public void BuildProfileViewerToolbar(ISelmerelBarCommandLinkCollection commands)
        {
            // Clearing first means a rebuild does not double the links; Refresh is always the
            // first item.
            commands.Clear();
            AddProfileLink(commands, typeof(ProfileCommandRefresh), false);

            // These stay null in modes that add no filter or label, which skips the wiring at the
            // end.
            ISelmerelBarCommandLink logFilterLabel = null;
            List<ProfileCommandChangeDetailLogLevel> filterCommands = null;

            // A mode matched by no case gets only the Refresh link.
            switch (Viewer.ProfileMode)
            {
                case ProfileMode.Transfer:
                    {
                        AddProfileLink(commands, typeof(ProfileCommandShowSource), false);
                        AddProfileLink(commands, typeof(ProfileCommandShowDestination), false);
                        AddProfileLink(commands, typeof(ProfileCommandTransferInfo), true);
                        AddProfileLink(commands, typeof(ProfileCommandFieldProfile), false);
                        AddProfileLink(commands, typeof(ProfileCommandDataQuality), false);
                        AddProfileLink(commands, typeof(ProfileCommandRecordLevelDetail), false);
                        

                        AddExportItems(commands);

                        filterCommands = AddFilterCommands(commands);

                        AddSearchTextCommand(commands);
                        AddProfileLink(commands, typeof(ProfileCommandPerformSearch), false);
                        AddProfileLink(commands, typeof(ProfileCommandPerformSearchRegex), false);

                        logFilterLabel = AddFilterLogLabel(commands);
                        break;
                    }

                case ProfileMode.DataFlowProfile:
                    {
                        // DestinationType is a string, so it is compared with the enum member's
                        // name.
                        if (Viewer.Info.DestinationType == Transfer.RecordType.Exception.ToString())
                        {
                            // show this for exceptions log
                            AddProfileLink(commands, typeof(ProfileCommandTransferInfo), true);
                        }

                        // this is used to display data flow profiles inside a "DataFlow"
                        AddProfileLink(commands, typeof(ProfileCommandFieldProfile), false);
                        break;
                    }

                case ProfileMode.DataFlowRecordLevelLog:
                    {
                        // this is used to display data flow logs inside a data flow
                        filterCommands = AddFilterCommands(commands);
                        AddSearchTextCommand(commands);
                        AddProfileLink(commands, typeof(ProfileCommandPerformSearch), false);
                        AddProfileLink(commands, typeof(ProfileCommandPerformSearchRegex), false);
                        logFilterLabel = AddFilterLogLabel(commands);
                        break;
                    }
            }

            // Done last because the label is created after the filter commands; each filter
            // command then writes its filter text to this one label.
            if (logFilterLabel != null && filterCommands != null)
            {
                filterCommands.ForEach(x => x.FilterLabel = logFilterLabel);
            }
        }

        private void AddExportItems(ISelmerelBarCommandLinkCollection commands)
        {
            // The three export commands sit in one popup button, whose link starts a new group.
            var popup = new ToolBarPopupButtonCommand("Profile", "ExportPopup")
            {
                Text = Localizable.Strings.Export,
                Image = IconManager.GetImage(Localizable.Images.ExportToExcel16),
            };

            AddProfileLink(popup.DefaultCommandLinks, typeof(ProfileCommandExportSummaryToExcel), false);
            AddProfileLink(popup.DefaultCommandLinks, typeof(ProfileCommandExportSourceRecordsToExcel), false);
            AddProfileLink(popup.DefaultCommandLinks, typeof(ProfileCommandExportSourceRecordsToDelimited), false);
            var popupLink = popup.CreateCommandLink();
            popupLink.BeginAGroup = true;
            commands.Add(popupLink);
        }

        private void AddSearchTextCommand(ISelmerelBarCommandLinkCollection commands)
        {
            var searchTextBox = new UiBarTextBoxCommand("Profile", "Search", "Search Profile", -1)
            {
                Width = 90
            };
            
            // Every edit of the box runs the handler below, so the search applies as the user
            // types in record-detail view.
            searchTextBox.ControlValueChanged += textBox_ControlValueChanged;

            // Each build that adds a search box replaces the viewer's reference with the new box.
            Viewer._SearchTextBox = searchTextBox;

            var link = searchTextBox.CreateCommandLink();
            commands.Add(link);
        }

        private void textBox_ControlValueChanged(object sender, EventArgs e)
        {
            try
            {
                // A missing or disposed viewer turns the edit into a no-op.
                if (Viewer == null || Viewer.IsDisposed) return;

                // The keyword is stored in every view; ProfileCommandPerformSearch reads it later.
                Viewer.SearchKeyword = ((sender as ISelmerelBarTextBoxCommand)).ControlValue;
                
                // Builds the same filter as ProfileCommandPerformSearch, with the level reset to
                // All.
                if (Viewer.ViewType == ViewType.RecordDetail)
                {
                    Viewer.LogFilter = new LogFilter
                    {
                        LogLevel = Transfer.LogLevelType.All,
                        SearchString = Viewer.SearchKeyword,
                        IsRegularExpression = Viewer.IsRegularExpression
                    };
                }
            }
            catch (System.Exception ex)
            {
                // Any exception is shown in an error box rather than escaping the event.
                InfoBox.ShowError(ex);
            }
        }

        private void AddDataQualityLink(ISelmerelBarCommandLinkCollection commands, Type type, DataQualityProfileWPF dqProfile)
        {
            // The type must derive from ProfileCommandDataQualityBase and have a parameterless
            // constructor, or creation or the cast throws; only DataQualityViewer is set here, and
            // Viewer stays null.
            var dq = (ProfileCommandDataQualityBase) Activator.CreateInstance(type);
            dq.DataQualityViewer = dqProfile;
            AddLink(commands, dq, BarManager);
        }

        private void AddProfileLink(ISelmerelBarCommandLinkCollection commands, Type commandType, bool beginAGroup)
        {
            // Same rule for ProfileCommandBase types; Viewer is assigned before the link is made
            // so the command can query it.
            var command = (ProfileCommandBase)Activator.CreateInstance(commandType);
            command.Viewer = Viewer;
            var link = MakeLink(command, BarManager);
            // beginAGroup is true only for the transfer info link.
            link.BeginAGroup = beginAGroup;
            commands.Add(link);
        }

        private List<ProfileCommandChangeDetailLogLevel> AddFilterCommands(ISelmerelBarCommandLinkCollection commands)
        {
            var filterButton = new ToolBarSplitButtonCommand("Profiler", "DetailFilter")
            {
                Image = IconManager.GetImage(Localizable.Images.Filter16),
                ToolTipText = Localizable.Strings.RecordDetailFilter,
            };

            // Enum.GetValues lists a value once per member name, so members sharing a number
            // repeat; boxed enum values compare by value, so each number gets one command, and
            // members valued 1, 1, 2 give two commands.
            var filterTypes = Enum.GetValues(typeof(LogLevelType));
            // Capacity is an upper bound once duplicates are skipped.
            var filterCommands = new List<ProfileCommandChangeDetailLogLevel>(filterTypes.Length);
            var alreadyAdded=new List<object>();

            foreach (var ft in filterTypes)
            {
                if (alreadyAdded.Contains(ft)) continue;
                alreadyAdded.Add(ft);
                // Each level command gets the viewer and is placed in the split button's own link
                // list.
                var c = new ProfileCommandChangeDetailLogLevel((LogLevelType) ft);
                filterCommands.Add(c);
                c.Viewer = Viewer;
                AddLink(filterButton.DefaultCommandLinks, c);
            }

            commands.Add(filterButton.CreateCommandLink());

            //--Explicitly specify the default command so the left part of the
            //-- split button is not empty
            filterButton.Command = new ProfileCommandChangeDetailLogLevelDummy
            {
                Viewer = Viewer,
                MenuImage = filterButton.Image,
                ToolbarImage = filterButton.Image
            };

            // Returned so the caller can attach the filter label after creating it.
            return filterCommands;
        }

        private ISelmerelBarCommandLink AddFilterLogLabel(ISelmerelBarCommandLinkCollection commands)
        {
            // The label starts with the current filter's text, or stays empty when no filter is
            // set.
            var label = new ToolBarLabelCommand("LogFilterLabel", "LogFilterLabel", "", -1);
            if (Viewer.LogFilter!=null)
                label.Text = Viewer.LogFilter.ToString();
            var link = label.CreateCommandLink();
            AddLink(commands, link, true);
            // The returned link is the one ProfileCommandChangeDetailLogLevel writes its filter
            // text to.
            return link;
        }
    }
}
