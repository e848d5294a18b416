/*
 * Holds a set of request preprocessors together with a list type value; both are set once, through
 * the constructor or an initializer.
 */
using Selmerel.DataTransfer.REST.HttpContext;

namespace Selmerel.ApiFramework
{
    public class RequestPreprocessorPipeline
    {
        public IRequestPreprocessor[] Preprocessors { get; init; }
        public RequestProcessorListType Type { get; init; }
        public RequestPreprocessorPipeline(IRequestPreprocessor[] processors, RequestProcessorListType type)
        {
            Preprocessors = processors;
            Type = type;
        }
    }
}
