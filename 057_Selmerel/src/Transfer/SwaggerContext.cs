/*
 * Shared state passed through each swagger document builder. It holds the endpoints and title to
 * describe, plus the OpenAPI document the builders fill and GetSwagger serializes.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;
using Microsoft.OpenApi.Models;

namespace Selmerel.Transfer
{
	public class SwaggerContext : DisposableBase
	{
		public SwaggerContext(IEnumerable<Endpoint> endpoints, string title)
		{
			Endpoints = endpoints;
			Title = title;
			Document = new OpenApiDocument();
		}

		/// <summary>
		/// May be null when the originator finds no deployment infos.
		/// </summary>
		public IEnumerable<Endpoint> Endpoints { get; }
		public string Title { get; }
		public OpenApiDocument Document { get; }
		public string GetSwagger() => Document.ToSwaggerString();
	}
}
