/*
 * Creates the five core tabs on demand, choosing the tab type by the container's CurrentTabIndex:
 * 0 lights, 1 targets, 2 programs, 3 editor, 4 brightness; any other value throws.
 */
using System;

namespace JaldaLin
{
    public class SelmerelCoreTabContainer : SelmerelTabContainer
    {
        public SelmerelCoreTabContainer(int length) : base(length) { }

        protected override SelmerelTab CreateTab(int index)
        {
            return CurrentTabIndex switch
            {
                0 => new LightsTab(),
                1 => new TargetsTab(),
                2 => new ProgramsTab(),
                3 => new EditorTab(),
                4 => new BrightnessTab(),
                _ => throw new Exception(),
            };
        }
    }
}
