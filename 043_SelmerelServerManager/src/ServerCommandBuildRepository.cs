/*
 * Builds a new multi-tenant database and repository after the user picks a connection and confirms
 * a reset. PerformAsync asks for the connection and the confirmation on the UI dispatcher, runs
 * the build on the thread pool, then returns to the dispatcher to show success and refresh the
 * deployment tree. GetDbInfo is overridden to ask for a database name and to offer only repository
 * providers.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Media;

namespace Selmerel.ServerManager
{
    class ServerCommandBuildRepository : ServerCommandRepositoryBase
    {
        public ServerCommandBuildRepository()
        {
            Descriptor = Localizable.Commands.ServerCommandBuildRepository;

            ImageSource image = IconManager.GetImage(Localizable.Images.BuildCluster16);
            ToolbarImage = image;
            MenuImage = image;

            IsAsync = true;
        }
        public override bool Enabled => base.Enabled && !IsServerDown();

        protected override async Task PerformAsync()
        {
            DatabaseInfo dbInfo = null;
            bool confirmed = false;

            // The dialogs must run on the UI thread; a return inside the lambda only leaves the
            // lambda, so dbInfo and confirmed carry the outcome out to the checks below.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                dbInfo = GetDbInfo();

                if (dbInfo == null)
                    return;

                var result = InfoBoxWPF.ShowYesNo(Localizable.Messages.ThisactionwillresettherepositoryifitalreadyexistsDoyouwishtocontinue.Text);

                if (result != MessageBoxResult.Yes)
                    return;

                confirmed = true;
            });

            if (dbInfo == null || !confirmed)
                return;

            try
            {
                ToastNotification.ShowInfo("Building repository, please wait...");

                // The build runs off the UI thread so the window stays responsive; any exception
                // it throws resurfaces at this await and reaches the catch below.
                await Task.Run(() =>
                {
                    BuildMultiTenantDbAndRepo(dbInfo);
                });

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    ToastNotification.ShowSuccess(Localizable.Messages.RepositorySuccessfullyBuilt_PleaseConfigureYourServerToUseTheNewRepository.Text);
                    RefreshDeploymentTree();
                });
            }
            catch (DbProviderException exp)
            {
                // The error dialog is sent back to the UI thread because the exception may come
                // from the thread pool; other exception types are not caught here.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    InfoBoxWPF.ShowError(exp);
                });
            }
        }
        protected override DatabaseInfo GetDbInfo()
        {
            var connUIWPF = new ConnectionInfoUIWPF();
            connUIWPF.AskForDatabaseName = true;

            List<DataProviderType> allowedDataProviders = new();
            allowedDataProviders.AddRange(JaldaLinContext.Client.DbProviders.GetRepositoryDbProviders());

            return connUIWPF.GetDbInfo(null, "ServerDbInfo", false, allowedDataProviders.ToList());
        }
    }
}
