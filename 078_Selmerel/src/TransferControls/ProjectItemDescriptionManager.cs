/*
 * Maps a project file type to the localized description text shown for that kind of item. The
 * lookup is a single switch in which legacy and current variants of the same kind share one
 * message. Any type without its own case gets a generic no-description message.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public static class ProjectItemDescriptionManager
    {
        /// <summary>
        /// Reads the Text of the chosen message on each call, so the result reflects whatever that
        /// message holds at that time. The method never returns a result chosen from outside the
        /// listed messages.
        /// </summary>
        public static string GetDescription(FileType fileType)
        {
            string description;
            switch (fileType)
            {
                case FileType.Df:
                    description = Localizable.Messages.DataflowDescription.Text;
                    break;
                // The legacy and current workflow types share the same workflow description.
                case FileType.WorkflowLegacy:
                    description = Localizable.Messages.WorkflowDescription.Text;
                    break;
                case FileType.Wf:
                    description = Localizable.Messages.WorkflowDescription.Text;
                    break;
                case FileType.Sf:
                    description = Localizable.Messages.SubflowDescription.Text;
                    break;
                // ReportMinerFile and ReportMinerFileLegacy further down both use the report model
                // description.
                case FileType.ReportMinerFile:
                    description = Localizable.Messages.ReportModelDescription.Text;
                    break;
                case FileType.Sact:
                    description = Localizable.Messages.SharedActionDescription.Text;
                    break;
                case FileType.Mdl:
                    description = Localizable.Messages.DataModelDescription.Text;
                    break;
                case FileType.SynonymDictionary:
                    description = Localizable.Messages.SynonymDictionaryFileDescription.Text;
                    break;
                case FileType.HttpConfig:
                    description = Localizable.Messages.ConfigFileDescription.Text;
                    break;
                case FileType.Txt:
                    description = Localizable.Messages.TextFileDescription.Text;
                    break;
                case FileType.Xml:
                    description = Localizable.Messages.XmlFileDescription.Text;
                    break;
                case FileType.Xsd:
                    description = Localizable.Messages.XsdFileDescription.Text;
                    break;
                // Xhtml and SynonymDictionary have descriptions here, but ProjectIconManager
                // registers no icon key for them.
                case FileType.Xhtml:
                    description = Localizable.Messages.XhtmlFileDescription.Text;
                    break;
                case FileType.Sql:
                    description = Localizable.Messages.SqlQueryDescription.Text;
                    break;
                // The legacy report type gets the same text as the current one.
                case FileType.ReportMinerFileLegacy:
                    description = Localizable.Messages.ReportModelDescription.Text;
                    break;
                case FileType.Scheduler:
                    description = Localizable.Messages.SchedulerDescription.Text;
                    break;
                case FileType.API:
                    description = Localizable.Messages.APIDescription.Text;
                    break;
                case FileType.Dashboard:
                    description = Localizable.Messages.DashboardDescription.Text;
                    break;
                case FileType.Dp:
                    description = Localizable.Messages.DataprepDescription.Text;
                    break;
                case FileType.EdiRepository:
                    description = Localizable.Messages.EdiRepositoryDescription.Text;
                    break;
                case FileType.EdiPartner:
                    description = Localizable.Messages.EdiPartnerDescription.Text;
                    break;
                case FileType.AnalyticsWorkbenchFile:
                    description = Localizable.Messages.AnalyticsWorkbenchDescription.Text;
                    break;
                // LegacyAiFlow and Aif share the AI flow description, matching the shared icon
                // they get in ProjectIconManager.
                case FileType.LegacyAiFlow:
                    description = Localizable.Messages.AiFlowDescription.Text;
                    break;
                case FileType.Aif:
                    description = Localizable.Messages.AiFlowDescription.Text;
                    break;
                case FileType.PromptAgent:
                    description = Localizable.Messages.PromptAgentDescription.Text;
                    break;
                // LegacyAiTemplate and Agnt both map to the AI template description.
                case FileType.LegacyAiTemplate:
                    description = Localizable.Messages.AiTemplateDescription.Text;
                    break;
                case FileType.Agnt:
                    description = Localizable.Messages.AiTemplateDescription.Text;
                    break;
                // Both the current and the legacy tool-flow types use the AI tool flow
                // description.
                case FileType.AiToolFlow:
                    description = Localizable.Messages.AiToolFlowDescription.Text;
                    break;
                case FileType.LegacyToolAiFlow:
                    description = Localizable.Messages.AiToolFlowDescription.Text;
                    break;
                // Any type without its own case lands here, for example Task, Project, Rmd or
                // Unknown.
                default:
                    description = Localizable.Messages.ProjectItemNoDescriptionAvailable.Text;
                    break;
            }

            return description;
        }
    }
}
