/*
 * Groups eight workflow action templates for submission, portal user and organization file server
 * tasks. Each constructor sets a name, a descriptor and an icon, and each GetEditorPages returns
 * exactly one wizard page type. Three descriptors are built from fixed English strings rather than
 * localized resources. Three icons use literal names, while the rest take their keys from the
 * localized image names.
 */
using System;
using Selmerel.Transfer.Wizards;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Template that updates a submission's status; it shares the literal AS2Tasks icon with the
    /// download template below.
    /// </summary>
    public class WorkflowActionTemplateUpdateSubmissionStatus : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateUpdateSubmissionStatus()
        {
            Name = "UpdateSubmission";
            Descriptor = Localizable.FlowTemplates.UpdateSubmissionStatus;
            Image = IconManager.GetImage("AS2Tasks");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
                   {
                       typeof (WizardPageUpdateSubmission)
                   };
        }
    }

    /// <summary>
    /// Template for uploading a submission response; its icon key comes from the localized image
    /// names rather than a literal.
    /// </summary>
    public class WorkflowActionTemplateUploadSubmissionResponse : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateUploadSubmissionResponse()
        {
            Name = "UploadSubmissionResponse";
            Descriptor = Localizable.FlowTemplates.UploadSubmissionResponse;
            Image = IconManager.GetImage(Localizable.Images.UploadSubmission);
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
                   {
                       typeof(WizardPageUploadSubmissionResponse),
                   };
        }
    }

    /// <summary>
    /// Template for creating a submission; both its descriptor and its icon key come from localized
    /// resources.
    /// </summary>
    public class WorkflowActionTemplateCreateSubmission : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateCreateSubmission()
        {
            Name = "CreateSubmission";
            Descriptor = Localizable.FlowTemplates.CreateSubmission;
            Image = IconManager.GetImage(Localizable.Images.CreateSubmission);
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
                   {
                       typeof (WizardPageCreateSubmission)
                   };
        }
    }

    /// <summary>
    /// Template for getting submission details; its icon key is the localized get-submission image,
    /// which differs from its name.
    /// </summary>
    public class WorkflowActionTemplateGetSubmissionDetails : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateGetSubmissionDetails()
        {
            Name = "GetSubmissionDetails";
            Descriptor = Localizable.FlowTemplates.GetSubmissionDetails;
            Image = IconManager.GetImage(Localizable.Images.GetSubmission);
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
                   {
                       typeof (WizardPageGetSubmissionDetails)
                   };
        }
    }

    /// <summary>
    /// Template for fetching portal user details; its descriptor wraps a fixed English string, so
    /// this text is not localized.
    /// </summary>
    public class WorkflowActionTemplateGetPortalUserDetails : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateGetPortalUserDetails()
        {
            Name = "GetPortalUserDetails";
            Descriptor = new FlowTemplateDesc("Get Portal User Details");
            Image = IconManager.GetImage(Localizable.Images.UserPortal);
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
                   {
                       typeof (WizardPageGetPortalUserDetails)
                   };
        }
    }

    /// <summary>
    /// Template for downloading a submission file; both its descriptor text and its icon name are
    /// literals.
    /// </summary>
    public class WorkflowActionTemplateDownloadSubmissionFile : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateDownloadSubmissionFile()
        {
            Name = "DownloadSubmissionFile";
            Descriptor = new FlowTemplateDesc("Download Submission File");
            Image = IconManager.GetImage("AS2Tasks");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
                   {
                       typeof (WizardPageDownloadSubmissionFile)
                   };
        }
    }

    /// <summary>
    /// Template whose internal name, AddUpdateSubmissionTransaction, differs from its displayed
    /// text, Manage Submission Transaction; searching by one will not find the other.
    /// </summary>
    public class WorkflowActionTemplateAddUpdateSubmissionTransaction : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateAddUpdateSubmissionTransaction()
        {
            Name = "AddUpdateSubmissionTransaction";
            Descriptor = new FlowTemplateDesc("Manage Submission Transaction");
            Image = IconManager.GetImage(Localizable.Images.ManageSubmission);
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
            {
                typeof (WizardPageAddUpdateSubmissionTransaction)
            };
        }
    }

    /// <summary>
    /// Template for getting an organization's file server details, with a localized descriptor and
    /// the literal FileServer icon.
    /// </summary>
    public class WorkflowActionTemplateGetOrganizationFileServerDetails : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateGetOrganizationFileServerDetails()
        {
            Name = "GetOrganizationFileServerDetails";
            Descriptor = Localizable.FlowTemplates.GetOrganizationFileServerDetails;
            Image = IconManager.GetImage("FileServer");
        }

        public override Type[] GetEditorPages()
        {
            return new Type[]
                   {
                       typeof(WizardPageGetOrganizationFileServerDetails),
                   };
        }
    }
}
