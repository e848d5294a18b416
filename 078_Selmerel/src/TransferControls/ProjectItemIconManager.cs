/*
 * Maps a project item's FileType to the image shown for it. It picks a key from Localizable.Images
 * and passes that key to IconManager.GetImage. No fields are kept here, so the result depends only
 * on the argument and on what IconManager returns for the chosen key.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// A FileType value with no arm here still gets an image, through the fallback arm at the end
    /// of the switch.
    /// </summary>
    public static class ProjectItemIconManager
    {
        /// <summary>
        /// Makes exactly one IconManager lookup per call and never returns without one, because the
        /// switch covers every input through its discard arm.
        /// </summary>
        public static ImageSource GetImage(FileType fileType)
        {
            // Several types share one key: Wf and WorkTask both give WorkFlow50; Aif,
            // DataAppBuilder, MCPServer and RemoteMCPServer all give AiFlowIconLarge;
            // AgentPrimitive and Tool both give AiToolFlow80. Any value without its own arm, such
            // as a newly added FileType member, reaches the discard arm and gets
            // UnknownFileType16. Because of that arm, the switch expression never throws for an
            // unmatched value.
            return fileType switch
            {
                FileType.Df => IconManager.GetImage(Localizable.Images.DataFlow50),
                FileType.Sf => IconManager.GetImage(Localizable.Images.SubFlow50),
                FileType.Wf or FileType.WorkTask => IconManager.GetImage(Localizable.Images.WorkFlow50),
                FileType.Txt => IconManager.GetImage(Localizable.Images.TXT50),
                FileType.Query => IconManager.GetImage(Localizable.Images.SQLQuery50),
                FileType.Xml => IconManager.GetImage(Localizable.Images.XML50),
                FileType.Html => IconManager.GetImage(Localizable.Images.XHTML50),
                FileType.Cfg => IconManager.GetImage(Localizable.Images.ConfigFile50),
                FileType.API=>IconManager.GetImage(Localizable.Images.API50),
                FileType.Mdl=> IconManager.GetImage(Localizable.Images.DataModel50),
                FileType.DataModelMappings=> IconManager.GetImage(Localizable.Images.DataModelMappings50),
                FileType.Dp=> IconManager.GetImage(Localizable.Images.DataPrep50),
                FileType.Edi=>IconManager.GetImage(Localizable.Images.EDIRepository50),
                FileType.Scheduler=>IconManager.GetImage(Localizable.Images.Schedule50),
                FileType.Rmd=>IconManager.GetImage(Localizable.Images.ReportModel50),
                FileType.Sact=>IconManager.GetImage(Localizable.Images.SharedAction50),
                FileType.SynonymDictionary=> IconManager.GetImage(Localizable.Images.SynonyumDictionaryFile50),
                FileType.Vmdl=> IconManager.GetImage(Localizable.Images.VirtualDataModel50),
                FileType.Xsd=>IconManager.GetImage(Localizable.Images.XSD50),
                FileType.RestTest=>IconManager.GetImage(Localizable.Images.RestTest50),
                FileType.LoadSetting=>IconManager.GetImage(Localizable.Images.LoadSetting50),
                FileType.VisualizationView=>IconManager.GetImage(Localizable.Images.VisualizationDashboard50),
                FileType.AnalyticsData=>IconManager.GetImage(Localizable.Images.AnalyticsWorkBench50),
                FileType.EdiPartner => IconManager.GetImage(Localizable.Images.EdiPartner50),
                FileType.Aif => IconManager.GetImage(Localizable.Images.AiFlowIconLarge),
                FileType.DataAppBuilder => IconManager.GetImage(Localizable.Images.AiFlowIconLarge),
                FileType.PromptAgent => IconManager.GetImage(Localizable.Images.PromptAgentIconLarge),
                FileType.MCPServer => IconManager.GetImage(Localizable.Images.AiFlowIconLarge),
                FileType.RemoteMCPServer => IconManager.GetImage(Localizable.Images.AiFlowIconLarge),
                FileType.AgentPrimitive => IconManager.GetImage(Localizable.Images.AiToolFlow80),
                FileType.Tool => IconManager.GetImage(Localizable.Images.AiToolFlow80),
                _ => IconManager.GetImage(Localizable.Images.UnknownFileType16),
            };
        }
    }
}
