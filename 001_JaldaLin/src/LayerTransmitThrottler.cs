/*
 * Queues layer edits and layer-effect calls under a lock and sends them together as one BoxCommand
 * on a throttle. Each Send first removes the queued packages the new one supersedes. As a result,
 * only the newest package per layer and parameter, and at most one call package, is queued at a
 * time. OnSend waits while the broadcast starter is starting. Otherwise it drops aged packages,
 * sends the edits joined with "|" as param 694 and the call as param 695 to the program's targets,
 * and stamps every package. Program is read in SendCallLayers and OnSend, so it must be set before
 * either runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

namespace JaldaLin
{
	public class LayerTransmitThrottler : GenericThrottler
	{
		public IProgram Program;
		private readonly List<LayerTransmitPackage> _data;
		private readonly object _locker = new object();

		public LayerTransmitThrottler(int milliseconds)
			: base(milliseconds)
		{
			_data = new List<LayerTransmitPackage>();
		}
		
		public void SendNull()
		{
			base.QueueNull();
		}
		
		public void SendEditLayer(ILayer layer, LayerParam parameter)
		{
			var package = new LayerTransmitPackage()
			{
				Type = LayerTransmitPackageType.Edit,
				LayerId = layer.Id,
				LayerEditParameter = parameter,
				Payload = LayersCommander.GetPayload_EditParameter(layer, parameter)
			};

			// Two quick edits of the same layer parameter leave only the second in the queue.
			Send(package, p => 
				p.Type == LayerTransmitPackageType.Edit && p.LayerId == layer.Id && p.LayerEditParameter == parameter);
		}
		
		public void SendResetLayer(ILayer layer)
		{
			// Uses Extra_ResetLayer as a marker; any queued edit for this layer is discarded because
			// the reset supersedes it.
			var package = new LayerTransmitPackage()
			{
				Type = LayerTransmitPackageType.Edit,
				LayerId = layer.Id,
				LayerEditParameter = LayerParam.Extra_ResetLayer,
				Payload = LayersCommander.GetPayload_ExtraResetLayer(layer.Id)
			};

			// A reset removes every queued edit for this layer, whatever its parameter.
			Send(package, p =>
				p.Type == LayerTransmitPackageType.Edit && p.LayerId == layer.Id);
		}
		
		public void SendCopyLayer(ILayer layer, int originalLayerId)
		{
			// Extra_CopyLayer marks a copy; earlier queued edits for the target layer are dropped.
			var package = new LayerTransmitPackage()
			{
				Type = LayerTransmitPackageType.Edit,
				LayerId = layer.Id,
				LayerEditParameter = LayerParam.Extra_CopyLayer,
				Payload = LayersCommander.GetPayload_ExtraCopyLayer(originalLayerId, layer.Id)
			};

			Send(package, p =>
				p.Type == LayerTransmitPackageType.Edit && p.LayerId == layer.Id);
		}

		public void SendCallLayers()
		{
			var layerEffect = LayerEffect.Create(Program);
			var package = new LayerTransmitPackage()
			{
				Type = LayerTransmitPackageType.Call,
				Payload = LayersCommander.GetPayload_CallLayerEffect(layerEffect)
			};

			// Only the newest call package is kept.
			Send(package, p => p.Type == LayerTransmitPackageType.Call);
		}
		
		private void Send(LayerTransmitPackage package, Predicate<LayerTransmitPackage> predicate)
		{
			lock (_locker)
			{
				// With a null predicate the package is simply appended.
				if(predicate != null)
				{
					_data.RemoveAll(predicate);
				}
				_data.Add(package);
			}
			QueueSend();
		}
		
		protected override void OnSend()
		{
			// While the broadcast is starting, sending is postponed by queuing another send; the
			// packages stay queued.
			if(LayersBroadcastStarter.IsStartingEx())
			{
				QueueSend();
				return;
			}
			
			lock(_locker)
			{
				// Sent packages are not removed after sending, so they go out again with later
				// sends. Every send restamps them all, so a package is dropped only when at least
				// 4 seconds pass between sends.
				_data.RemoveAll(p => p.IsOld);
				
				var command = new BoxCommand();
				
				var paramEdit = _data.Where(p => p.Type == LayerTransmitPackageType.Edit).Select(package => package.Payload);
				// With no edits queued the joined string is empty, but param 694 is still added.
				var payload = string.Join("|", paramEdit);
				command.AddParam(694, payload);

				var paramCall = _data.FirstOrDefault(p => p.Type == LayerTransmitPackageType.Call);
				if(paramCall != null)
				{
					command.AddParam(695, paramCall.Payload);
				}

				if(Program.TargetList != null)
				{
					foreach(var target in Program.TargetList)
					{
						command.AddTarget(target);
					}
				}
				
				CoreService.Current.SendCommand(command, true);
				
				foreach(var package in _data)
				{
					package.TimeStamp = Environment.TickCount;
				}
			}
		}
	}

	public class LayerTransmitPackage
	{
		/// <summary>
		/// A zero stamp marks a package never sent, which is never old. Once stamped, the package
		/// becomes old 4000 ms after the stamp.
		/// </summary>
		public bool IsOld => (TimeStamp != 0 && Environment.TickCount - TimeStamp >= 4000);

		public LayerTransmitPackageType Type;
		public int LayerId;
		public LayerParam LayerEditParameter;
		public string Payload;
		public int TimeStamp;
	}
}
