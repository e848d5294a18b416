/*
 * Defines the ODBC connection-screen commands. Three of them switch the connection control between
 * the DSN, connection-string and driver-attribute panels, and two more fill the editor or the
 * property grid. Every command works on the DbInfo and OdbcConnectionControl fields it inherits.
 * Each Enabled and Checked getter tests DbInfo for null first, so OdbcConnectionControl is read
 * only once DbInfo exists. Enabled and Checked come from the current OdbcConnectionInfoType
 * together with which panel is visible.
 */
using System;
using System.Windows;
using Selmerel.BaseControls.UIHelper;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using IconManager = Selmerel.WindowsControls.IconManager;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Base class for the ODBC commands. Its own Perform throws a localized not-implemented
    /// exception, so any subclass meant to be run overrides Perform.
    /// </summary>
    public class OdbcUICOmmandsBaseWPF : Selmerel.IDE.CommandBaseWPF
    {
        /// <summary>
        /// Connection settings that subclasses read and change. While it is null, every Enabled and
        /// Checked override returns false before the control is touched.
        /// </summary>
        public DatabaseInfo DbInfo;
        public OdbcConnectionControlWPF OdbcConnectionControl;

        public OdbcUICOmmandsBaseWPF()
        {
            Category = "ODBC UI";
        }

        protected override void Perform()
        {
            throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text);
        }
    }

    /// <summary>
    /// Puts a sample connection string into the editor as a snippet. It is enabled only in
    /// connection-string mode while that panel is visible.
    /// </summary>
    class ConnectionStringCommandsWPF :OdbcUICOmmandsBaseWPF
    {
        /// <summary>
        /// The sample to insert. When it is null, Perform does nothing.
        /// </summary>
        public OdbcSampleConnectionString ConnectionString;

        public override bool Enabled
        {
            get
            {
                return DbInfo != null && DbInfo.OdbcConnectionInfoType ==
                    OdbcConnectionInfoType.ConnectionString && UIHelper.VisibilityToBoolConversion(OdbcConnectionControl.panelConnectionStrings.Visibility);
            }
        }

        protected override void Perform()
        {
            if (ConnectionString!=null)
            {
                var codeSnippetBuilder = new ConnectionStringSnippetBuilderWPF();
                // The editor is emptied before the snippet is activated, so the sample is not
                // mixed with whatever string was typed before.
                OdbcConnectionControl.textBoxConnectionString.SqlEditor.Text = String.Empty;//clear off the connection string editor
                OdbcConnectionControl.textBoxConnectionString.SqlEditor.ActivateSnippet(codeSnippetBuilder.BuildConnectionStringSnippet(ConnectionString));
            }
        }
    }

    /// <summary>
    /// Switches the screen to DSN mode. It shares CheckGroupName with the connection-string and
    /// driver-attribute commands.
    /// </summary>
    class CommandUseDsnWPF : OdbcUICOmmandsBaseWPF
    {

        public CommandUseDsnWPF()
        {
            IsCheckable = true;
            Descriptor = Localization.Localizable.Commands.CommandUseDsn;
            Name = "Use DSN";
            CheckGroupName = "OdbcConnectionScreenTabs";
            Category = "OdbcCommands";
            this.ToolbarImage = IconManager.GetImage(Localizable.Images.ODBC16);
            MenuImage = ToolbarImage;
        }

        /// <summary>
        /// Needs both the DSN info type and a visible DSN panel. Either one alone gives false.
        /// </summary>
        public override bool Checked
        {
            get
            {
                return DbInfo != null && DbInfo.OdbcConnectionInfoType ==
                    OdbcConnectionInfoType.DSN && UIHelper.VisibilityToBoolConversion(OdbcConnectionControl.panelDSN.Visibility);
            }
        }

        protected override void Perform()
        {
            // The info type is set before the panel changes, so after both steps Checked sees DSN
            // and a visible panel.
            DbInfo.OdbcConnectionInfoType = OdbcConnectionInfoType.DSN;
            OdbcConnectionControl.ClearAndMakeDsnPanelVisible();
        }
    }


    /// <summary>
    /// Switches the screen to connection-string mode, mirroring the DSN command with its own type
    /// and panel.
    /// </summary>
    class CommandUseConnectionStringWPF :OdbcUICOmmandsBaseWPF
    {
        public CommandUseConnectionStringWPF()
        {
            IsCheckable = true;
            Descriptor = Localizable.Commands.CommandUseConnectionString;
            Name = "Use Connection String";
            Category = "OdbcCommands";
            CheckGroupName = "OdbcConnectionScreenTabs";
            this.ToolbarImage = IconManager.GetImage(Localizable.Images.ConnectString16);
            MenuImage = ToolbarImage;
        }

        public override bool Checked
        {
            get
            {
                return DbInfo != null && DbInfo.OdbcConnectionInfoType ==
                     OdbcConnectionInfoType.ConnectionString && UIHelper.VisibilityToBoolConversion(OdbcConnectionControl.panelConnectionStrings.Visibility);
            }
        }

        protected override void Perform()
        {
            DbInfo.OdbcConnectionInfoType = OdbcConnectionInfoType.ConnectionString;
            OdbcConnectionControl.ClearAndMakeConnectionStringPanel();
        }
    }


    /// <summary>
    /// Shows the driver-attribute panel without changing OdbcConnectionInfoType. Its Checked
    /// depends only on that panel's visibility.
    /// </summary>
    class CommandShowDriverAttributesUIWPF : OdbcUICOmmandsBaseWPF
    {
        public CommandShowDriverAttributesUIWPF()
        {
            IsCheckable = true;
            Descriptor = Localizable.Commands.CommandShowDriverAttributesUI;
            Name = "Specify Driver Attributes";
            Category = "OdbcCommands";
            CheckGroupName = "OdbcConnectionScreenTabs";
            this.ToolbarImage = IconManager.GetImage(Localizable.Images.Properties16);
            MenuImage = ToolbarImage;
        }

        public override bool Checked
        {
            get
            {
                return DbInfo != null && 
                    UIHelper.VisibilityToBoolConversion(OdbcConnectionControl.panelDriverAttributes.Visibility);
            }
        }

        protected override void Perform()
        {
            OdbcConnectionControl.MakeDriverAttributesPanelVisible();
        }
    }

    /// <summary>
    /// Loads the OdbcDriverAttributes field into the driver-attribute property grid. It is not
    /// checkable, unlike the panel-switching commands.
    /// </summary>
    class CommandPopulateDriverAttributesWPF : OdbcUICOmmandsBaseWPF
    {
        public OdbcDriverAttributes OdbcDriverAttributes;

        public CommandPopulateDriverAttributesWPF()
        {
            Descriptor = Localizable.Commands.CommandPopulateDriverAttributes;
            Name = "Specify Driver Attributes";
            Category = "OdbcCommands";
        }

        public override bool Enabled
        {
            get
            {
                return DbInfo != null && 
                    UIHelper.VisibilityToBoolConversion(OdbcConnectionControl.panelDriverAttributes.Visibility);
            }
        }

        protected override void Perform()
        {
            // The chained assignment first stores the attributes in DbInfo, then gives the same
            // value to the property grid. A null DbInfo throws here.
            OdbcConnectionControl.propertyGridDriverAttributes.propertyGrid.DataObject = DbInfo.OdbcDriverAttributes = OdbcDriverAttributes;
        }

    }
}
