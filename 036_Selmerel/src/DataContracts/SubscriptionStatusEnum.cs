/*
 * Subscription states: active, cancelled, paused or past due.
 */
namespace Selmerel.DataContracts;

public enum SubscriptionStatusEnum
{
    Active,
    Cancelled,
    Paused,
    PastDue
}
