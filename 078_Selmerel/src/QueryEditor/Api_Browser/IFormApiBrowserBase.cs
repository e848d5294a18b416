/*
 * Describes an API browser form: the API set, path, operation and method being edited, plus
 * validation, adding a request and a modal dialog result.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor.Api_Browser
{
    public interface IFormApiBrowserBase
    {
        public bool IsValidationMessage { get; set; }
        RestApiSet ApiSet { get; set; }
        RestPath RestPath { get; set; }
        RestOperation RestOperation { get; set; }
        string Method { get; set; }
        bool? DialogResult { get; set; }

        public void AddNewRequest();
        public bool ValidateInput();
        bool? ShowFormDialog();
    }
}
