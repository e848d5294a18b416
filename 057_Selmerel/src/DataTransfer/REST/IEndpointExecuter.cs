/*
 * Declares one asynchronous operation that turns a queued HTTP request message into an MVC action
 * result.
 */
using System.Threading.Tasks;
using Selmerel.DataTransfer.REST.HttpContext;
using Microsoft.AspNetCore.Mvc;

namespace Selmerel.DataTransfer.REST;

public interface IEndpointExecuter
{
    Task<IActionResult> Execute(HttpRequestQueueMessage httpRequestQueueMessage);
}
