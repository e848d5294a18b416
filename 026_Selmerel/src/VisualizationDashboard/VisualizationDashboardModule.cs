/*
 * Registers the visualization dashboard document kind with the diagram module base. It supplies
 * the command name for new documents, an MRU entry built from localized strings, and a single
 * document template.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.VisualizationDashboard
{
    public class VisualizationDashboardModule : DiagramModuleBase
    {
        protected override string NewCommandName
        {
            get { return "VisualizationDashboard.NewVisualizationDashboard"; }
        }

        /// <summary>
        /// The property has no initializer or setter, so it stays null.
        /// </summary>
        protected override Type CommandType { get; }
        protected override FileMruInfo ModuleMruInfo
        {
            get
            {
                return new FileMruInfo(Mru.VisualizationDashboard, Strings.VisualizationDashboard, Strings.VisualizationDashboard1);
            }
        }

        protected override void AddDocumentWindowTypes()
        {
            this.DocumentTemplates.Add(new VisualizationDashboardTemplate());
        }
    }
}
