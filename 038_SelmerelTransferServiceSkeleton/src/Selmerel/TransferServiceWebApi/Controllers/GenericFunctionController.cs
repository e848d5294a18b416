/*
 * Exposes named functions over HTTP. A POST with a JSON object of arguments selects the overload
 * that matches the name and parameters, then invokes it. A GET returns a Swagger document
 * describing the functions. Both endpoints allow anonymous access. The invoker and Swagger
 * generator are created by each controller instance instead of being injected.
 */
using Selmerel.RulesEngine;
using Selmerel.TransferServiceSkeleton.Services;
using Selmerel.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Swagger;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;

namespace Selmerel.TransferServiceWebApi.Controllers
{
    [ApiController]
    [Route("api/functions")]
    public class GenericFunctionController : TransferServiceSkeleton.Controllers.ApiControllerBaseWithTenant
    {
        readonly FunctionInvoker _functionInvoker;
        private readonly FunctionSwaggerGeneratorService _swaggerGenerator;

        public GenericFunctionController(IProvidesHost tenantService, TransferServiceSkeleton.Services.ServiceProvider serviceProvider)
            : base(tenantService, serviceProvider)
        {
            _functionInvoker = new FunctionInvoker();
            _swaggerGenerator = new FunctionSwaggerGeneratorService();
        }

        /// <summary>
        /// This endpoint will call a given function with specified parameters
        /// </summary>
        /// <param name="payload">Parameter/object dictionary.</param>
        [HttpPost("{functionName}")]
        [AllowAnonymous]
        public IActionResult PostFunction(string functionName, [FromBody] Dictionary<string, object> payload)
        {
            // The raw payload, which may be null, is used for matching. The invocation below
            // substitutes an empty dictionary for null.
            var function = _functionInvoker.MatchFunction(functionName, payload);

            if (function == null)
            {
                return BadRequest($"No overload of function '{functionName}' matches the provided parameters.");
            }

            try
            {
                var result = _functionInvoker.InvokeFunction(function, payload ?? new Dictionary<string, object>());

                // A null result yields 200 with no body.
                if (result == null)
                    return Ok();

                // DefaultContractResolver keeps property names as declared, without camel-casing.
                var json = new JsonResult(result, new JsonSerializerSettings()
                {
                    ContractResolver = new DefaultContractResolver(),
                });

                return json;
            }
            catch (Exception e)
            {
                // Any invocation failure becomes a 500 that carries the exception message. A
                // failed match has already been answered with 400 above.
                return StatusCode(500, $"Error invoking function '{functionName}': {e.Message}");
            }
        }

        [AllowAnonymous]
        [HttpGet("swagger")]
        public IActionResult GenerateSwaggerForFunctionInfos()
        {
            var swaggerApiJson = _swaggerGenerator.GetSwagger();
            return Content(swaggerApiJson, "application/json");
        }
    }
}
