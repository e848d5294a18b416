
/*
 * Queues sends on a GenericThrottler built with 120 * 1000; OnSend itself does nothing.
 */
namespace JaldaLin;

public class RadioPinThrottler : GenericThrottler
{
    public RadioPinThrottler() : base(120 * 1000)
    {
    }
    
    public void Send()
    {
        QueueSend();
    }

    protected override void OnSend()
    {
    }
}
