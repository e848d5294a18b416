
/*
 * Throttles layer saves to 200 ms. Sending a different layer first saves the previous one
 * immediately. The delayed send then saves the latest layer and the program.
 */
namespace JaldaLin
{
	public class LayerSaveThrottler : GenericThrottler
	{
		public IProgram Program;
		
		/// <summary>
		/// -1 means no layer has been sent yet, so there is nothing to save early.
		/// </summary>
		private int _layerId = -1;

		public LayerSaveThrottler()
			: base(200) { }

		public void Send(int layerId)
		{
			if(layerId != _layerId && _layerId != -1)
			{
				SaveLayer();
			}
			_layerId = layerId;
			QueueSend();
		}
		
		protected override void OnSend()
		{
			SaveLayer();
			DataService.Instance.SaveLastProgram(Program, null);
		}
		
		private void SaveLayer()
		{
			DataService.Instance.SaveLayers(new int[] { _layerId });
		}
	}
}
