/*
 * Abstract base that places data profiling templates, such as the record level log, in the data
 * profiling category.
 */
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowTemplateProfileBase : DataflowTemplateBase
    { 
        protected DataflowTemplateProfileBase()
        {
            Category = Localizable.TemplateCategories.DataProfiling;
        }
    }
}
