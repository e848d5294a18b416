using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace JaldaLin {
    public abstract class SelmerelPermissionServiceBase : ISelmerelPermissionService {
        public abstract Task<bool> CheckPermission(SelmerelPermission permission, bool request);
        protected async Task<bool> CheckResult(BasePlatformPermission permission, bool request) {
            // A null permission yields false without checking status or prompting the user.
            if (permission == null) {
                return false;
            }
            // Check if the permission is already granted.
            var status = await permission.CheckStatusAsync();
            if (status == PermissionStatus.Granted) {
                return true;
            } 

            // If it's not granted and we may not request it, give up.
            if (!request) {
                return false;
            }

            // If we can, request.
            status = await permission.RequestAsync();
            // Only Granted counts as success; any other status after the prompt, including Limited
            // or Restricted, is reported as refused.
            if (status == PermissionStatus.Granted) {
                return true;
            } 
            
            return false;
        }
    }
}
