/*
 * A sign-in manager for User that keeps the base password sign-in and adds creation of signed JWT
 * bearer tokens. GenerateToken stands apart from the sign-in flow: it reads only the user, the
 * application secret and the default API settings.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Service;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;

namespace Selmerel.TransferServiceWebApi.Services
{
	public class ASignInManager : SignInManager<User>
	{
		public ASignInManager(UserManager<User> userManager, 
			Microsoft.AspNetCore.Http.IHttpContextAccessor contextAccessor, 
			IUserClaimsPrincipalFactory<User> claimsFactory, 
			IOptions<IdentityOptions> optionsAccessor, 
			Microsoft.Extensions.Logging.ILogger<SignInManager<User>> logger, 
			Microsoft.AspNetCore.Authentication.IAuthenticationSchemeProvider schemes, 
			IUserConfirmation<User> confirmation) 
			: base(userManager, contextAccessor, claimsFactory, optionsAccessor, logger, schemes, confirmation)
		{

		}

		public async override Task<SignInResult> PasswordSignInAsync(string userName, string password,
			bool isPersistent, bool lockoutOnFailure)
		{
			var r = await base.PasswordSignInAsync(userName, password, isPersistent, lockoutOnFailure);

			return r;
		}

		public string GenerateToken(User user)
		{
			if (user == null)
				return null;

			// The HMAC key is the UTF-8 bytes of the application secret, so anything that verifies
			// these tokens needs the same secret.
			var key = Encoding.UTF8.GetBytes(Startup.ApplicationSecret);

			// Issuer and audience are null, so the token carries no iss or aud claims; with
			// TokenExpirationDays of 7, a token issued now expires seven days later.
			var tokenDescriptor = new SecurityTokenDescriptor
			{
				Issuer = null,
				Audience = null,
				IssuedAt = DateTime.UtcNow,
				NotBefore = DateTime.UtcNow,
				Expires = DateTime.UtcNow.AddDays(ApiSettings.GetDefault().TokenExpirationDays),
				Subject = new System.Security.Claims.ClaimsIdentity(
					new List<Claim>()
					{
					new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()),
					new Claim(ClaimTypes.Name, user.Name),
					new Claim(ClaimTypes.Email, user.EmailAddress),
					}),
				SigningCredentials = new Microsoft.IdentityModel.Tokens.SigningCredentials(
					new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha256)
			};
			var tokenHandler = new JwtSecurityTokenHandler();
			// Creates the token signed with HMAC-SHA256, and WriteToken then serializes it to the
			// compact header.payload.signature string.
			var token = tokenHandler.CreateJwtSecurityToken(tokenDescriptor);
			var tokenString = tokenHandler.WriteToken(token);

			return tokenString;
		}
	}
}
