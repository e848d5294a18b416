using System;
using System.Globalization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// This class carries diagnostic information on a specific Selmerel supported data provider.
    /// </summary>

    [Serializable]
    public class ProviderDiagnosticInfoEntry
    {
        /// <summary>
        /// Prefixed to the error text in ToString so that failed providers stand out in the
        /// listing.
        /// </summary>
        public const string ErrorMarkerText = "!!"; // marker for error

        public string DisplayName { get; set; }
        public string FactoryTypeName { get; set; }
        public string ProviderTypeName { get; set; }
        public ErrorInfo Error { get; set; }
        public bool IsLicensed { get; set; }

        /// <summary>
        /// Private text indicating which provider is missing.
        /// </summary>
        private const string _MissingProviderErrorPrefix = "could not load file or assembly";
        private const string _MissingProviderShortError = "Provider is not installed";

        /// <summary>
        /// Gets short error message from <paramref name="errorMessage"/> if it is recognizable.
        /// </summary>
        /// <param name="errorMessage">Long error message.</param>
        /// <returns>Shortened error message if recognized. Otherwise original message.</returns>
        public static string GetShortErrorMessage(string errorMessage)
        {
            // Null or empty input is returned as is.
            if (string.IsNullOrEmpty(errorMessage))
                return errorMessage;

            // The comparison is case-insensitive because the message is lowered first. Only a
            // message that starts with the prefix is shortened.
            if (errorMessage.ToLower(CultureInfo.CurrentCulture).StartsWith(_MissingProviderErrorPrefix))
                return _MissingProviderShortError;

            return errorMessage;
        }

        public override string ToString()
        {
            if (Error == null)
            {
                return
                    $"{DisplayName,-30} | {Strings.Licensed}:{IsLicensed,-5} | {Strings.Type}:{ProviderTypeName,-55} | {Strings.Factory}:{FactoryTypeName,-55}";
            }

            // The error message replaces the factory name. The widths match the no-error format,
            // so rows stay aligned.
            return
                $"{DisplayName,-30} | {Strings.Licensed}:{IsLicensed,-5} | {Strings.Type}:{ProviderTypeName,-55} | {Strings.Factory}:{ErrorMarkerText}{Error.Message,-55}";
        }
    }
}
