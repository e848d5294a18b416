/*
 * Accepts a JSON array of events behind the BasicAuthRequirement policy and queues each one on the
 * event writer from JaldaLinContext. Each element is deserialized into the concrete type named by
 * its "$type" property, or into BaseEvent when that property is absent. Automatic type-name
 * handling is off, so ResolveEventType alone chooses the type. Every element is converted before
 * any is queued, and a conversion failure throws outside the try block.
 */
using Selmerel.Core;
using Selmerel.Events;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Route("api/Event")]
    [ApiController]
    [Authorize(Policy = "BasicAuthRequirement")]
    public class EventController : ApiControllerBaseWithTenant
    {
        public static IEventWriter EventWriter => JaldaLinContext.EventManager.EventWriter;

        public EventController(IProvidesHost tenantService, ServiceProvider serviceProvider) : base(tenantService, serviceProvider)
        {
        }

        [HttpPost("write")]
        public IActionResult WriteEvent([FromBody] JArray rawArray)
        {
            var serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None
            });

            var eventList = rawArray
                .Select(token => (BaseEvent)token.ToObject(ResolveEventType(token), serializer))
                .ToList();

            var response = new Response();
            
            try
            {
                foreach (var evt in eventList)
                {
                    EventWriter.AddToQueue(evt);
                }
            }
            catch (Exception ex)
            {
                // A failure while queuing is stored in ErrorInfo and the request still returns 200
                // OK. Events before the failing one have already been passed to AddToQueue.
                response.ErrorInfo = new ErrorInfo(ex);
            }
            
            return Ok(response);
        }

        private static Type ResolveEventType(JToken token)
        {
            // Elements that are not JSON objects, or that have no non-empty $type, resolve to
            // BaseEvent.
            var typeName = (token as JObject)?.Value<string>("$type");
            if (string.IsNullOrEmpty(typeName))
            {
                return typeof(BaseEvent);
            }

            // With throwOnError false, an unknown name gives null. The type must also derive from
            // BaseEvent, so a $type naming any other class is rejected instead of being
            // instantiated.
            var type = Type.GetType(typeName, throwOnError: false);
            if (type == null || !typeof(BaseEvent).IsAssignableFrom(type))
            {
                throw new JsonSerializationException($"Type specified in JSON '{typeName}' is not a supported event type.");
            }

            return type;
        }
    }
}
