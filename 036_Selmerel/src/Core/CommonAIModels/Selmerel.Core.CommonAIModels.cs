/*
 * Contract for a response that carries settable error text and reports whether it is empty.
 */
namespace Selmerel.Core.CommonAIModels;

public interface ICapiResponse
{
    string ErrorInfo { get; set; }

    bool IsEmpty();
}
