using Selmerel.Core;

namespace Selmerel.QueryEditor.Api_Browser
{
    /// <summary>
    /// CurlCommand requests get the curl-based form; every other request type falls back to the generic
    /// form.
    /// </summary>
    internal class ApiBrowserAddRequestFormFactory
    {
        public static IFormApiBrowserBase GetApiBrowserAddRequestForm(ApiBrowserRequestType type)
        {

            IFormApiBrowserBase addRequestForm;

            if (type == ApiBrowserRequestType.CurlCommand)
            {
                addRequestForm = new FormApiBrowserAddRequestCurlWPF();
            }
            else
            {
                addRequestForm = new FormApiBrowserAddRequestWPF();
            }

            return addRequestForm;
        }

    }
}
