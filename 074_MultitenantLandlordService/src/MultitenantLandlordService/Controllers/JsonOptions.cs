/*
 * Shares one JsonSerializerOptions instance whose property-name matching ignores letter case.
 */
using System.Text.Json;

namespace MultitenantLandlordService.Controllers
{
    public static class JsonOptions
    {
        public static readonly JsonSerializerOptions DefaultOptions = new() { PropertyNameCaseInsensitive = true };
    }
}
