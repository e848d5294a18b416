/*
 * Checks whether a string is well-formed JSON and reports the outcome as a JsonValidationResult
 * instead of throwing. The input is trimmed and must start and end with matching braces or
 * brackets before JToken.Parse runs. Every failure, whether from the bracket check or from
 * parsing, becomes an invalid result that carries an exception.
 */
using Selmerel.DataContracts;
using Selmerel.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.Core
{
    public class JsonValidator
    {
        public static JsonValidationResult ValidateJson(string strInput)
        {
            var result = new JsonValidationResult(isValid: false);
            try
            {
                // Trimming first lets surrounding whitespace pass the bracket check. A null input
                // fails in HasValidString, and the general catch below turns that into an invalid
                // result.
                strInput = strInput?.Trim();
                if (HasValidString(strInput))
                {
                    // The parsed token is discarded; only whether parsing throws matters.
                    JToken.Parse(strInput);

                    result = new JsonValidationResult(isValid: true);
                }
                else
                {
                    // The same message is used for empty input and for text not wrapped in braces
                    // or brackets, such as "abc".
                    result = new JsonValidationResult(new Exception(Localizable.Strings.InputIsEmpty));
                }

            }
            catch (JsonReaderException jex)
            {
                result = new JsonValidationResult(jex);
            }
            catch (Exception ex)
            {
                result = new JsonValidationResult(ex);
            }
            return result;
        }

        /// <summary>
        /// Operator precedence pairs each StartsWith with its own EndsWith, so "{...}" and "[...]"
        /// pass while "{...]" fails. An empty string fails both tests.
        /// </summary>
        private static bool HasValidString(string strInput) => strInput.StartsWith("{") && strInput.EndsWith("}") || strInput.StartsWith("[") && strInput.EndsWith("]");
    }
}
