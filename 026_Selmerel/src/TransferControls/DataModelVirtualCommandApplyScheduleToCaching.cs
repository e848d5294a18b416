/*
 * Provides a checkable command that assigns a cache schedule to the selected data-model items. The
 * schedule name, given through the property or the two-argument constructor, becomes the command's
 * menu text and tooltip, but the schedule file name is what gets passed to the view. The command
 * is enabled when at least one item is selected and caching is on. It shows as checked when every
 * selected item already uses that file. Perform applies the file to each selected item under one
 * shared transaction and notifies observers once at the end.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Linq;

namespace Selmerel.TransferControls
{
    public class DataModelVirtualCommandApplyScheduleToCaching : DataModelVirtualCommandCacheBase
    {
        string _ScheduleToAddTo;
        public DataModelVirtualCommandApplyScheduleToCaching()
        {
            Descriptor = Localizable.Commands.DataModelVirtualCommandSetCacheSchedule;
            IsCheckable = true;
        }
        public string ScheduleToAddTo
        {
            get { return _ScheduleToAddTo; }
            set
            {
                _ScheduleToAddTo = value;
                // A null name leaves the current descriptor in place, so the default
                // set-cache-schedule text from the parameterless constructor stays.
                if (_ScheduleToAddTo != null)
                {
                    Descriptor = new LocalizableCommand
                    {
                        // this will appear in the menu
                        MenuItemText = value,
                        // This will appear in the button's tooltip.
                        TooltipText = value
                    };
                }
            }
        }
        public string ScheduleFileName { get; set; }

        public DataModelVirtualCommandApplyScheduleToCaching(string scheduleName, string fileName)
        {
            ScheduleToAddTo = scheduleName;
            ScheduleFileName = fileName;
            IsCheckable = true;
        }

        public override bool Enabled
        {
            get
            {
                return this.SelectedItems.Count >= 1 && (CacheEnabled);
            }
        }

        public override bool Checked
        {
            get
            {
                // All over an empty selection yields true, so with nothing selected the result
                // rests on base.Checked alone.
                return base.Checked && SelectedItems.All(item => ((DiagramViewDataModelVirtualWpf)FlowView).IsUsingSchedule(item, ScheduleFileName));
            }
        }

        protected override void Perform()
        {
            // With the parameterless constructor and no name assigned later, the command does
            // nothing.
            if (ScheduleToAddTo == null) return;

            // One item gives its own name in the undo description; several give the shared
            // multiple-entities text.
            string entityName = SelectedItems.Count == 1 ? SelectedItems[0].Name : Localizable.Strings.MultipleEntities;
            FlowDocumentTransaction transaction = new FlowDocumentTransaction { Description = string.Format(Localizable.Strings.SettingCacheScheduleP0, entityName) };

            foreach (FlowDocumentItemAction item in SelectedItems)
            {
                ((DiagramViewDataModelVirtualWpf)FlowView).SetCacheSchedule(item, ScheduleFileName, transaction);
            }

            ((DiagramViewDataModelVirtualWpf)FlowView).NotifyObservers(transaction);
        }
    }
}
