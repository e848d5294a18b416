using System;
using System.Linq;

namespace JaldaLin;

public static class DtoFactory
{
    public static StatusDto CreateStatus()
    {
        return new StatusDto
        {
            AppVersion = SystemInfo.Current.AppVersion,
            IsOnline = SystemInfo.Current.IsOnline,
            BridgeName = SelmerelPref.last_connected_name,
            LightCount = DataService.Instance.GetLights().Count(),
            SelectedProgram = DataService.Instance.SelectedProgram?.UniqueId ?? Guid.Empty,
            MasterBrightness = BrightnessConvert.DoubleToInt100(TargetsObserver.CurrentMaster),
        };
    }
}
