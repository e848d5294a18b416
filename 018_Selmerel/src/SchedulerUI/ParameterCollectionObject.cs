/*
 * Presents a ParameterInfoList to a property grid, creating one ParameterPropertyDescriptor per
 * parameter in list order each time GetProperties is called.
 */
using System.ComponentModel;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;

namespace Selmerel.SchedulerUI
{
    public class ParameterCollectionObject : CollectionObjectPropertyGridsBase
    {
        private readonly ParameterInfoList _ParameterInfos;

        public ParameterCollectionObject(ParameterInfoList parameterInfos)
        {
            _ParameterInfos = parameterInfos;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            var descriptorCollection = new PropertyDescriptorCollection(null);
            // With a null list, index < null evaluates to false, so the loop does not run and an
            // empty collection is returned.
            for (var index = 0; index < _ParameterInfos?.Count; index++)
            {
                var parameterPropertyDescriptor = new ParameterPropertyDescriptor(_ParameterInfos[index]);
                descriptorCollection.Add(parameterPropertyDescriptor);
            }
            return descriptorCollection;
        }
    }
}
