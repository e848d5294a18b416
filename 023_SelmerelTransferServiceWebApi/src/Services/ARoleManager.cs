/*
 * A RoleManager for Role that adds no behaviour: its constructor hands the store, validators,
 * normalizer, error describer and logger straight to the base class.
 */
using Selmerel.Core;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Selmerel.TransferServiceWebApi.Services
{
	public class ARoleManager : RoleManager<Role>
	{
		public ARoleManager(IRoleStore<Role> store, IEnumerable<IRoleValidator<Role>> roleValidators, ILookupNormalizer keyNormalizer, IdentityErrorDescriber errors, ILogger<RoleManager<Role>> logger) 
			: base(store, roleValidators, keyNormalizer, errors, logger)
		{

		}

	}

}
