/*
 * Lets the user edit the target filter in a popup and applies it only on OK.
 */
using System.Linq;

namespace JaldaLin
{
    public class TargetsFilterPopup : SelmerelPopup
    {
        private readonly TargetFilterController _controller;

        public TargetsFilterPopup()
        {
            Margin = new Thickness(0.0);
            _content.Padding = 0.0;

            // Edits happen on a copy, so Cancel leaves the shared filter unchanged.
            var filter = new TargetFilter();
            DataService.Instance.TargetFilter.CloneTo(filter);
            _controller = new TargetFilterController(filter);

            AddButton(Localization.Current.general_cancel, CancelClickedHandler);
            AddButton(Localization.Current.general_ok, OkClickedHandler);

            Content = _controller.Layout;
        }

        private async void OkClickedHandler(object sender, EventArgs e)
        {
            var selectedTargets = DataService.Instance.GetSelectedTargets();
            var filteredTargets = DataService.Instance.GetFilteredAndSortedTargets(_controller.Filter).ToList();

            // Despite its name, this list holds the selected targets that the new filter would
            // hide.
            var selectedFilteredTargets = selectedTargets.Where(x => !filteredTargets.Contains(x)).ToList();
            if (selectedFilteredTargets.Any())
            {
                // The user must agree to deselect them; declining keeps the popup open and leaves
                // the filter unapplied.
                if (await SelmerelNavigation.Current.CreateAlert().SetTitle(string.Empty).SetMessage("Selected targets cannot be filtered out.").AddAccept("Deselect").AddCancel().DisplayConfirmation() == true)
                {
                    foreach (var target in selectedFilteredTargets)
                    {
                        // SelectTarget is called on each hidden target after the user chooses to
                        // deselect it.
                        DataService.Instance.SelectTarget(target);
                    }
                }
                else
                {
                    return;
                }
            }

            // The edited copy is written back into the shared filter before the popup closes with
            // an OK result.
            _controller.Filter.CloneTo(DataService.Instance.TargetFilter);
            PopupResult = PopupResult.OK;
            SelmerelNavigation.Current.ClosePopup(this);
        }

        private void CancelClickedHandler(object sender, EventArgs e)
        {
            SelmerelNavigation.Current.ClosePopup(this);
        }
    }
}
