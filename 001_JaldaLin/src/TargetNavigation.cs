/*
 * Opens the editor for a target's last program, working on a clone whose target list is rebuilt
 * from the current selection, and asks for confirmation first when the target is one of several
 * selected targets.
 */
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;

namespace JaldaLin
{
    public static class TargetNavigation
    {
        public static async void EditLastProgram(ITarget target)
        {
            var selectedTargets = DataService.Instance.GetSelectedTargets();
            var hasSeveralTargets = selectedTargets.Count() > 1;
            var isSent = false;

            // Confirmation is asked only when more than one target is selected and the tapped one
            // is among them; Cancel returns before anything changes, and OK marks the program to
            // be sent.
            if (hasSeveralTargets && target.IsSelected)
            {
                if (!await SelmerelNavigation.Current.CreateAlert().SetMessage(Localization.Current.targets_program_edit_with_several_sets_selected_desc).DisplayConfirmationOkCancel())
                {
                    return;
                }

                isSent = true;
            }

            var lastProgram = DataService.Instance.GetExistingLastProgram(target);

            // A target with no last program ends here, even after a confirmation.
            if (lastProgram == null)
            {
                return;
            }

            lastProgram = DataService.CreateClonedProgram(lastProgram, false);
            // The clone's target list is rebuilt: when the tapped target is selected, the other
            // selected targets are added first, and the tapped target is always added at the end.
            lastProgram.TargetList?.Clear();

            if (target.IsSelected)
            {
                foreach (var t in selectedTargets)
                {
                    if (t != target)
                    {
                        lastProgram.AddTarget(t);
                    }
                }
            }

            CoreService.Current.ClearCache();

            if (isSent)
            {
                CoreService.Current.SendProgram(lastProgram);
            }

            lastProgram.AddTarget(target);
            lastProgram.IsOpenedFromTEM = true;
            DataService.Instance.SelectLastProgram(lastProgram);
            await Task.Delay(100);
            SelmerelNavigation.Current.ShowTab(3);
        }
    }
}
