/*
 * Checks a deployment before it is deployed. The checks run in a fixed order: cluster settings,
 * archive, config, name format, name uniqueness, and finally that no deployment is already in
 * progress. Checking stops at the first failure. Each failing check shows its own message box and
 * returns false, so the caller only receives a yes-or-no answer.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Linq;

namespace Selmerel.WindowsControls.ScheduleUI;

 public class DeploymentValidator
 {
     private readonly Deployment[] _Deployments;
     private readonly Deployment _CurrentDeployment;

     /// <summary>
     /// A write-only property: assigning a message string shows it to the user straight away.
     /// </summary>
     private string _ErrorMessage
     {
         set { InfoBoxWPF.ShowMessage(value); }
     }

     /// <summary>
     /// `deployments` is the existing list, used by the uniqueness and in-progress checks.
     /// </summary>
     public DeploymentValidator(Deployment currentDeployment, Deployment[] deployments)
     {
         _CurrentDeployment = currentDeployment;
         _Deployments = deployments;
     }

     public bool ValidateDeployment()
     {
         if (!ValidateClusterSettings()) return false;
         if (!ValidateArchive()) return false;
         if (!ValidateConfig()) return false;

         if (!ValidateDeploymentName()) return false;
         if (!CheckUniqueDeploymentName()) return false;

         if (!CheckDeploymentInProgress()) return false;

         return true;
     }

     private bool ValidateClusterSettings()
     {
         // The cluster settings of the current server must exist and must name a deployment
         // directory with a non-blank UNC path.
         var clusterSettings = JaldaLinContext.Client.Servers.Current.ClusterSettings;

         if (clusterSettings == null)
         {
             _ErrorMessage = Localization.Localizable.Messages.Clustersettingsnotfound.Text;
             return false;
         }

         if (string.IsNullOrWhiteSpace(clusterSettings.DeploymentDirectory?.UncPath))
         {
             _ErrorMessage = Localization.Localizable.Messages.ClusterDeploymentisnotspecifiedPleasespecifydeploymentdirectoryinClusterSettings.Text;
             return false;
         }

         return true;
     }

     private bool ValidateArchive()
     {
         // The archive must be given, must exist and be accessible, and must be of type `Car`.
         // Each of these failures has its own message.
         if (string.IsNullOrWhiteSpace(_CurrentDeployment.UserArchiveFilePath))
         {
             _ErrorMessage = Localization.Localizable.Messages.ArchivePathisnotspecifiedPleasespecifyanarchivefile.Text + Localization.Localizable.Messages.car1.Text + Localization.Localizable.Messages.fordeployment.Text;
             return false;
         }

         if (!FilePath.IsFileExists(_CurrentDeployment.UserArchiveFilePath, JaldaLinContext.Client.ResourceCatalogContext, false))
         {
             _ErrorMessage = Localization.Localizable.Messages.ArchivePathDoesNotExistOrAccessPermissionsAreInsufficient.Text;
             return false;
         }

         if (FilePath.GetFileType(_CurrentDeployment.UserArchiveFilePath) != FileType.Car)
         {
             _ErrorMessage = string.Format(Localization.Localizable.Messages.ArchiveFileIsInvalidItIsSupposedToBeArchive.Text, _CurrentDeployment.UserArchiveFilePath);
             return false;
         }

         return true;
     }

     private bool ValidateConfig()
     {
         // The config file is optional. When a path is given, it must exist and be of type `Cfg`.
         var resourceCatalog = JaldaLinContext.Client.ResourceCatalogContext;

         // Config path is optional
         if (!string.IsNullOrWhiteSpace(_CurrentDeployment.UserConfigFilePath) && !FilePath.IsFileExists(_CurrentDeployment.UserConfigFilePath, resourceCatalog, false))
         {
             _ErrorMessage = Localization.Localizable.Messages.ConfigPathDoesNotExistOrAccessPermissionsAreInsufficient.Text;
             return false;
         }
         // Config path is optional
         if (!string.IsNullOrWhiteSpace(_CurrentDeployment.UserConfigFilePath) && FilePath.GetFileType(_CurrentDeployment.UserConfigFilePath) != FileType.Cfg)
         {
             _ErrorMessage = string.Format(Localization.Localizable.Messages.ConfigFileIsInvalidItIsSupposedToBeConfig.Text, _CurrentDeployment.UserConfigFilePath);
             return false;
         }

         return true;
     }

     private bool ValidateDeploymentName()
     {
         if (string.IsNullOrWhiteSpace(_CurrentDeployment.Name) || ContainsInvalidChars(_CurrentDeployment.Name))
         {
             // Reuses the "not a valid server name" message: swaps the word "server" for
             // "deployment", puts the name into `{0}`, then strips any trailing run of space,
             // brace and '1' characters to drop the unused `{1}` placeholder.
             _ErrorMessage = Localization.Localizable.Messages.P0IsNotAValidServerName_P1.Text.Replace(Localization.Localizable.Strings.server1, Localization.Localizable.Strings.deployment1)
                 .Replace("{0}", _CurrentDeployment.Name).TrimEnd(" {1}".ToCharArray());
             return false;
         }
         return true;
     }
     
     private bool ContainsInvalidChars(string name)
     {
         // These are the characters Windows does not allow in file names.
         var invalidChars = new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

         return name.Any(c => invalidChars.Contains(c));
     }

     private bool CheckUniqueDeploymentName()
     {
         // Fails if any other deployment in the list has the same name. The current deployment
         // object itself is excluded by the `!=` comparison.
         if (_Deployments.Any(d => d.Name == _CurrentDeployment.Name && d != _CurrentDeployment))
         {
             InfoBoxWPF.ShowError(Localization.Localizable.Messages.PleaseEnterAUniqueName.Text);
             return false;
         }
         return true;
     }

     private bool CheckDeploymentInProgress()
     {
         // The status is compared as text with the description of the `InProgress` value.
         if (GetCurrentStatus(_CurrentDeployment) == EnumProcessor.GetDescription(DeploymentStatus.InProgress))
         {
             InfoBoxWPF.ShowError(Localization.Localizable.Messages.PleaseWaitTillTheDeplopymentCompletes.Text);
             return false;
         }
         return true;
     }

     private string GetCurrentStatus(Deployment currentDeployment)
     {
         // Looks up the status by name, using the first match. A name that is not in the list is
         // reported as `Undeployed`.
         var deployment = _Deployments.FirstOrDefault(deployment => deployment.Name == currentDeployment.Name);
         if (deployment != null)
         {
             return deployment.Status;
         }
         return DeploymentStatus.Undeployed.ToString();
     }
 }
