/*
 * Maps an exception to an MVC ActionResult: argument, operation, cast and format errors become
 * 400, KeyNotFoundException becomes 404, UnauthorizedAccessException becomes 401, and anything
 * else becomes 500.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MultitenantLandlordService.Common;

public static class ExceptionHandler
{
    /// <summary>
    /// Arms are tested top-down, so ArgumentNullException has to precede its base ArgumentException
    /// to keep its own message prefix.
    /// </summary>
    public static ActionResult HandleExceptions(Exception ex) =>
        ex switch
        {
            ArgumentNullException argNullEx => new BadRequestObjectResult("A required argument was null: " + argNullEx.Message),
            ArgumentException argEx => new BadRequestObjectResult("Invalid argument: " + argEx.Message),
            InvalidOperationException invOpEx => new BadRequestObjectResult("Invalid operation: " + invOpEx.Message),
            KeyNotFoundException keyNotFoundEx => new NotFoundObjectResult("The specified key was not found: " + keyNotFoundEx.Message),
            UnauthorizedAccessException unauthAccessEx => new ObjectResult(unauthAccessEx.Message) { StatusCode = StatusCodes.Status401Unauthorized },
            InvalidCastException castEx => new BadRequestObjectResult("Invalid type conversion: " + castEx.Message),
            FormatException formatEx => new BadRequestObjectResult("Format error: " + formatEx.Message),
            _ => new ObjectResult(ex.Message) { StatusCode = 500 } // fallback for any unhandled exceptions
        };
}
