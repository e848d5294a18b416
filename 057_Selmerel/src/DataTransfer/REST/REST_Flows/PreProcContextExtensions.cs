using Selmerel.Core;
using Selmerel.DataTransfer.REST.HttpContext;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
	public static class PreProcContextExtensions
	{
		/// <summary>
		/// Gets resource based on service name.
		/// </summary>
		/// <param name="info">Context information.</param>
		/// <param name="context">Http context information.</param>
		/// <param name="serviceName">Service name.</param>
		/// <returns>Processed resource name.</returns>
		public static string GetResource(
			this PreprocessorContext info, 
			SerializableHttpContext context,
			string serviceName)
		{
			// The prefix followed by the service name is used as the split point when a service
			// name is given; otherwise the prefix is used.
			return !string.IsNullOrWhiteSpace(serviceName)
				? GetRightOf(info.Prefix + "/" + serviceName, context)
				: GetRightOf(info.Prefix, context);
		}

		/// <summary>
		/// Gets service name from request path.
		/// </summary>
		/// <param name="info">Context information.</param>
		/// <param name="context">Http context.</param>
		/// <returns>Service name.</returns>
		public static string GetServiceName(
			this PreprocessorContext info,
			SerializableHttpContext context)
		{
			// Returns empty when agent processing is turned off or the request is a plot request,
			// so no service name is used.
			if (!info.Host.ServerProfile.PublishingProperties.AllowAgentToProcessRequest ||
			    info.IsPlotRequest)
			{
				return string.Empty;
			}

			// The trailing slash keeps the first segment from starting with "/". For example, with
			// prefix "/api" and path "/api/orders/1", this gives "orders".
			var prefix = info.Prefix + "/";
			var path = GetRightOf(prefix, context);

			if (string.IsNullOrWhiteSpace(path))
			{
				return string.Empty;
			}

			return path.GetLeftOf("/");
		}

		/// <summary>
		/// Gets string from right of specified input.
		/// </summary>
		/// <param name="rightOf">Right of input.</param>
		/// <param name="context">Http context.</param>
		/// <returns>Return String.</returns>
		public static string GetRightOf(string rightOf, SerializableHttpContext context)
		{
			var path = context.Request.Path;
			return path.GetRightOf(rightOf, false);
		}

		/// <summary>
		/// Gets request path.
		/// </summary>
		/// <param name="resource">Path resource value.</param>
		/// <returns>A request path.</returns>
		public static string GetPath(this PreprocessorContext info, string resource)
		{
			// Plain concatenation; no separator is added between prefix and resource.
			return info.Prefix + resource;
		}
	}
}
