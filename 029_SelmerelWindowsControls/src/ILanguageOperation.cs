using System.Collections.Generic;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// An operation performed in response to a language change.
    /// </summary>
    public interface ILanguageOperation
    {
        /// <summary>
        /// Gets a value indicating whether [requires complete language parse].
        /// </summary>
        /// <value>
        /// <c>true</c> if [requires complete language parse]; otherwise, <c>false</c>.
        /// </value>
        bool RequiresCompleteLanguageParse => false;
    }
    
    /// <summary>
    /// Interface for language responses.
    /// </summary>
    public interface ILanguageResponse
    {
        /// <summary>
        /// Gets the enumeration of language operations.
        /// </summary>
        IEnumerable<ILanguageOperation> Operations { get; }

        /// <summary>
        /// Adds the language operation.
        /// </summary>
        void AddOperation(ILanguageOperation operation);
    }

    /// <summary>
    /// Interface for auto-complete managers.
    /// </summary>
    public interface IAutoCompleteManager
    {
        /// <summary>
        /// Performs the specified operations.
        /// </summary>
        /// <param name="operations">The operations.</param>
        void Perform(IEnumerable<ILanguageOperation> operations);
    }

    /// <summary>
    /// Specifies types of changes.
    /// </summary>
    public enum ChangedTypes
    {
        /// <summary>
        /// Kind of change that triggered a language operation.
        /// </summary>
        Typing,
        AutoComplete,
        Delete,
    }

    /// <summary>
    /// Interface for being able to invoke language parser operations.
    /// </summary>
    public interface ICanInvokeLanguageOperation
    {
        /// <summary>
        /// Determines whether this instance is invoked.
        /// </summary>
        /// <returns></returns>
        bool IsInvoked();

        /// <summary>
        /// Invokes the specified operation.
        /// </summary>
        /// <param name="operation">The operation.</param>
        void Invoke(ILanguageOperation operation);
    }
}
