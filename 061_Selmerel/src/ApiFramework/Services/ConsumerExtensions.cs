/*
 * Derives queue names from consumer type names. Every "Consumer" in the name is removed, an
 * instance id can be appended, and "_error" marks fault queues; e.g. "AuditConsumer" becomes
 * "Audit" or "Audit_error".
 */
using System;
using Selmerel.Core;

namespace Selmerel.ApiFramework.Services
{
    public static class ConsumerExtensions
    {
        public static string GetConsumerName(this Type type, bool isFaultHandler = false, bool isInstanceSpecificQueue = false)
        {
            string platformServicePart = type.Name.Replace("Consumer", "");
            string queue = isInstanceSpecificQueue
                ? $"{platformServicePart}_{JaldaLinContext.InstanceId}"
                : $"{platformServicePart}"; 

            return isFaultHandler ? queue + "_error" : queue;
        }
    }
}
