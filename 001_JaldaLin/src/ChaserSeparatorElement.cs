/*
 * A separator heading that appears only when the effect looked up for the program's EffectId has
 * ChaserEnabled set, the same condition SoftnessElement uses.
 */
namespace JaldaLin
{
    public class ChaserSeparatorElement : SeparatorElement
    {
        public ChaserSeparatorElement(string text, int elementIndex, IEditor editor) : base(text, elementIndex,
            editor)
        {
        }

        protected override bool IsActive()
        {
            return EffectsRepository.GetEffect(_editor.Program.EffectId).ChaserEnabled;
        }
    }
}
