/*
 * Maps an item's REST method to the image shown for it. Any method other than Post, Put, Get,
 * Delete and Patch falls back to a generic 16-pixel icon.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.DataTransfer.REST;

public static class RestRequestExtensionMethods
{
    public static string GetMethodIcon(this DataflowItemDataRestRequest itemData)
    {
        var icon = itemData.RestMethod switch
        {
            RestMethod.Post => Localizable.Images.MethodPost,
            RestMethod.Put => Localizable.Images.MethodPut,
            RestMethod.Get => Localizable.Images.MethodGet,
            RestMethod.Delete => Localizable.Images.MethodDelete,
            RestMethod.Patch => Localizable.Images.MethodPatch,
            _ => Localizable.Images.Singleton16
        };

        return icon;
    }
}
