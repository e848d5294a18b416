/*
 * Exposes a target type through a transparent proxy typed as TInterface. Every proxy call goes to
 * HandleInvoke, which starts a caller on first use and forwards the MethodBase and arguments.
 * Start chooses RpcCaller when RunIn is OutOfProcess and InProcCaller otherwise, holding m_lock so
 * only one caller is created. Exceptions are returned as exception ReturnMessages, so they are
 * rethrown to whoever called through the proxy.
 */
using System;
using System.Diagnostics.Contracts;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using WebSupergoo.TaskGarden.Core;

namespace WebSupergoo.TaskGarden {
	internal sealed class Instance<TInterface> : IDisposable where TInterface : class {
		private ICaller m_caller;
		private TInterface m_target;
		private bool m_started;
		private Object m_lock = new object();
		private InstanceBase m_spawnTarget;

		internal Instance(Type type, InstanceStartInfo startInfo, Template template) {
			// A RealProxy over TInterface needs an interface type, so class types are rejected
			// here.
			if (typeof(TInterface).IsInterface == false) {
				throw new ArgumentException(LocalizableStrings.TargetTypeMustBeInterface);
			}

			m_spawnTarget = new InstanceBase(type, startInfo, template);
		}

		public static Instance<TInterface> Create<TTarget>() where TTarget : TInterface, new() {
			return new Instance<TInterface>(typeof(TTarget), new InstanceStartInfo(), null);
		}

		public static Instance<TInterface> Create<TTarget>(InstanceStartInfo startInfo) where TTarget : TInterface, new() {
			return new Instance<TInterface>(typeof(TTarget), startInfo, null);
		}

		public static Instance<TInterface> Create<TTarget>(InstanceStartInfo startInfo, Template template) where TTarget : TInterface, new() {
			if (template == null) {
				throw new ArgumentException(LocalizableStrings.TemplateMustNotBeNull);
			}
			return new Instance<TInterface>(typeof(TTarget), startInfo, template);
		}

		public void Dispose() {
			if (m_caller != null) {
				m_caller.Dispose();
			}

			if (m_spawnTarget != null) {
				m_spawnTarget.Dispose();
			}
		}

		private IMessage HandleInvoke(IMessage method) {
			var o = (IMethodCallMessage) method;

			try {
				// The unlocked check is only a shortcut, because Start checks again under the
				// lock.
				if (!m_started) {
					Start();
				}

				var retVal = m_caller.Call(o.MethodBase, o.Args);
				return new ReturnMessage(retVal, null, 0, null, o);
			} catch (Exception e) {
				return new ReturnMessage(e, o);
			}
		}

		internal void Start() {
			lock(m_lock) {
				if (m_started) {
					return;
				}

				if (m_spawnTarget.StartInfo.RunIn == ThreadType.OutOfProcess) {
					m_caller = new RpcCaller(m_spawnTarget.Type, m_spawnTarget.StartInfo, m_spawnTarget.Template);
				} else {
					m_caller = new InProcCaller(m_spawnTarget.Type);
				}

				m_caller.Start();

				// m_started is set only after the caller starts successfully, so a failed start is
				// tried again on the next call.
				m_started = true;
			}
		}

		private class TransparentProxyInternal : RealProxy {
			private Instance<TInterface> m_instance;

			public TransparentProxyInternal(Instance<TInterface> instance) : base(typeof(TInterface)) {
				m_instance = instance;
			}

			public override IMessage Invoke(IMessage method) {
				return m_instance.HandleInvoke(method);
			}
		}

		public TInterface Target {
			get {
				if (m_target == null) {
					m_target = (TInterface) new TransparentProxyInternal(this).GetTransparentProxy();
				}
				return m_target;
			}
		}

		/// <summary>
		/// Both accessors start the caller first, so reading or setting Timeout can launch the
		/// worker.
		/// </summary>
		public int? Timeout {
			get {
				Start();
				return m_caller.Timeout;
			}
			set {
				Start();
				m_caller.Timeout = value;
			}
		}

		/// <summary>
		/// Start reads RunIn when it creates the caller, so changing StartInfo after the first call
		/// or Timeout access does not change which caller is used.
		/// </summary>
		public InstanceStartInfo StartInfo {
			get {
				return m_spawnTarget.StartInfo;
			}
			set {
				m_spawnTarget.StartInfo = value;
			}
		}
	}
}
