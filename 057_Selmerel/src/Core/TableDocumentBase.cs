/*
 * Base class for the HTML table panels. It holds the markup fragments every subclass concatenates
 * and the entity table being documented. It also declares the operations each panel provides:
 * Generate appends the panel's HTML, and the two Tweak methods adjust its column flags for
 * technical or business output.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using Selmerel.Transfer;

namespace Selmerel.Core
{
    [Serializable]
    public abstract class TableDocumentBase
    {
        #region Constants
        public const string startPanelDefaultDiv = @"<div class=""panel panel-default"">";
        public const string startPanelBodyDiv = @"<div class=""panel-body"">";
        public const string tableHeadEnd = "</thead>";
        public const string tableBodyStart = "<tbody>";

        protected const string endTable = "</tbody>\n</table>\n";
        /// <summary>
        /// Opens both the table and its thead, so subclasses write their header row directly and
        /// then append tableHeadEnd.
        /// </summary>
        protected const string startEntitiesObjectstable = @"<table class=""Entitiestable table table-striped table-bordered dw-table"" style=""width: 100%""><thead>";

        protected const string EndDiv = "</div>\n";
        #endregion
        #region Methods

        public abstract void Generate(StringBuilder html);

        public abstract void TweakForTechnicalDocument();

        public abstract void TweakForBusinessDocument();
        #endregion

        #region Properties
        public DataModelItemDataEntityTable _table { get; set; }
        #endregion

        #region Constructor

        public TableDocumentBase()
        {
            
        }

        public TableDocumentBase(DataModelItemDataEntityTable table)
        {
            _table = table;
        }

        #region Methods

        /// <summary>
        /// Does nothing by default; the relationship panels override it to receive their
        /// relationship list.
        /// </summary>
        public virtual void SetFlowDocumentItems(object FlowDocumentItemList)
        {
            
        }

        #endregion
        #endregion

    }
}
