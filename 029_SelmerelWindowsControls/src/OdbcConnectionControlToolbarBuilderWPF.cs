/*
 * Builds the toolbar shown by the ODBC connection control. BuildToolbar either adds nothing or
 * adds three plain command links and two split buttons. In both cases it assigns the IDE bar
 * manager to the toolbar. Every command it creates is handed the owning control and that control's
 * DbInfo, so odbcConnectionControl must be set before BuildToolbar is called. Each split button
 * and each of its item buttons is registered in the bar manager's command collection before its
 * link is created and added to the split button or the toolbar.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using System;
using System.Collections.Generic;

namespace Selmerel.WindowsControls
{
    public class OdbcConnectionControlToolbarBuilderWPF : ToolBarBuilderBase
    {
        /// <summary>
        /// When true, BuildToolbar adds no command links; it only assigns the bar manager, leaving
        /// the toolbar empty.
        /// </summary>
        public bool ShowOnlyConnectionString { get; set; }

        /// <summary>
        /// The control whose DbInfo every created command works on; it is dereferenced for each
        /// command, so a null value fails the first command creation.
        /// </summary>
        public OdbcConnectionControlWPF odbcConnectionControl { get; set; }



        /// <summary>
        /// Uses the IDE-wide bar manager from IdeManager for every command, so these commands share
        /// that manager's command collection.
        /// </summary>
        public void BuildToolbar(ISelmerelToolBar toolBar)
        {
            ISelmerelBarManager ISelmerelBarManager;
            ISelmerelBarManager = IdeManager.BarManager;

            if (!ShowOnlyConnectionString)
            {
                this.AddCommandLink(toolBar.CommandLinks, typeof(CommandUseDsnWPF), ISelmerelBarManager);
                this.AddCommandLink(toolBar.CommandLinks, typeof(CommandUseConnectionStringWPF), ISelmerelBarManager);
                this.AddCommandLink(toolBar.CommandLinks, typeof(CommandShowDriverAttributesUIWPF), ISelmerelBarManager);
                // The split buttons come after the three plain links, so they appear after them in
                // the toolbar's link collection.
                this.AddSplitButtonCommandsForDefaultDriverAttributes(toolBar, ISelmerelBarManager);
                this.AddSplitButtonCommandsForSampleConnectionStrings(toolBar, ISelmerelBarManager);
            }
            // Runs even when ShowOnlyConnectionString skips all commands.
            toolBar.BarManager = ISelmerelBarManager;
        }

        /// <summary>
        /// Wraps a freshly created command in a link through MakeLink and appends it to the given
        /// collection, keeping the call order as toolbar order.
        /// </summary>
        void AddCommandLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandType, ISelmerelBarManager ISelmerelBarManager)
        {
            ISelmerelBarCommandLink commandLink = MakeLink(CreateCommand(commandType), ISelmerelBarManager);
            commandLinks.Add(commandLink);
        }



        /// <summary>
        /// Creates a command by reflection from its type, so commandClass needs a public
        /// parameterless constructor and must derive from OdbcUICOmmandsBaseWPF, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public OdbcUICOmmandsBaseWPF CreateCommand(System.Type commandClass)
        {


            OdbcUICOmmandsBaseWPF command;
            command = (OdbcUICOmmandsBaseWPF)System.Activator.CreateInstance(commandClass);
            // Both the control and its current DbInfo object are passed in, so the command works
            // on whatever DbInfo the control holds at build time.
            command.OdbcConnectionControl = this.odbcConnectionControl;
            command.DbInfo = this.odbcConnectionControl.DbInfo;
            return command;
        }


        /// <summary>
        /// Adds a split button whose drop-down holds one checkable button per sample connection
        /// string; clicking one runs a ConnectionStringCommandsWPF carrying that sample.
        /// </summary>
        private void AddSplitButtonCommandsForSampleConnectionStrings(ISelmerelToolBar toolBar, ISelmerelBarManager ISelmerelBarManager)
        {
            List<OdbcSampleConnectionString> dataProviders = OdbcSampleConnectionStrings.GetDatabaseTypes();

            // A null list adds no split button at all; an empty list still adds the split button,
            // with no items.
            if (dataProviders != null)
            {
                ToolBarSplitButtonCommand splitButtonCommand;
                splitButtonCommand = new ToolBarSplitButtonCommand("Connection", "SampleConnectionStrings");
                splitButtonCommand.Text = Strings.SampleConnectionStrings;
                splitButtonCommand.Image = IconManager.GetImage(Images.AutoConnectString16);
                splitButtonCommand.Category = "OdbcCommands";
                ToolBarSplitButtonCommand tbscSampleConnStr;
                tbscSampleConnStr = splitButtonCommand;

                // The split button is registered before its items so that it exists in the
                // manager's collection when their links are attached to it.
                ISelmerelBarManager.Commands.Add(tbscSampleConnStr);

                foreach (OdbcSampleConnectionString providerName in dataProviders)
                {
                    ConnectionStringCommandsWPF command;
                    command = new ConnectionStringCommandsWPF();
                    command.DbInfo = this.odbcConnectionControl.DbInfo;
                    command.ConnectionString = providerName;
                    command.OdbcConnectionControl = this.odbcConnectionControl;

                    // Repeats until the first character is not whitespace, for example a name that
                    // starts with a newline and spaces loses one leading character per pass. The
                    // cleaned name is written back onto the shared sample object, so later readers
                    // of ProviderName see it too.
                    while (string.IsNullOrWhiteSpace(providerName.ProviderName[0].ToString()))
                    {
                        providerName.ProviderName = providerName.ProviderName.RemoveFirstChar().RemoveChars(new char[] { '\n' });
                    }
                    command.Name = providerName.ProviderName;

                    // The tooltip inserts the provider name into the localized message's
                    // placeholder.
                    command.Descriptor = new LocalizableCommand { MenuItemText = providerName.ProviderName, TooltipText = string.Format(Messages.InsertTheSampleStringForTheDataProviderP0.Text, providerName.ProviderName) }; ;

                    ToolBarButtonCommand m_Button;
                    m_Button = new ToolBarButtonCommand(command);
                    m_Button.Category = "OdbcCommands";
                    // Checkable plus singlecheckable are set on every item button in the same way.
                    m_Button.Checkable = true;
                    m_Button.singlecheckable = true;
                    ToolBarButtonCommand tbbSampltConnStr;
                    tbbSampltConnStr = m_Button;

                    ISelmerelBarManager.Commands.Add(tbbSampltConnStr);

                    // Each item is reached only through the split button's DefaultCommandLinks,
                    // not through a direct toolbar link.
                    tbscSampleConnStr.DefaultCommandLinks.Add(tbbSampltConnStr.CreateCommandLink());
                }
                // Only one link, for the split button itself, goes onto the toolbar.
                toolBar.CommandLinks.Add(tbscSampleConnStr.CreateCommandLink());
            }
        }
        /// <summary>
        /// Mirrors the sample-connection-string builder for the default driver attribute sets: one
        /// checkable item per set, each running CommandPopulateDriverAttributesWPF with that set.
        /// </summary>
        private void AddSplitButtonCommandsForDefaultDriverAttributes(ISelmerelToolBar toolBar, ISelmerelBarManager ISelmerelBarManager)
        {
            OdbcDriverAttributesColl dataProv_DriverAttributes;
            dataProv_DriverAttributes = new OdbcDriverAttributesColl();
            // The list is stored on a new collection object and null-checked there; a null list
            // adds no split button.
            dataProv_DriverAttributes.DriverAttributesColl = OdbcDriverAttributesColl.GetDatabaseTypes();

            if (dataProv_DriverAttributes.DriverAttributesColl != null)
            {
                ToolBarSplitButtonCommand splitButtonCommand;
                splitButtonCommand = new ToolBarSplitButtonCommand("DriverAttributes", "DefaultDriverAttributes");
                splitButtonCommand.Text = Strings.DefaultDriverAttributes;
                splitButtonCommand.Image = IconManager.GetImage(Images.AutoProperties16);
                splitButtonCommand.Category = "OdbcCommands";
                ToolBarSplitButtonCommand tbscDriverAttributes;
                tbscDriverAttributes = splitButtonCommand;

                ISelmerelBarManager.Commands.Add(tbscDriverAttributes);

                foreach (OdbcDriverAttributes driverAttributes in dataProv_DriverAttributes.DriverAttributesColl)
                {
                    CommandPopulateDriverAttributesWPF command;
                    command = new CommandPopulateDriverAttributesWPF();
                    command.DbInfo = this.odbcConnectionControl.DbInfo;
                    command.OdbcConnectionControl = this.odbcConnectionControl;
                    command.OdbcDriverAttributes = driverAttributes;

                    // Same leading-whitespace loop as for the sample strings; the trimmed name is
                    // written back onto the driver attribute object.
                    while (string.IsNullOrWhiteSpace(driverAttributes.ProviderName[0].ToString()))
                    {
                        driverAttributes.ProviderName = driverAttributes.ProviderName.RemoveFirstChar().RemoveChars(new char[] { '\n' });
                    }
                    command.Name = driverAttributes.ProviderName;
                    // The tooltip uses a localized format string with the provider name as its
                    // only argument.
                    command.Descriptor = new LocalizableCommand { MenuItemText = string.Format(driverAttributes.ProviderName), TooltipText = string.Format(Strings.UseTheDefaultDriverAttributesForTheDataProviderP0, driverAttributes.ProviderName) }; ;

                    ToolBarButtonCommand m_Button;
                    m_Button = new ToolBarButtonCommand(command);
                    m_Button.Category = "OdbcCommands";
                    m_Button.Checkable = true;
                    m_Button.singlecheckable = true;
                    ToolBarButtonCommand tbbDriverAttributes;
                    tbbDriverAttributes = m_Button;

                    ISelmerelBarManager.Commands.Add(tbbDriverAttributes);

                    // The item link goes into the split button's drop-down rather than onto the
                    // toolbar.
                    tbscDriverAttributes.DefaultCommandLinks.Add(tbbDriverAttributes.CreateCommandLink());
                }
                toolBar.CommandLinks.Add(tbscDriverAttributes.CreateCommandLink());
            }
        }
    }
}
