// Stand-in for EmailSendOperation of Azure.Communication.Email (no registry here serves it): the operation an
// e-mail send returns. No send reaches a service here, so none is ever started.
namespace Azure.Communication.Email
{
    public class EmailSendOperation
    {
        protected EmailSendOperation()
        {
        }
    }
}
