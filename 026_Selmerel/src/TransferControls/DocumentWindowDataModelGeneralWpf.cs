/*
 * Specializes the data model window for general .mdl models. It adds the default subject-area
 * page, creates DiagramViewDataModelGeneralWpf views, and uses the general toolbar and browser
 * tree. Mouse-up and Up or Down key-up in the view run ChangeSelectedItem, which records the first
 * selected node, relationship or field on the document and then sets CurrentSideControlViewType,
 * raising SideControlViewTypeChanged for subscribers. After opening, a DataModelVirtual path is
 * redirected to the .mdl path, and loading from a path that differs from the document's Name gives
 * the document a new UniqueId.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Extensions.Logging;
using QuaneniaSoftware.Windows.Controls.Docking;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.BaseWPF;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using FileType = Selmerel.Core.FileType;

namespace Selmerel.TransferControls
{
    public class DocumentWindowDataModelGeneralWpf : DocumentWindowDataModelBaseWpf
	{
		public DocumentWindowDataModelGeneralWpf(IDocumentWindow holder)
			: base(holder)
		{
			// The base constructor already returns early in design mode; this check stops the
			// general setup below from running there too.
			if (DesignMode)
			{
				return;
			}
			FileType = Localizable.DocDesc.DataModel.DocWinStr;
			FileTypes = new[] { Selmerel.Core.FileType.Mdl };
			MruTag = Localizable.Mru.DataModel.Replace("&", "");
			ImageSource = IconManager.GetImage(Localizable.Images.DataModel16);
            // The default page is added before the handlers below are attached, so DiagramView is
            // read after that page exists and the handlers go to the view it resolves to at
            // construction time.
            SubjectAreaManager.AddDefaultPage();

            DiagramView.MouseUp += DiagramView_MouseUp;
            DiagramView.PreviewKeyUp += DiagramView_KeyUp;
        }


		public override void SetDiagramColor()
		{
            // Delegates colouring to the active view's diagram document and does nothing when that
            // document is null.
            DiagramView.DiagramDocument?.SetDiagramColor();
        }

		/// <summary>
		/// Hides the base property with the derived type; the cast throws if the default view's
		/// document is not a DataModelDocument.
		/// </summary>
		public new DataModelDocument DataModelDocument => (DataModelDocument)((IContainsFlowDocument)((DiagramViewDataModelGeneralWpf) DefaultView).DataModel).FlowDocument;

        protected DiagramViewDataModelBaseWpf CreateDiagramViewDataModel()
        {
	        return new DiagramViewDataModelGeneralWpf();
        }

        public override ModelBrowserBaseTreeWPF CreateDataModelBrowserTree()
        {
            return new DataModelBrowserTreeGeneralWPF();
        }

        protected override DiagramToolbarBuilder GetToolbarBuilder()
        {
            return new DataModelGeneralToolbarBuilder();
        }

        /// <summary>
        /// Works like the base version but creates a general view and copies four settings, leaving
        /// ShowVerbs at its default.
        /// </summary>
        public override DiagramViewFlowBaseWpf CreateDiagramView(FlowDiagramView viewInfo)
        {
            var modelSaInfo = viewInfo as DataModelFlowDiagramInfo;
            var diagramView = new DiagramViewDataModelGeneralWpf();

            if (modelSaInfo == null)
            {
                return diagramView;
            }

            diagramView.BatchUpdateProperties(() =>
            {
                diagramView.ViewLevel = modelSaInfo.DataModelViewMode;
                diagramView.ShowDataTypes = modelSaInfo.ShowDataTypes;
                diagramView.ShowAliases = modelSaInfo.ShowAliases;
                diagramView.ViewOptions = modelSaInfo.ViewOptions;
            });

            return diagramView;
        }

        public override DiagramViewFlowBaseWpf CreateDiagramView(string viewName)
        {
            return new DiagramViewDataModelGeneralWpf
            {
                Name = viewName,
            };
        }

        protected override void AttachCommonCommands()
        {
            base.AttachCommonCommands();
            
            // Attaches the Wizard.RunSetting and Dataflow.RunDataflow names after the base's
            // common commands are in place.
            this.AttachCommand("Wizard.RunSetting", "Dataflow.RunDataflow");
        }

        public override bool Open(string filePath, IFileContext fileContext = null)
        {
            if (!base.Open(filePath, fileContext))
            {
                return false;
            }

            // After a successful base open, a DataModelVirtual path is replaced by the same path
            // with a .mdl extension, both as FilePath and as the document name.
            if (filePath.GetFileType() == Selmerel.Core.FileType.DataModelVirtual)
            {
                var modelFilePath = Selmerel.Core.FilePath.ChangeExtension(filePath, ".mdl");

                FilePath = modelFilePath;
                DataModelDocument.Name = modelFilePath;
            }

            // Auto layout runs only when the loaded document is a DataModelDocument whose
            // AutoLayoutOnNextLoad flag is set.
            if (CurrentInstance is DataModelDocument dataModelDocument && dataModelDocument.AutoLayoutOnNextLoad)
            {
                DiagramView.AutoLayout();
            }

            return true;
        }

        /// <summary>
        /// The steps after the base call match Open, so a change to either method needs the same
        /// change in the other.
        /// </summary>
        public override async Task<bool> OpenAsync(string filePath, IFileContext fileContext = null)
        {
            if (!await base.OpenAsync(filePath, fileContext))
            {
                return false;
            }

            if (filePath.GetFileType() == Selmerel.Core.FileType.DataModelVirtual)
            {
                var modelFilePath = Selmerel.Core.FilePath.ChangeExtension(filePath, ".mdl");

                FilePath = modelFilePath;
                DataModelDocument.Name = modelFilePath;
            }

            if (CurrentInstance is DataModelDocument dataModelDocument && dataModelDocument.AutoLayoutOnNextLoad)
            {
                DiagramView.AutoLayout();
            }

			return true;
        }

		protected override void OnAfter_LoadCurrentInstance(string filePath)
		{
			// When the document's Name differs from the path it was loaded from, it receives a
			// fresh UniqueId before the base handling runs; a matching name keeps the stored id.
			if (DataModelDocument.Name != filePath)
			{
				DataModelDocument.UniqueId = Guid.NewGuid();
			}
		
			base.OnAfter_LoadCurrentInstance(filePath);
		}

		public override string FilePath
		{
			get => base.FilePath;
            set
            {
                // The base setter also renames the document; a non-null path then makes sure a
                // side panel type is chosen.
                base.FilePath = value;

				if (base.FilePath != null)
				{
					RefreshDataModelSidePanel();
				}
            }
		}
		
		private void RefreshDataModelSidePanel()
		{
			// Moves only from None to DataModel, so an already chosen side type is kept.
			if (this.CurrentSideControlViewType == DataModelSideViewType.None)
			{
				CurrentSideControlViewType = DataModelSideViewType.DataModel;
			}
		}

		private void DiagramView_MouseUp(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ChangeSelectedItem();
        }
        private void DiagramView_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Up:
                case System.Windows.Input.Key.Down:
                    ChangeSelectedItem();
                    break;
            }
        }
        public void ChangeSelectedItem()
        {
            // Only the first selected item counts. With nothing selected, the document's current
            // item is left as it was, and GetSelectionType(null) falls through to DataModel.
            var selectedgoObj = DiagramView?.Selection?.FirstOrDefault();

            // By default set document to "datamodel" selected item
            SetDocumentCurrentSelectedItem(selectedgoObj);
            CurrentSideControlViewType = GetSelectionType(selectedgoObj);
        }

        private void SetDocumentCurrentSelectedItem(IDiagramObject goObjPrimary)
        {
            if (goObjPrimary == null)
            {
                return;
            }
            var dataModelDocument = DataModelDocument;

            if (dataModelDocument == null)
            {
                return;
            }

            if (goObjPrimary is DataModelNodeControl dataModelNode)
            {
                if (dataModelNode.Item == null)
                {
                    return;
                }
                // The action is looked up in the document's Actions by the node item's name, and
                // its ActionId becomes the current action.
                dataModelDocument.CurrentActionId = dataModelDocument.Actions[dataModelNode.Item.Name].ActionId;
            }
            else if (goObjPrimary is DataModelLinkControl relationshipShape)
            {
                dataModelDocument.CurrentRelationship = relationshipShape.RelationshipConnector;
            }
            else if (goObjPrimary is TreeViewItemPort port)
            {
                // CurrentField becomes null when the port's MetaElement is not a DbLayoutField.
                dataModelDocument.CurrentField = port.MetaElement as DbLayoutField;
            }
        }

        private DataModelSideViewType GetSelectionType(IDiagramObject goObj)
        {
            // Maps each item control type to the side panel kind it needs; any other object,
            // including null, maps to the whole data model.
            switch (goObj)
            {
                case DataModelNodeControl _:
	                return DataModelSideViewType.Entity;
                case DataModelLinkControl _:
	                return DataModelSideViewType.Relationship;
                case TreeViewItemPort _:
	                return DataModelSideViewType.Field;
            }
            return DataModelSideViewType.DataModel;
        }

        #region CurrentSideControlViewType
        /// <summary>
        /// CurrentSideControlViewType's TYPE changed event.
        /// </summary>
        public event EventHandler<DataModelSideControlViewTypeEventArg> SideControlViewTypeChanged;
        private DataModelSideViewType sideControlType { get; set; }
        
        public DataModelSideViewType CurrentSideControlViewType
        {
            get => sideControlType;
            set
            {
                // Every set raises SideControlViewTypeChanged, even when the value is unchanged,
                // and then moves focus to this window.
                sideControlType = value;
                SideControlViewTypeChanged?.Invoke(this, new DataModelSideControlViewTypeEventArg
                {
                    SideControlViewType = value,
                });
                Focus();
            }
        }
		#endregion CurrentSideControlViewType

        public override string GetDescription(CpContextJson context = null)
        {
            // Builds the description from the current document's descriptor, ignoring the context
            // argument.
            return DataModelDocument.GetDescriptor().GetFullDescription();
        }
    }

    /// <summary>
    /// Carries the new side panel type to SideControlViewTypeChanged subscribers.
    /// </summary>
    public class DataModelSideControlViewTypeEventArg : EventArgs
    {
        public DataModelSideViewType SideControlViewType;
    }
}
