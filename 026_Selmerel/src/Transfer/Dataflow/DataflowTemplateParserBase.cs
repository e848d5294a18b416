/*
 * Abstract base for text parser steps: set transformations moved into the text processors category
 * and marked stateless.
 */
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	abstract public class DataflowTemplateParserBase : DataflowTemplateSetTransformation
	{
        protected DataflowTemplateParserBase()
		{
            Category = Localizable.TemplateCategories.TextProcessors;
		    IsStateless = true;
		}
	}
}
