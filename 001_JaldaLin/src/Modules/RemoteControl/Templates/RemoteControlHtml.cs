using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace JaldaLin.Modules.RemoteControl.Templates
{
    /// <summary>
    /// The helper the remote-control page templates call as Html: the data they list and the small
    /// pieces of markup they share.
    /// </summary>
    public class RemoteControlHtml
    {
        /// <summary>
        /// The brightness targets of the remote-control API: all lights first, then the selected
        /// sets.
        /// </summary>
        public IEnumerable<TargetDto> GetBrightnessTargets()
        {
            var api = SelmerelContainer.Current.Resolve<IUserActions_Api>();
            return ((IEnumerable<TargetDto>)api.GetBrightnessTargets()).ToList();
        }

        /// <summary>
        /// A link to the API's JSON for the item (action, display name and id), shown at the
        /// item's top corner.
        /// </summary>
        public string ApiInfoButton(string action, string name, int id)
        {
            var title = WebUtility.HtmlEncode($"{action}: {name}");
            return $"<a class=\"float-end text-white\" href=\"/api/GetTarget?id={id}\" title=\"{title}\">&#9432;</a>";
        }
    }
}
