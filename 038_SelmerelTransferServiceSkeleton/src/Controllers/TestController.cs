/*
 * Exposes an anonymous GET endpoint that waits a given number of seconds and then answers 200 OK
 * with no body.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Security.Claims;

using Microsoft.AspNetCore.Authorization;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Route("api/test")]
    [ApiController]
    public class TestController : ControllerBase
    {
        [HttpGet("delay/{delayVal}/{garbage}")]
        [AllowAnonymous]
        public async Task<ActionResult> TestDelay(int delayVal, string garbage)
        {
            // Seconds become milliseconds: a delayVal of 3 waits 3000 ms.
            await Task.Delay(delayVal * 1000);
            return Ok();
        }
    }
}
