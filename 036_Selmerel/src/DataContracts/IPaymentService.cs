/*
 * Manages subscriptions by ID: checking status, cancelling, pausing, resuming, changing product or
 * payment method, and finding the subscription behind a transaction. PerformOneTimeCharge is the
 * only member that returns no Task.
 */
namespace Selmerel.DataContracts;

public interface IPaymentService
{
    Task<bool> VerifySubscriptionStatus(string subscriptionID);

    Task CancelSubscription(string subscriptionID);

    Task PauseSubscription(string subscriptionID);

    Task ResumeSubscription(string subscriptionID);

    Task<List<DefinedSubscription>> GetAvailableSubscriptions();

    void PerformOneTimeCharge(string subscriptionID, string productID);

    Task<string> GetSubscriptionFromTransaction(string transactionID);

    Task<bool> UpdateSubscription(string subscriptionID, string productID);
    Task<string> UpdatePaymentMethod(string subscriptionID);
}
