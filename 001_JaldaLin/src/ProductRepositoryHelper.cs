/*
 * Wraps ProductRepository so that DataService reloads its product infos after each change to the
 * repository. GetLights hides products flagged Hidden unless the app is in developer mode.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin;

public static class ProductRepositoryHelper
{
    public static void AddDummyCustom()
    {
        ProductRepository.AddDummyCustom();
        // Refreshing right after the add makes the new dummy product visible to DataService
        // consumers.
        DataService.Instance.RefreshProductInfos();
    }
    
    public static void Init()
    {
        ProductRepository.Init(
            SelmerelFileTools.FirmwaresCustomDirectory,
            SelmerelFileTools.FirmwaresLastDirectory,
            SelmerelFileTools.FirmwaresCurrentDirectory,
            SelmerelPref.sp_rf_region,
            ResourceHelper.GetAllResources()
        );
        
        // Must follow Init, since the refresh reads what the repository has just loaded.
        DataService.Instance.RefreshProductInfos();
    }

    public static IEnumerable<Product> GetLights(bool hasTalkback)
    {
        var result = ProductRepository.GetLights(hasTalkback);

        if (!SystemInfo.Current.DeveloperMode)
        {
            // Applied lazily as a LINQ filter; in developer mode hidden products are returned too.
            result = result.Where(p => !p.Hidden);
        }
        
        return result;
    }

}
