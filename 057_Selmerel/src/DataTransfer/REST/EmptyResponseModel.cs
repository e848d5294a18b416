/*
 * Holds the status code and message for an empty-body response, defaulting to NotFound with a
 * localized prompt asking for valid input.
 */
using System.Net;
using Selmerel.Localization;

namespace Selmerel.DataTransfer.REST
{
    public class EmptyResponseModel
    {
        public bool IsEmptyBody { get; set; }
        
        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.NotFound;
        
        public string CustomErrorMessage { get; set; } = Localizable.Messages.ProvideValidInput.Text;
    }
}
