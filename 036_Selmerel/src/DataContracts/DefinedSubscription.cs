/*
 * Defines the JSON shapes for subscription plans, using snake_case names through JsonPropertyName,
 * with nested price and billing cycle objects, plus a pair of payment access and webhook tokens.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Selmerel.DataContracts;

public class DefinedSubscription
{
    [JsonPropertyName("id")] public string ID { get; set; }

    [JsonPropertyName("name")] public string Name { get; set; }

    [JsonPropertyName("unit_price")] public UnitPrice Price { get; set; }

    [JsonPropertyName("billing_cycle")] public BillingCycle BillingCycle { get; set; }

    [JsonPropertyName("description")] public string Description { get; set; }

    /// <summary>
    /// Has no JsonPropertyName, so it keeps the name CustomData; it starts as an empty list rather
    /// than null.
    /// </summary>
    public List<string> CustomData { get; set; } = [];
}

public class BillingCycle
{
    [JsonPropertyName("interval")] public string Interval { get; set; }
}

public class UnitPrice
{
    [JsonPropertyName("amount")] public string Amount { get; set; }

    [JsonPropertyName("currency_code")] public string CurrencyCode { get; set; }
}

public class PaymentConfig
{
    public string AccessToken { get; set; }
    public string WebhookToken { get; set; }
}
