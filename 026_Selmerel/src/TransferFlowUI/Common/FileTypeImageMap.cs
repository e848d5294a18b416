/*
 * Maps each file type to its small icon. Entries are stored in a lazily built static dictionary
 * whose keys are the lower-cased FileType enum names. String lookups fall back to the Unknown
 * icon, while enum lookups index the dictionary directly. Several file types share one icon, for
 * example Aif, AgentFlow, LocalFileIndex and WebIndex.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Common
{
    public static class FileTypeImageMap
    {
        private static Dictionary<string, ImageSource> _Map;

        public static Dictionary<string, ImageSource> Map
        {
            get
            {
                // _Map is assigned before FillMap runs. AddImage writes through this same getter,
                // so it sees the non-null field and does not re-enter the build.
                if (_Map == null)
                {
                    _Map = new Dictionary<string, ImageSource>();
                    FillMap();
                }

                return _Map;
            }
        }

        /// <summary>
        /// Registers every supported type. A FileType not listed here has no entry in the
        /// dictionary.
        /// </summary>
        private static void FillMap()
        {
            AddImage(FileType.Unknown, Localizable.Images.UnknownFileType16);
            AddImage(FileType.Wf, Localizable.Images.Workflow16);
            AddImage(FileType.LogicVisualizer, Localizable.Images.Workflow16);
            AddImage(FileType.Df, Localizable.Images.Dataflow16);
            AddImage(FileType.Sf, Localizable.Images.Subflow16);
            AddImage(FileType.Mdl, Localizable.Images.DataModel16);
            AddImage(FileType.DataModelOld, Localizable.Images.DataModel16);
            AddImage(FileType.MapDocument, Localizable.Images.DataModelMappings16);
            AddImage(FileType.TransferFromTemplate, Localizable.Images.Transfer16);
            AddImage(FileType.Xml, Localizable.Images.XmlFile16);
            AddImage(FileType.Xsd, Localizable.Images.Schema16);
            AddImage(FileType.Sql, Localizable.Images.SQL16);
            AddImage(FileType.Txt, Localizable.Images.TextFile16);
            AddImage(FileType.Project, Localizable.Images.Project16);
            AddImage(FileType.Edi, Localizable.Images.EdiPartner);
            AddImage(FileType.Repository, Localizable.Images.Repository16); 
            AddImage(FileType.ReportMiner, Localizable.Images.ReportMinerFile); 
            AddImage(FileType.ConfigFile, Localizable.Images.ConfigFile); 
            AddImage(FileType.ApiflowDocument, Localizable.Images.Apiflow); 
            AddImage(FileType.DepConfig, Localizable.Images.DepConfig2);
            AddImage(FileType.Dp, Localizable.Images.DataPrep);
            AddImage(FileType.VisualizationDashboard, Localizable.Images.VisualizationDashboard);
            AddImage(FileType.DataAnalyticsDocument, Localizable.Images.DataAnalyticsDocument); 
            AddImage(FileType.Sact, Localizable.Images.SharedAction); 
            AddImage(FileType.Schema, Localizable.Images.Catalog);
            AddImage(FileType.RestTest, Localizable.Images.RestTest50);
            AddImage(FileType.Aif, Localizable.Images.AiFlowIconSmall);
            AddImage(FileType.AgentFlow, Localizable.Images.AiFlowIconSmall);
            
            AddImage(FileType.PromptAgent, Localizable.Images.PromptAgentIconSmall);
            AddImage(FileType.LocalFileIndex, Localizable.Images.AiFlowIconSmall);
            AddImage(FileType.WebIndex, Localizable.Images.AiFlowIconSmall);
        }

        private static void AddImage(FileType fileTypes, string iconName)
        {
            // The key is the lower-cased enum name, so FileType.Wf is stored under "wf". The
            // indexer overwrites any earlier entry with the same key rather than throwing.
            Map[fileTypes.ToString().ToLower()] = IconManager.GetImage(iconName);
        }

        /// <summary>
        /// The key comparison is case-sensitive, so "wf" finds the Workflow icon but "Wf" falls
        /// back to the Unknown-type icon.
        /// </summary>
        public static ImageSource GetImage(string imageKey)
        {
            if(!Map.ContainsKey(imageKey))
            {
                return GetImage(FileType.Unknown);
            }
            return Map[imageKey];
        }

        /// <summary>
        /// Unlike the string overload there is no fallback here: a type absent from FillMap throws
        /// KeyNotFoundException.
        /// </summary>
        public static ImageSource GetImage(FileType type)
        {
            return Map[type.ToString().ToLower()];
        }
    }
}
