/*
 * Pattern commands that insert one character; subclasses set CharToAdd in their constructors.
 */
namespace Selmerel.TransferControls.TextReport
{
    public abstract class TextReportPatternCommandAddCharacterBase : TextReportPatternCommandBase
    {
        public char CharToAdd { get; set; }

        protected override void Perform()
        {
            PatternControl.AddCharacter(CharToAdd);
        }
    }
}
