/*
 * Provides commands that switch the data model diagram between entity, elements and keys view
 * levels, each with its own icon and Alt+Shift shortcut. The base class changes the level on a
 * copy of the subject area info and raises it as a property change inside a named diagram
 * transaction. It then refits the diagram, merges the top undo entries and forces a new layout.
 * Subclasses supply only ViewLevel and their presentation.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class DataModel2SetViewMode : DataModel2CommandBase
    {
        protected abstract DataModelViewMode ViewLevel { get; }

        protected DataModel2SetViewMode()
        {
            // The base class sets a default image, which each subclass constructor then replaces
            // with its own icon.
            var image = IconManager.MissingIconImage;
            ToolbarImage = image;
            MenuImage = image;

            IsCheckable = true;
        }

        /// <summary>
        /// The command is checked for the level the current view already uses. With no view open,
        /// no mode is checked.
        /// </summary>
        public override bool Checked => DataModelView != null && ViewLevel == DataModelView.ViewLevel;

        protected override void Perform()
        {
            // The new level is set on a copy, and the copy is published through
            // RaiseSubjectAreaPropertyChange rather than by editing the view's info directly.
            DataModelFlowDiagramInfo info = GetSubjectAreaCopy();
            info.DataModelViewMode = ViewLevel;
            
            var transactionName = "ChangeViewMode";
            //start transaction and do the action
            DataModelView.DataModelDiagramDocument
                .DiagramControl.myDiagram.StartTransaction(transactionName);
            
            DataModelView.DataModelDiagramDocument
                .RaiseSubjectAreaPropertyChange(info);

            // Auto-fit runs inside the same diagram transaction, so the resizing is committed
            // together with the mode change.
            DataModelView.AutoFitAll();
            
            DataModelView.DataModelDiagramDocument
                .DiagramControl.myDiagram.CommitTransaction(transactionName);

            // This runs after the commit and merges the two topmost undo entries into one.
            DataModelDocumentBase.UndoManager.MergeTopTransactions(2);
            
            // The measure is invalidated before UpdateLayout, so the new level's node sizes are
            // laid out at once instead of on a later pass.
            DataModelView.InvalidateMeasure();
            DataModelView.UpdateLayout();
        }
    }

    public class DataModel2SetViewModeEntity : DataModel2SetViewMode
    {
        public DataModel2SetViewModeEntity()
        {
            Descriptor = Localizable.Commands.DatamodelSetViewModeEntity;
            var image = IconManager.GetImage(Localizable.Images.ViewAtEntityLevel);
            ToolbarImage = image;
            MenuImage = image;
            ShortcutKeys.Add(AKeys.Alt | AKeys.Shift | AKeys.F5);
        }
        protected override DataModelViewMode ViewLevel => DataModelViewMode.Entity;
    }

    public class DataModel2SetViewModeElements : DataModel2SetViewMode
    {
        public DataModel2SetViewModeElements()
        {
            Descriptor = Localizable.Commands.DatamodelSetViewModeElements;
            var image = IconManager.GetImage(Localizable.Images.ViewEntityAndAllElements);
            ToolbarImage = image;
            MenuImage = image;
            ShortcutKeys.Add(AKeys.Alt | AKeys.Shift | AKeys.F6);
        }

        protected override DataModelViewMode ViewLevel => DataModelViewMode.Elements;
    }

    public class DataModel2SetViewModeKeys : DataModel2SetViewMode
    {
        public DataModel2SetViewModeKeys()
        {
            Descriptor = Localizable.Commands.DatamodelSetViewModeKey;
            var image = IconManager.GetImage(Localizable.Images.ViewEntityAndKeys);
            ToolbarImage = image;
            MenuImage = image;
            ShortcutKeys.Add(AKeys.Alt | AKeys.Shift | AKeys.F7);
        }

        protected override DataModelViewMode ViewLevel => DataModelViewMode.Keys;
    }
}
