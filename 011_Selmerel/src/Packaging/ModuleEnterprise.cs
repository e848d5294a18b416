/*
 * Builds a feature group that, when constructed, adds BuildInLicenseItems entries to the inherited
 * LicensedItems lists. It adds the workflow, server-manager, scheduler and EDI modules along with
 * task, builder, EDI and submission features. It fills only Modules and Features: no command is
 * added, and ModuleDataflow is not among its modules.
 */
namespace Selmerel.Packaging
{
    internal class ModuleEnterprise : PackageFeatureGroupBase
    {
        /// <summary>
        /// All registration happens here; there is no override that runs later.
        /// </summary>
        public ModuleEnterprise()
        {
            // mandetory modules
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleWorkflow);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleWorkflow2);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleServerManager);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleScheduler);
            LicensedItems.Modules.Add(BuildInLicenseItems.ModuleEdi);

            // features
            LicensedItems.Features.Add(BuildInLicenseItems.FileSystemAction);
            LicensedItems.Features.Add(BuildInLicenseItems.FtpTask);
            LicensedItems.Features.Add(BuildInLicenseItems.RunDataflow);
            LicensedItems.Features.Add(BuildInLicenseItems.RunDataflow2);
            LicensedItems.Features.Add(BuildInLicenseItems.RunWorkflow);
            LicensedItems.Features.Add(BuildInLicenseItems.RunWorkflow2);
            LicensedItems.Features.Add(BuildInLicenseItems.RunExe);
            LicensedItems.Features.Add(BuildInLicenseItems.SQLScript);
            LicensedItems.Features.Add(BuildInLicenseItems.SQLFile);
            LicensedItems.Features.Add(BuildInLicenseItems.SendMail);
            LicensedItems.Features.Add(BuildInLicenseItems.UploadFile);
            LicensedItems.Features.Add(BuildInLicenseItems.ForEach);
            LicensedItems.Features.Add(BuildInLicenseItems.Decision);
            LicensedItems.Features.Add(BuildInLicenseItems.Or);

            // WebServiceTransformation and RestWebService are also added by ModuleProfessional.
            LicensedItems.Features.Add(BuildInLicenseItems.WebServiceTransformation);
            LicensedItems.Features.Add(BuildInLicenseItems.RestWebService);

            LicensedItems.Features.Add(BuildInLicenseItems.DelimitedBuilder);
            LicensedItems.Features.Add(BuildInLicenseItems.FixedLengthBuilder);
            LicensedItems.Features.Add(BuildInLicenseItems.XmlBuilder);

            // InProcEntServer is added by no other module group in these files.
            LicensedItems.Features.Add(BuildInLicenseItems.InProcEntServer);

            LicensedItems.Features.Add(BuildInLicenseItems.Email);
            LicensedItems.Features.Add(BuildInLicenseItems.Email2);

            LicensedItems.Features.Add(BuildInLicenseItems.EdiBuilder);
            LicensedItems.Features.Add(BuildInLicenseItems.EdiDestinationFile);
            LicensedItems.Features.Add(BuildInLicenseItems.EDIParser);
            LicensedItems.Features.Add(BuildInLicenseItems.EDISourceFile);
            LicensedItems.Features.Add(BuildInLicenseItems.RunEdiAck);
            LicensedItems.Features.Add(BuildInLicenseItems.AS2Task);
            // Pushdown likewise appears only in this group.
            LicensedItems.Features.Add(BuildInLicenseItems.Pushdown);
            LicensedItems.Features.Add(BuildInLicenseItems.Reconcile);
            
            LicensedItems.Features.Add(BuildInLicenseItems.OCR);

            // Submission block; ModulePremium repeats only its first two entries, UpdateSubmission
            // and SubmissionDest.
            LicensedItems.Features.Add(BuildInLicenseItems.UpdateSubmission);
            LicensedItems.Features.Add(BuildInLicenseItems.SubmissionDest);
            LicensedItems.Features.Add(BuildInLicenseItems.CreateSubmission);
            LicensedItems.Features.Add(BuildInLicenseItems.UploadSubmissionResponse);
            LicensedItems.Features.Add(BuildInLicenseItems.DownloadSubmissionFile);
            LicensedItems.Features.Add(BuildInLicenseItems.AddUpdateSubmissionTransaction);
            LicensedItems.Features.Add(BuildInLicenseItems.GetSubmissionDetails);
            LicensedItems.Features.Add(BuildInLicenseItems.GetPortalUserDetails);
            LicensedItems.Features.Add(BuildInLicenseItems.Tableau);
        }
    }
}
