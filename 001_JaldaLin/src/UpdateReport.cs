/*
 * Builds a plain-text report of broadcast results. It holds a header with app version, build,
 * platform and device, one block per queue task that has a Result, and a closing line. Build
 * appends to one StringBuilder, so each further call on the same instance adds the whole report
 * again.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text;


namespace JaldaLin
{
	public class UpdateReport
	{
		private readonly StringBuilder _builder;

		public UpdateReport()
		{
			_builder = new StringBuilder();
		}

		public string Build()
		{
			AddHeader();
			AddTasks();
			AddFooter();

			return _builder.ToString();
		}

		private void AddHeader()
		{
			var si = SystemInfo.Current;
			// Any platform that is not Android is labelled iOS.
			var platform = si.IsAndroid ? "Android" : "iOS";

			_builder.AppendLine($"App version:{si.AppVersion} build:{si.AppBuild}");
			_builder.AppendLine($"Platform:{platform}, Device:{si.DeviceName}");
			_builder.AppendLine();
		}

		private void AddFooter()
		{
			_builder.AppendLine("======== end of report ========");
		}

		private void AddTasks()
		{
			// Works on a list copy of the queue and skips tasks that have no Result yet.
			foreach (var task in FirmwareBroadcastScheduler.Current.Queue.Where(t => t.Result != null).ToList())
			{
				_builder.AppendLine("======================================");
				AddTask(task);
			}
		}

		private void AddTask(FirmwareBroadcastTask task)
		{
			var result = task.Result;
	
			_builder.AppendLine(task.Info);
			_builder.AppendLine(result.Info);

			AddLights("Before", result.LightsBefore);
			_builder.AppendLine();

			AddLights("After", result.LightsAfter);
			_builder.AppendLine();
			_builder.AppendLine();

			foreach(var stage in result.Watch.Stages)
			{
				// Milliseconds become seconds. Example: 1534 ms gives 1.534, printed as "1.53
				// seconds" with the current culture's N2 format.
				var seconds = stage.ElapsedMilliseconds * 0.001;
				_builder.AppendLine($"{stage.Key}: {seconds:N2} seconds");
			}

			if (!string.IsNullOrEmpty(result.ErrorMessage))
			{
				_builder.AppendLine($"ErrorMessage:{result.ErrorMessage}");
			}
		}

		private void AddLights(string name, Dictionary<int, int> data)
		{
			_builder.AppendLine($"{name}:");
			_builder.AppendLine(">>>>>>>>");
			// Keys are firmware version numbers and values are light counts. An entry with count 3
			// prints as the version's user string followed by ": 3 light(s)".
			foreach (var version in data)
			{
				var number = version.Key;
				var count = version.Value;
				var fw = FirmwareVersion.CreateFromVersionNumber(number);
				_builder.AppendLine($"{fw.VersionStringUser}: {count} light(s)");
			}
			_builder.AppendLine("<<<<<<<<");
		}
	}
}
