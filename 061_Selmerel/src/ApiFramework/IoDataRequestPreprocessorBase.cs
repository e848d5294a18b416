/*
 * Base for OData preprocessors, which work on an ODataServiceContext rather than a queue message
 * and apply by default.
 */
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;

namespace Selmerel.ApiFramework;

public abstract class IoDataRequestPreprocessorBase : IODataRequestPreprocessor, IRequestPreprocessor
{
	protected const char Slash = '/';

	public virtual bool IsApplicable => true;

	public abstract Task<EndpointResult> Process(ODataServiceContext context);
}
