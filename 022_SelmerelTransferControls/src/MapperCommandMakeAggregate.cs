/*
 * Turns the current transfer setting's mapping into an aggregate mapping. Checked and Enabled are
 * worked out from the setting each time they are read, and Perform replaces the mapper only after
 * the user confirms.
 */
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class MapperCommandMakeAggregate : MapPropertiesCommandBase
    {
        public MapperCommandMakeAggregate()
        {
            Descriptor = Localizable.Commands.MapperCommandMakeAggregate;
            IsCheckable = true;
            CheckGroupName = "MappingType";

            ToolbarImage = MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Aggregate16);
        }

        public override bool Checked
        {
            get
            {
                return Setting != null && Setting.Mapper is AggregateMapper;
            }
        }

        /// <summary>
        /// Off when there is no setting, when the mapper is already an AggregateMapper (Checked),
        /// or when either the source or the destination uses a tree layout.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return Setting != null && !Checked && !Setting.Source.IsTreeLayout && !Setting.Destination.IsTreeLayout;
            }
        }

        protected override void Perform()
        {
            if (!IsConfirmed(Form, "You are changing mapping to aggregate. All your current mappings will be erased. Do you want to continue?"))
            {
                return;
            }

            if (Setting == null)
            {
                return;
            }

            TransferSetting transferSetting = Setting;
            // The old mapper and all its mappings are replaced by one that holds a single empty
            // RecordMappingSet.
            AggregateMapper aggregateMapper = new AggregateMapper();
			aggregateMapper.MappingSets.Add(new RecordMappingSet());
            transferSetting.Mapper = aggregateMapper;
        }
    }
}
