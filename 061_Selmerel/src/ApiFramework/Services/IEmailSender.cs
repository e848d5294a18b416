/*
 * Asynchronously sends one email given its address, subject and text.
 */
using System.Threading.Tasks;

namespace Selmerel.ApiFramework.Services;
public interface IEmailSender
{
    Task SendEmailAsync(string email, string subject, string text);
}
