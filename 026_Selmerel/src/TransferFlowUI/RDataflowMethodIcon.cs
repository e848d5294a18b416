/*
 * Maps an HTTP method name to the image key shown beside an API endpoint. Matching ignores case
 * because the input is upper-cased, so "patch" gives PatchMethod. A null, empty or unrecognized
 * method such as "HEAD" gives the error image.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI
{
    public static class RDataflowMethodIcon
    {
        private const string GET = "GET";
        private const string POST = "POST";
        private const string PATCH = "PATCH";
        private const string DELETE = "DELETE";
        private const string PUT = "PUT";

        public static string ResolveImage(string constraint)
        {
            if (string.IsNullOrEmpty(constraint))
            {
                return Localizable.Images.Errors;
            }

            switch (constraint.ToUpper())
            {
                case GET:
                    return Localizable.Images.GetMethod;

                case POST:
                    return Localizable.Images.PostMethod;

                case PATCH:
                    return Localizable.Images.PatchMethod;

                case DELETE:
                    return Localizable.Images.DeleteMethod;

                case PUT:
                    return Localizable.Images.PutMethod;

                default:
                    return Localizable.Images.Errors;
            }
        }
    }
}
