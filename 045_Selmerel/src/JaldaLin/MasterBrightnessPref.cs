/*
 * Applies master, submaster and blackout changes to brightness targets held by DataService, then
 * pushes the updates and refreshes the target observer. A negative brightness in SetMaster or
 * SetSubMaster changes the flashing flag but not the brightness. When only set targets are
 * selected, the master scales each target by its Submaster. In that case it is also stored in
 * SelmerelPref and mirrored to TargetsObserver.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    public static class MasterBrightnessPref
    {
        public static IEnumerable<ITarget> ToggleBlackout()
        {
            var targets = DataService.Instance.GetSelectedTargetsForBrightness().ToList();
            // Returns null, not an empty sequence, when nothing is selected.
            if (!targets.Any())
                return null;

            var countAll = targets.Count;
            var countBlackedOut = targets.Count(t => t.Blackout);
            // If at least half are blacked out, all are un-blacked; otherwise all are blacked out.
            // With 2 of 4 blacked out, 2*2>=4 so all turn on; with 1 of 4, all go dark.
            var doToggle = countAll > 0 && countBlackedOut * 2 >= countAll;
            foreach (var target in targets)
                target.Blackout = !doToggle;

            DataService.Instance.UpdateTargets(targets, DataService.TargetUpdateType.None);
            DataService.Instance.RefreshTargetObserver();
            return targets;
        }

        public static IEnumerable<ITarget> SetMaster(float brightness, bool flashing)
        {
            var change = brightness >= 0;

            var isOnlySet = DataService.Instance.IsOnlySetTargetsSelected();

            IEnumerable<ITarget> updatedTargets;
            if (isOnlySet)
                updatedTargets = DataService.Instance.GetSetTargets();
            else
                updatedTargets = DataService.Instance.GetSelectedTargetsForBrightness2();

            // The flashing flag is set on every target even when brightness is unchanged, but
            // UpdateTargets is only called when brightness changes.
            foreach (var t in updatedTargets)
                t.FlashingMaster = flashing;

            if (change)
            {
                foreach (var t in updatedTargets)
                {
                    t.Blackout = false;

                    // For set targets the master scales each submaster, so 0.8 with Submaster 0.5
                    // gives 0.4; otherwise the master is applied directly.
                    if (isOnlySet)
                        t.Brightness = BrightnessConvert.MultiplyByDouble(brightness, t.Submaster);
                    else
                        t.Brightness = brightness;
                }
                DataService.Instance.UpdateTargets(updatedTargets, DataService.TargetUpdateType.Brightness);
            }

            if (isOnlySet)
            {
                if (change)
                {
                    SelmerelPref.sp_master_brightness = brightness;
                    UpdateTargetsObserver_PrefMasteraBrightness_from_SelmerelPref();
                }
            }

            DataService.Instance.RefreshTargetObserver();
            return updatedTargets;
        }

        public static void SetSubMaster(ITarget target, double brightness, bool flashing = false)
        {
            var change = brightness >= 0;

            target.FlashingSubMaster = flashing;
            if (change)
            {
                // Brightness is the submaster times the current master for submasters, so 0.5 with
                // master 0.6 gives 0.3. The raw submaster is stored separately, so SetMaster can
                // rescale it later.
                target.Brightness = BrightnessConvert.MultiplyByDouble(brightness, TargetsObserver.MasterForSubmasters);
                target.Submaster = brightness;
                target.Blackout = false;
                DataService.Instance.UpdateTarget(target, DataService.TargetUpdateType.Brightness);
                DataService.Instance.RefreshTargetObserver();
            }
        }

        public static void UpdateTargetsObserver_PrefMasteraBrightness_from_SelmerelPref()
        {
            TargetsObserver.PrefMasterBrightness = SelmerelPref.sp_master_brightness;
        }
    }
}
