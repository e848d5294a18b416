/*
 * Agent auth builder that always lets the base auth builder add authentication, whatever the
 * context holds.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;
using Microsoft.OpenApi.Models;

namespace Selmerel.Transfer
{
	public class SwaggerDocAgentAuthBuilder : SwaggerDocAuthBuilder
	{
		protected override bool CanAddAuth(SwaggerContext context)
		{
			return true;
		}
	}
}
