/*
 * Collects view-level commands for the data model editor. They create dimension model windows,
 * remove and rename views, add selected entities to a named view or remove them from the current
 * one, auto-fit the diagram and pick several entities through a dialog. The view named "Main" is
 * treated as the default. Remove, rename, add-tables and remove-from-view all refuse or disable
 * themselves on it. The add and remove commands take their selection from the browser tree when
 * that is the context control, and from the diagram otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.Interfaces;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModel2CreateNewDimModel : DataModel2CommandBase
    {
        public DataModel2CreateNewDimModel()
        {
            Name = "NewDimModel";
            Descriptor = Localizable.Commands.DimensionModelCommandNew;
            var image = IconManager.GetImage(Localizable.Images.Dimmodel16, ImageMode.RegularIcon);
            ToolbarImage = image;
            MenuImage = image;
        }

        /// <summary>
        /// Always enabled, since creating a new model does not depend on any open document.
        /// </summary>
        public override bool Enabled => true;

        protected override void Perform()
        {
            // Opens a dimension model window backed by a new, empty DataModelDocument.
            DocumentWindowDimDataModelWpf documentWindow = (DocumentWindowDimDataModelWpf)IdeManager.Instance.CreateNewFileDocument("DocumentWindowDimDataModelWpf", new DataModelDocument());
        }
    }

    public class DataModel2CreateDimModel : DataModel2CommandBase
    {
        public DataModel2CreateDimModel()
        {
            Descriptor = Localizable.Commands.DimensionModelCommandNew;
        }

        protected override void Perform()
        {
            DocumentWindowDimDataModelWpf documentWindow = (DocumentWindowDimDataModelWpf)IdeManager.Instance.CreateNewFileDocument("DocumentWindowDimDataModelWpf", new DataModelDocument());
            // The window's Name and Text both get "Dim" in front of the value from
            // GetNextDocumentName.
            documentWindow.Name = documentWindow.Text = "Dim" + IdeManager.Instance.GetNextDocumentName(documentWindow);
        }
    }

    public class DataModelRemoveView : DataModel2CommandBase
    {
        public DataModelRemoveView()
        {
            Descriptor = Localizable.Commands.DatamodelRemoveView;
        }

        protected override void Perform()
        {
            // The default "Main" view cannot be removed. A null DataModelView does not match and
            // falls through to the removal.
            if (DataModelView?.Name == "Main")
            {
                InfoBoxWPF.ShowError(Localizable.Messages.CannotDeleteDefaultView.Text);
                return;
            }
            // The view to remove is identified by DiagramView's name.
            DataModelDocumentBase.RemoveView(DiagramView.Name);
        }
    }

    public class DataModelRenameView : DataModel2CommandBase
    {
        public DataModelRenameView()
        {
            Descriptor = Localizable.Commands.DatamodelRenameView;
        }

        protected override void Perform()
        {
            if (DataModelView?.Name == "Main")
            {
                InfoBoxWPF.ShowError(Localizable.Messages.CannotRenameDefaultView.Text);
                return;
            }
            ((DocumentWindowDataModelBaseWpf)ContextControl).BeginRenameView();
        }
    }

    public class DataModelAddTablesToView : DataModel2CommandBase
    {
        public DataModelAddTablesToView()
        {
            Descriptor = Localizable.Commands.DatamodelAddTablesToView;
            var image = IconManager.GetImage(Localizable.Images.AddTablesToView);
            MenuImage = ToolbarImage = image;
        }

        public override bool PopupEnabled => Enabled;

        /// <summary>
        /// Disabled only on the "Main" view. When no view is open, the null name differs from
        /// "Main", so the command is enabled.
        /// </summary>
        public override bool Enabled => DataModelView?.Name != "Main";

        protected override void Perform()
        {
            DiagramViewDataModel.AddEntityToViewControl();
        }
    }

    public class DataModel2AddToView : DataModel2ViewCommandBase
    {
        /// <summary>
        /// Backing field for ViewToAddTo, filled only through its init accessor.
        /// </summary>
        private readonly string _ViewToAddTo;

        public DataModel2AddToView()
        {
            Descriptor = Localizable.Commands.DatamodelCommandAddToView;
        }

        /// <summary>
        /// One instance of this constructor is created per target view, and it sets the descriptor
        /// through the init accessor below.
        /// </summary>
        public DataModel2AddToView(string viewName)
        {
            this.ViewToAddTo = viewName;
        }

        private string ViewToAddTo
        {
            get => _ViewToAddTo;
            // The init accessor also relabels the command with the view name as menu text and
            // tooltip. A null name keeps whatever descriptor was set before.
            init
            {
                _ViewToAddTo = value;
                if (_ViewToAddTo != null)
                {
                    Descriptor = new LocalizableCommand { MenuItemText = value, TooltipText = value };
                }
            }
        }

        public override bool PopupEnabled => true;

        protected override void Perform()
        {
            // An instance without a target view, as made by the parameterless constructor, does
            // nothing when run.
            if (ViewToAddTo == null)
                return;

            try
            {
                // The browser tree and the diagram report their selections differently, so the
                // view infos are collected from whichever control raised the command.
                var viewInfos = ContextControl is DataModelBrowserTreeGeneralWPF
                    ? GetSelectedViewInfosFromDataModelBrowser()
                    : GetSelectedViewInfos().ToList();

                DataModelDocumentBase.AddToView(viewInfos, ViewToAddTo);
            }
            catch (Exception ex)
            {
                // A failure while adding to the view is shown in an error box instead of being
                // passed on.
                InfoBoxWPF.ShowError(ex);
            }

        }
    }

    public class DataModel2RemoveFromView : DataModel2ViewCommandBase
    {
        public DataModel2RemoveFromView()
        {
            Descriptor = Localizable.Commands.DatamodelCommandRemoveFromView;
        }

        /// <summary>
        /// Offered only outside the "Main" view, and only when the current view contains the
        /// selected nodes.
        /// </summary>
        public override bool PopupEnabled => DiagramView?.Name != "Main" && CheckIfViewContainsSelectedNodes();

        protected override void Perform()
        {
            var viewInfos = ContextControl is DataModelBrowserTreeGeneralWPF
                ? GetSelectedViewInfosFromDataModelBrowser()
                : GetSelectedViewInfos().ToList();

            DataModelDocumentBase.RemoveFromView(viewInfos, DiagramView.Name);
        }
    }

    public class DataModel2DiagramAutoFitAll : DataModel2CommandBase
    {
        public DataModel2DiagramAutoFitAll()
        {
            Descriptor = Localizable.Commands.FlowCommandDiagramAutoFitAll;
            var image = IconManager.GetImage(Localizable.Images.Autosize16);
            ToolbarImage = MenuImage = image;
        }

        protected override void Perform()
        {
            DataModelView.AutoFitAll();
        }
    }

    public class DataModel2SelectMultipleEntities : DataModel2ViewCommandBase
    {
        public DataModel2SelectMultipleEntities()
        {
            Descriptor = Localizable.Commands.DatamodelCommandSelectMultipleEntities;
            var image = IconManager.GetImage(Localizable.Images.SelectMultipleEntities);
            ToolbarImage = MenuImage = image;
        }

        protected override void Perform()
        {
            // The dialog opens centred on screen for the current view and document, and is
            // pre-filled with the selected view infos.
            var form = new FormActionListWPF
            {
                CurrentViewName = DiagramView.Name,
                Document = DataModelDocumentBase,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };

            form.ActionViewInfoList.AddRange(GetSelectedViewInfos());

            var dialogResult = form.ShowDialog();

            // GetValueOrDefault treats both a cancelled dialog and a null result as false, so the
            // diagram selection changes only after an OK.
            if (!dialogResult.GetValueOrDefault())
                return;

            DataModelView.SelectMultipleNodes(form.SelectedActions);
        }
    }
}
