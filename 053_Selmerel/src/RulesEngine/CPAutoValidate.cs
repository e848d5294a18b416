/*
 * Attaches handlers to a top object's value-setting, child-inserting and child-deleting events in
 * its constructor; the subscriptions keep this instance reachable for as long as that top object
 * is.
 */
using Selmerel.Core;

namespace Selmerel.RulesEngine
{
    public class CPAutoValidate
    {
        public CPAutoValidate(CPTopObject topObject)
        {
            topObject.ValueSetting += ValueSetting;
            topObject.ChildInserting += ChildInserting;
            topObject.ChildDeleting += ChildDeleting;
        }

        private void ValueSetting(CPTopObject sender, CPElementEventArgs args)
        {
        }

        private void ChildInserting(CPTopObject sender, CPChildEventArgs args)
        {
        }

        private void ChildDeleting(CPTopObject sender, CPChildEventArgs args)
        {
        }
    }
}
