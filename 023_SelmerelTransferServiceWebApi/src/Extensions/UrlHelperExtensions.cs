/*
 * Extension methods that build account links by route: each names an AccountController action and
 * passes email and code as route values.
 */
using Selmerel.TransferServiceWebApi.Controllers;
using Microsoft.AspNetCore.Mvc;
using System;

namespace Selmerel.TransferServiceWebApi.Extensions
{
	public static class UrlHelperExtensions
	{
		public static string EmailConfirmationLink(this IUrlHelper urlHelper, string email, string code, string scheme)
		{
			// Passing a protocol makes Action return an absolute URL, so the link also works
			// outside the site, such as in an email.
			return urlHelper.Action(action: nameof(AccountController.ConfirmEmail), controller: AccountController.ControllerName, values: new { email, code }, protocol: scheme);
		}
		public static string ResetPasswordCallbackLink(this IUrlHelper urlHelper, string email, string code, string scheme)
		{
			// Builds a link to AccountController.ResetPassword, passing email and code as route values.
			return urlHelper.Action(action: nameof(AccountController.ResetPassword), controller: AccountController.ControllerName, values: new { email, code }, protocol: scheme);
		}
	}
}
