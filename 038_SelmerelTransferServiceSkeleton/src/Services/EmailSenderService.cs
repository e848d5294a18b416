/*
 * Sends email using the mail setup in the current server's cluster settings.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;

namespace Selmerel.TransferServiceSkeleton.Services;

public class EmailSenderService(IProvidesHost tenantService)
    : EmailSender(tenantService.GetCurrentServer().ClusterSettings.MailSetup);
