/*
 * Diagram view for a general data model that installs a DiagramDocumentDataModelGeneral along with
 * the entity types the view accepts. It opens the relationship field editor either to change a
 * relationship or to add a self-reference, and it turns a dropped list of database tables into
 * entities at the drop point. Every change goes through the document's FlowDocument. Exceptions
 * from these actions are shown in an error box instead of propagating.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
namespace Selmerel.TransferControls
{
    public class DiagramViewDataModelGeneral : DiagramViewDataModelBase
    {
        private System.ComponentModel.IContainer components;
        public DiagramViewDataModelGeneral()
        {
            InitializeComponent();
        }

        protected override void AssignDocument()
        {
            Document = (Northwoods.Go.GoDocument)new DiagramDocumentDataModelGeneral();
            EntityTypesAllowed = new DataModelEntityType[] { DataModelEntityType.TableSource,
                DataModelEntityType.TableDestination,DataModelEntityType.Lookup,
                DataModelEntityType.CalculationEntity,DataModelEntityType.UnstructuredLayout,
                DataModelEntityType.StructuredFormattedLayout };
        }

        /// <summary>
        /// Yields null when Document is not a DiagramDocumentDataModelGeneral; the methods below
        /// dereference it unchecked, so that case ends in their catch blocks.
        /// </summary>
        internal DiagramDocumentDataModelGeneral DataModel => Document as DiagramDocumentDataModelGeneral;        

        internal override void EditRelationship(FlowDocumentItemRelationship relationship)
        {
            try
            {
                var formRelationshipEditor = new FormRelationshipFieldEditor(DataModel.FlowDocument, relationship)
                {
                    StartPosition = FormStartPosition.CenterParent
                };

                // Any result other than OK leaves the relationship untouched.
                if (formRelationshipEditor.ShowDialog(this) != DialogResult.OK)
                    return;

                // The original relationship and the editor's Modified result are both handed over,
                // so the document applies the edit in place.
                DataModel.FlowDocument.ModifyRelationship(relationship, formRelationshipEditor.Modified, false);
            }
            catch(Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        internal void AddSelfRefrence(FlowDocumentItemRelationship relationship)
        {
            try
            {
                var formRelationshipEditor = new FormRelationshipFieldEditor(DataModel.FlowDocument, relationship)
                {
                    StartPosition = FormStartPosition.CenterParent
                };

                if (formRelationshipEditor.ShowDialog(this) != DialogResult.OK)
                    return;

                // Unlike EditRelationship, this path refreshes the diagram itself after the
                // document changes.
                DataModel.FlowDocument.AddSelfReferenceRelation(formRelationshipEditor.Modified);

                DataModel.RefreshDiagram();
            }

            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        protected override void ProcessTableInfoDragDrop(DragEventArgs e)
        {
            try
            {
                // Drops without the table-list format are ignored, as is an empty list below.
                if (!e.Data.GetDataPresent("Selmerel.Core.DatabaseTableInfoList", false))
                    return;

                var point = GetAbsolutePoint(e);

                var tableList = (DatabaseTableInfoList)e.Data.GetData("Selmerel.Core.DatabaseTableInfoList");

                if (tableList.Count == 0)
                    return;

                // The first drop into a model without database info adopts a clone of the dropped
                // list's DbInfo; later drops keep the existing one.
                if (DataModel.FlowDocument.DbInfo == null)
                    DataModel.FlowDocument.DbInfo = tableList.DbInfo.Clone() as DatabaseInfo;

                // Only the first dropped table is checked, matched on name and schema against
                // entity-table actions. For example, dropping tables A and B when only B is
                // already in the model raises no prompt.
                var alreadyAdded =
                    DataModel.FlowDocument.Actions.FirstOrDefault(o =>
                    {
                        var tableAction = o.ItemData as DataModelItemDataEntityTable;
                        return tableAction != null &&
                                            tableAction.Name == tableList[0].Name &&
                                            (tableAction.TableInfo?.Schema == tableList[0].Schema);
                    });

                if (alreadyAdded != null)
                {
                    var refereshControl = new RefereshEntityControl(tableList);

                    // For an already added table, only a Yes in the refresh dialog continues; any
                    // other answer cancels the whole drop, including the other tables.
                    if (refereshControl.ShowDialog() != DialogResult.Yes)
                        return;
                }

                // A view named "Default" adds tables with an empty parent name, and any other view
                // passes its own name.
                var parentName = Name == "Default" ? string.Empty : Name;

                // The dropped list's DbInfo is passed, not the document's.
                DataModel.FlowDocument.AddTables(tableList.DbInfo, tableList, parentName, point);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
