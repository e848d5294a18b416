/*
 * Groups a user's saved defaults, warning flags and MRU lists; only the MRU manager can be
 * replaced, while the other collections are fixed at construction.
 */
using System;

namespace Selmerel.Core
{
    [Serializable()]
    public class Personalizer
    {
        public NextTimeDefaultList Defaults { get; } = new NextTimeDefaultList();

        public WarningFlagList Warnings { get; } = new WarningFlagList();

        private readonly OtherItemsList _OtherItems = new OtherItemsList();

        private MruManager _MruManager = new MruManager();
        public MruManager MruManager
        {
            get => _MruManager;
            set => _MruManager = value;
        }
    }
}
