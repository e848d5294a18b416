/*
 * Base for the layer-editing elements. It exposes the editor publicly as Editor and is active only
 * when the program's EffectId is 999; a null editor or program makes it inactive.
 */
namespace JaldaLin
{
    public abstract class BaseLayerElement : EditorElement
    {
        public readonly IEditor Editor;

        protected BaseLayerElement(int elementIndex, IEditor editor) : base(elementIndex, editor)
        {
            Editor = editor;
        }

        protected override bool IsActive()
        {
            return _editor?.Program?.EffectId == 999;
        }
    }
}
