/*
 * Contract for a control that edits report patterns: typing characters, clipboard cut, copy and
 * paste, and adding or removing pattern lines.
 */
namespace Selmerel.TransferControls.TextReport
{
    public interface IPatternControl
    {   
        bool ShowingPattern { get; }

        void AddCharacter(char charToAdd);

        void CutPattern();

        void CopyPattern();

        void PastePattern();

        void RemoveCurrentPatternLine();

        bool IsRemovePatternActive();

        void AddPatternBelowCurrentPatternLine();

        bool IsAddPatternActive();
    }
}
