/*
 * Edits a server's connection properties, diagnostic options and database info in a document
 * window. ShowData loads three server objects asynchronously, puts empty defaults in place of
 * nulls, and hands them to the connection control. Both save paths ask the user to confirm a
 * server reboot before handing off to the control. Closing prompts to save when the connection
 * control or its diagnostics child has changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.IDE;
using Selmerel.UserInterface.WPF;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DocumentWindowServerConnectionPropertiesWPF.xaml
    /// </summary>
    public partial class DocumentWindowServerConnectionPropertiesWPF : DocumentWindowCustomPersistableWPF, ISupportsSaveAsync
    {
        public DocumentWindowServerConnectionPropertiesWPF(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();
        }

        public override bool CanCloseWindow
        {
            get
            {
                if (serverConnectionControl.AnyChanges || serverConnectionControl.serverDiagnosticOptionsControl.AnyChanges)
                {
                    // The prompt offers Yes, No and Cancel, with Cancel as default. Cancel keeps
                    // the window open, No closes it and discards the changes, and Yes closes it
                    // only if Save returns true, which also requires the user to accept the reboot
                    // prompt.
                    string question = String.Format(Messages.DoYouWantToSaveChangesToP0.Text, Text);

                    var result = InfoBoxWPF.ShowYesNoWithCancel(Window.GetWindow(this), question, MessageBoxResult.Cancel);

                    if (result == MessageBoxResult.Cancel) return false;
                    else if (result == MessageBoxResult.No) return true;

                    return Save();
                }
                else
                {
                    return !serverConnectionControl.AnyChanges;
                }
            }
        }
        /// <summary>
        /// ShowData copies this into the control, so it must be set before ShowData runs to take
        /// effect.
        /// </summary>
        public bool IsClusterDbConfigured { get; set; } = false;
        
        public override bool Save()
        {
            if (InfoBoxWPF.ShowYesNo(Messages.ThisactionwillresultinarebootoftheserverandanyrunningjobswillbeterminatedDoyouwishtocontinue.Text) == MessageBoxResult.No)
            {
                return false;
            }

            return serverConnectionControl.Save();
        }

        public async Task<bool> SaveAsync()
        {
            if (InfoBoxWPF.ShowYesNo(Messages.ThisactionwillresultinarebootoftheserverandanyrunningjobswillbeterminatedDoyouwishtocontinue.Text) == MessageBoxResult.No)
            {
                return false;
            }

            return await serverConnectionControl.SaveAsync();
        }

        public async Task ShowData()
        {
            try
            {
                // Cloud deployments use a title without the server name.
                Text = JaldaLinContext.IsCloudDeployment
                    ? string.Format(Strings.ServerConnectionProperties)
                    : string.Format(Strings.ServerConnectionPropertiesP0, Server.Name);

                // Any of the three loads that returns null is replaced by a default instance, so
                // the control never receives null from them.
                var serverConnectProperties = await ServerAsync.LoadServerConnectPropertiesAsync() ??
                    new ServerConnectProperties();

                var serverConnectPropertiesGeneral = await ServerAsync
                    .LoadServerConnectPropertiesGeneralAsync() ??
                    new ServerConnectPropertiesGeneral();

                var dbInfo = await ServerAsync.LoadServerDatabaseInfoAsync();

                serverConnectionControl.ServerDbInfo = dbInfo ?? new DatabaseInfo();

                serverConnectionControl.IsClusterConfigured = IsClusterDbConfigured;

                serverConnectionControl.ServerConnectionProperties = serverConnectProperties;
                serverConnectionControl.CurrentInstance = serverConnectPropertiesGeneral;
            }
            catch (ServerException ex)
            {
                // Only ServerException is shown in a dialog; any other exception propagates to the
                // caller.
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
