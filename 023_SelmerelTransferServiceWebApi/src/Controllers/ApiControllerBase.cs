/*
 * Base for controllers that wrap synchronous work. Each helper copies the bearer token into
 * JaldaLinContext.AuthToken, runs the delegate with Task.Run and maps the outcome to an HTTP
 * result. The Response overloads turn HttpCode 403 into Forbid and Success into Ok; errors become
 * BadRequest with ErrorInfo. Thrown exceptions become 400, except a SecurityException in
 * RunAsync<TR>, which gives Forbid. The plain Func<TR> overload lets exceptions propagate.
 */
using Selmerel.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net;
using System.Threading.Tasks;

namespace Selmerel.TransferServiceWebApi.Controllers
{
    public class ApiControllerBase : Controller
    {

        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<TR>> RunAsync<TR>(Func<Response<TR>> funcToRun)
        {
            try
            {
                // The token is set before Task.Run so it is in place when the delegate runs.
                SetToken();
                var result = await Task.Run(funcToRun);
                if ((int)result.HttpCode == 403)
                {
                    return Forbid();
                }
                if (result.ResponseType == CommandResponseType.Success)
                {
                    return Ok(result.Result);
                }
                // Any response that is neither 403 nor Success ends here with its ErrorInfo.
                return BadRequest(result.ErrorInfo);
            }
            catch (SecurityException)
            {
                return Forbid();
            }
            catch (Exception ex)
            {
                return BadRequest(new ErrorInfo(ex));
            }
        }

        /// <summary>
        /// For example, 'Bearer abc' becomes 'abc'. Replace removes every 'Bearer' in the header,
        /// not only a leading one. The null check lets the helpers run when no HTTP request is
        /// attached.
        /// </summary>
        private void SetToken()
        {
            if (Request != null)
                JaldaLinContext.AuthToken = Request.Headers["Authorization"].ToString().Replace("Bearer", "").Trim();
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult> RunAsyncV(Action funcToRun)
        {
            try
            {
                SetToken();
                await Task.Run(funcToRun);
                return Ok();
            }
            catch (Exception e)
            {
                return BadRequest(new ErrorInfo(e));
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult> RunAsyncV(Func<Response> funcToRun)
        {
            try
            {
                SetToken();
                var result = await Task.Run(funcToRun);
                if ((int)result.HttpCode == 403)
                {
                    return Forbid();
                }
                // Only Error gives 400 here; any other non-403 type is answered with 200.
                if (result.ResponseType == CommandResponseType.Error)
                    return BadRequest(result.ErrorInfo);
                return Ok();
            }
            catch (Exception e)
            {
                return BadRequest(new ErrorInfo(e));
            }
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult<TR>> RunAsync<TR>(Func<TR> funcToRun)
        {
            // There is no try/catch here, so exceptions from funcToRun reach the ASP.NET Core
            // pipeline instead of becoming a 400.
            SetToken();
            var result = await Task.Run(funcToRun);
            return result;
        }
    }
}
