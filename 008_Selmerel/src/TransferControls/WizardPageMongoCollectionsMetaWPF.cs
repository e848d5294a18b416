/*
 * Wizard page that hosts the MongoDB collections metadata editor and hands navigation checks,
 * cleanup and page commands on to it.
 */
using Selmerel.Controls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Controls;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.TransferControls
{
    [PageProperties(ImageName = "MongoDb", Title = "MongoDb Collection", Tooltip = "Pick MongoDb Connection")]
    public class WizardPageMongoCollectionsMetaWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(MongoCollectionsMetaEditorWPF);

        /// <summary>
        /// The cast is repeated on each access and throws if editorControl holds a different editor
        /// type.
        /// </summary>
        MongoCollectionsMetaEditorWPF _mongoCollectionsMetaEditor => (MongoCollectionsMetaEditorWPF)editorControl;

        public override bool CanMoveNext
        {
            get
            {
                // The base check runs first, and both it and the editor must allow the move.
                if (!base.CanMoveNext) return false;

                if (!_mongoCollectionsMetaEditor.CanMoveNext) return false;

                return true;
            }
        }

        public override void Clean()
        {
            base.Clean();
            // Base cleanup runs before the editor's.
            _mongoCollectionsMetaEditor.Clean();
        }

        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            // Replaces the base empty list with whatever commands the editor supplies.
            return _mongoCollectionsMetaEditor.GetPageCommands();
        }
    }
}
