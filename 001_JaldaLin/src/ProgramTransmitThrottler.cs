/*
 * Coalesces program transmit requests through a 100 ms throttle into calls to the editor. Each
 * call passes the sendFull flag fixed at construction.
 */
namespace JaldaLin
{
	internal class ProgramTransmitThrottler : GenericThrottler
	{
		private readonly IEditor _editor;
		private readonly bool _sendFull;

		public ProgramTransmitThrottler(IEditor editor, bool sendFull)
			: base(100)
		{
			_editor = editor;
			_sendFull = sendFull;
		}
		
		public void Send()
		{
			QueueSend();
		}

		protected override void OnSend()
		{
			_editor.TransmitProgramThrottled(_sendFull);
		}
	}
}
