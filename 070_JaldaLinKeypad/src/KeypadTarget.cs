/*
 * Data record for a target; Address is the number that lights store in SetAddr, and HasTarget
 * finds it by Name.
 */
using System;

namespace JaldaLin.Keypad
{
    public class KeypadTarget
    {
        public Guid SelmerelTargetId;

        public int Address;

        public string Name;

        public bool IsIdentifyActive;

        public int Type;

        public int SetSize;

        public int ProdId;
    }
}
