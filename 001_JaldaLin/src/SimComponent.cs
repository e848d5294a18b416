/*
 * Base for simulated components; the default handler returns null, meaning the command is
 * unhandled.
 */
namespace JaldaLin;

internal class SimComponent
{
    public virtual Task<object> OnCommandRequest(int param, string payload)
    {
        return Task.FromResult<object>(null);
    }
}
