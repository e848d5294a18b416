/*
 * Connection settings for a message queue: channel, timeout and provider type. Provider is looked
 * up from the installed providers on every access and creates the connection, and Clone goes
 * through the copy constructor.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Core
{
	[Serializable]
	public class MqInfo : IVerifiable, ICloneable
	{
		/// <summary>
		/// Defaults to 1. MsMqConnection multiplies it by 1000 to get milliseconds, so it counts
		/// seconds.
		/// </summary>
		private int _Timeout = 1;

		public MqInfo()
		{
		}

		public MqInfo(MqInfo other)
		{
			Channel = other.Channel;
			// Copies the channel, timeout and provider type.
			Timeout = other.Timeout;
			MessageQueueProviderType = other.MessageQueueProviderType;
		}

		[Parameterize(20)]
		public string Channel { get; set; }

		[Parameterize(23)]
		public int Timeout
		{
			get { return _Timeout; }
			set { _Timeout = value; }
		}

		public MessageQueueProviderType MessageQueueProviderType { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public IMqProvider Provider
		{
			get
			{
				return InstalledMqProviders.Instance[MessageQueueProviderType];
			}
		}

		public object Clone()
		{
			return new MqInfo(this);
		}

		/// <summary>
		/// Reports nothing: a wrong channel or timeout shows only when CreateConnection runs.
		/// </summary>
		public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
		}

		public IMqConnection CreateConnection()
		{
			return Provider.CreateConnection(this);
		}
	}
}
