/*
 * Runs the worker-process side of an RPC link over a single stream. ServerMain hands the stream to
 * RpcServerImpl.Serve, which reads a set-up header, creates the target object and replies with
 * this process id. It then reads requests in a loop: BeginCall runs a method on another thread and
 * replies at once with a ticket and a wait handle, and EndCall returns the value stored under that
 * ticket. When the loop ends, the target is disposed and the worker's own executable or folder is
 * queued for deletion.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;
using WebSupergoo.TaskGarden.Windows;
using Microsoft.Win32.SafeHandles;

namespace WebSupergoo.TaskGarden.Core {
	internal static class RpcServer {
		public static void SendReply(Stream s, RpcReturnValue retVal) {
			LooseBinaryFormatterBuilder.Instance.Serialize(s, retVal);
			s.Flush();
		}

		/// <summary>
		/// Carries a ticket number and a raw wait handle, and serializes the handle only as its
		/// Int64 value.
		/// </summary>
		[Serializable]
		public class TicketWaitHandlePair : ISerializable {
			public readonly int Ticket;
			public readonly SafeWaitHandle WaitHandle;

			/// <summary>
			/// Wraps the handle with ownsHandle false, so disposing this pair leaves the caller's
			/// handle open.
			/// </summary>
			public TicketWaitHandlePair(int ticket, SafeWaitHandle waitHandle) {
				Ticket = ticket;
				WaitHandle = new SafeWaitHandle(waitHandle.DangerousGetHandle(), false);
			}

			/// <summary>
			/// The formatter calls this on the receiving side, and the rebuilt SafeWaitHandle owns
			/// the handle value and closes it when released.
			/// </summary>
			private TicketWaitHandlePair(SerializationInfo info, StreamingContext ctx) {
				Ticket = info.GetInt32("Ticket");
				WaitHandle = new SafeWaitHandle(new IntPtr(info.GetInt64("WaitHandle")), true);
			}

			public void GetObjectData(SerializationInfo info, StreamingContext ctx) {
				info.AddValue("Ticket", Ticket);
				info.AddValue("WaitHandle", WaitHandle.DangerousGetHandle().ToInt64());
			}
		}

		public static void ServerMain(Stream s) {
			var ri = new RpcServerImpl();
			ri.Serve(s);
		}

		public class SetUpResult {
			public InstanceStartInfo StartInfo;
			public object Target;
		}

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		#pragma warning disable 649
		static extern bool SetDllDirectory(string lpPathName);
		#pragma warning restore 649

		/// <summary>
		/// Reads the header in a fixed order the sender must match: Int32 loading strategy,
		/// formatted InstanceStartInfo, code base URI string, then type string. On any failure it
		/// sends a Failed reply with the exception made serializable, ignores errors while sending
		/// that reply, and returns null.
		/// </summary>
		public static SetUpResult SetUpAndCreateObjectInstance(Stream s, BinaryReader br, BinaryWriter bw) {
			BinaryFormatter lbf = LooseBinaryFormatterBuilder.Instance;
			object target = null;
			var retVal = new RpcReturnValue();
			retVal.Status = RpcStatus.Failed;
			Type type = null;
			try {
				AssemblyLoader.LoadingStrategy = (LoadingStrategy) br.ReadInt32();
				var startInfo = (InstanceStartInfo) lbf.Deserialize(s);

				var uri = new Uri(br.ReadString());
				var codeBase = uri.LocalPath;
				// This runs only when the code base is an existing file: that file's folder
				// becomes the DLL search directory, and PATH becomes "<current directory>;<old
				// PATH>".
				if (File.Exists(codeBase)) {
					SetDllDirectory(Path.GetDirectoryName(codeBase));
					Environment.SetEnvironmentVariable("PATH", string.Format(CultureInfo.InvariantCulture, "{0};{1}", Environment.CurrentDirectory, Environment.GetEnvironmentVariable("PATH")));
				}

				var typeString = br.ReadString();
				type = QualifiedInfo.DeserializedType(typeString);
				if (type == null) {
					throw new CoreException(string.Format(CultureInfo.InvariantCulture, LocalizableStrings.TypeCouldNotBeLoadedFormat, typeString));
				}

				// Activator.CreateInstance needs a public parameterless constructor, and a failure
				// here is reported through the catch.
				target = Activator.CreateInstance(type);
				if (target == null) {
					throw new CoreException(string.Format(CultureInfo.InvariantCulture, LocalizableStrings.TypeCouldNotBeInstantiatedFormat, typeString));
				}

				retVal.Status = RpcStatus.Success;
				retVal.ReturnValue = Process.GetCurrentProcess().Id;
				SendReply(s, retVal);

				var result = new SetUpResult();
				result.Target = target;
				result.StartInfo = startInfo;
				return result;
			} catch(Exception ex) {
				retVal.Status = RpcStatus.Failed;
				retVal.Exception = Utils.SerializeException(ex);
				try {
					SendReply(s, retVal);
				} catch { }
			}
			return null;
		}
	}

	internal class RpcServerImpl {
		private object m_target;
		private InstanceStartInfo m_startInfo;
		private TicketMachine<RpcReturnValue> m_machine = new TicketMachine<RpcReturnValue>();

		public RpcServerImpl() { }

		public void Serve(Stream s) {
			BinaryFormatter lbf = LooseBinaryFormatterBuilder.Instance;
			using (var br = new BinaryReader(s))
			using (var bw = new BinaryWriter(s)) {
				RpcServer.SetUpResult setUpResult;
				setUpResult = RpcServer.SetUpAndCreateObjectInstance(s, br, bw);
				m_startInfo = setUpResult.StartInfo;
				m_target = setUpResult.Target;

				using (var disp = (m_target as IDisposable)) {
					// End of stream or a SerializationException ends the loop. Any other exception
					// is sent back as a reply, and if that reply cannot be written the loop ends
					// too.
					while (true) {
						try {
							var request = (RpcRequest) lbf.Deserialize(s);
							if (request.Protocol == RequestProtocol.Quit) {
								break;
							} else if (request.Protocol == RequestProtocol.EndCall) {
								SendEndCallReply(s, request);
							} else if (request.Protocol == RequestProtocol.BeginCall) {
								SpinOffBeginCall(s, request);
							} else {
								RpcServer.SendReply(s, RpcReturnValue.FromException(new SerializationException(LocalizableStrings.RpcServerReceivedUnsupportedRequest)));
							}
						} catch (EndOfStreamException) {
							break; // clean quit
						} catch (SerializationException) {
							break; // dirty quit
						} catch (Exception ex) {
							try {
								RpcServer.SendReply(s, RpcReturnValue.FromException(Utils.SerializeException(ex)));
							} catch {
								break;
							}
						}
					}
				}
			}
			Exit();
		}

		/// <summary>
		/// Deletes the entry assembly, or its parent folder when the start info asks for that, and
		/// ignores any error so the process can still finish.
		/// </summary>
		private void Exit() {
			var myCodeBase = Assembly.GetEntryAssembly().Location;
			try {
				if (m_startInfo.DeleteContainingFolderOnExit) {
					DelayedDeleter.Delete(Directory.GetParent(myCodeBase).FullName, 5);
				} else {
					DelayedDeleter.Delete(myCodeBase, 5);
				}
			} catch { }
		}

		private void SpinOffBeginCall(Stream s, RpcRequest request) {
			var methodInfo = (MethodBase) QualifiedInfo.DeserializeMethodInfo(request.QualifiedMethodName);
			var parameters = (methodInfo.GetParameters().Length == 0) ? null : request.Parameters;
			// The ticket is reserved with a null value before the work starts, so an EndCall for
			// it is recognised while the call is still running.
			var ticket = m_machine.NewTicket();
			var waitEvent = new ManualResetEvent(false);
			var sourceWaitHandle = Ipc.DuplicateWaitHandle(request.RequestorProcessHandle, waitEvent.SafeWaitHandle);
			// The call binds by method name and the request's arguments through InvokeMember. The
			// result or serialized exception is stored before the event is set in finally, so once
			// the handle is signalled the value is already in place.
			WaitCallback beginCall = delegate{
				try {
					var returnValue = m_target.GetType().InvokeMember(methodInfo.Name, BindingFlags.InvokeMethod, null, m_target, parameters);
					m_machine.Set(ticket, RpcReturnValue.FromObject(returnValue));
				} catch (Exception ex) {
					m_machine.Set(ticket, RpcReturnValue.FromException(Utils.SerializeException(ex)));
				} finally {
					waitEvent.Set();
				}
			};
			// If the thread pool refuses the work item or is not supported, the call runs on a new
			// dedicated thread instead.
			try {
				var queued = ThreadPool.QueueUserWorkItem(beginCall);
				if (!queued) {
					StartThreadFallback(beginCall);
				}
			} catch (NotSupportedException) {
				StartThreadFallback(beginCall);
			}
			RpcServer.SendReply(s, RpcReturnValue.FromObject(new RpcServer.TicketWaitHandlePair(ticket, sourceWaitHandle)));
		}

		private static void StartThreadFallback(WaitCallback task) {
			var thread = new Thread(new ThreadStart(delegate{task(null);}));
			thread.Start();
		}

		/// <summary>
		/// An unknown ticket gets an error reply and nothing is removed. A known ticket is removed
		/// on every other path, including when its value is still null because the work item has
		/// not stored a result yet, which produces the corrupt-ticket reply.
		/// </summary>
		private void SendEndCallReply(Stream s, RpcRequest request) {
			if (!m_machine.Contains(request.TicketNumber)) {
				RpcServer.SendReply(s, RpcReturnValue.FromException(new SerializationException(LocalizableStrings.RpcServerReceivedInvalidTicketFormat + request.TicketNumber.ToString(CultureInfo.InvariantCulture))));
				return;
			}

			try {
				var readvalue = m_machine.Get(request.TicketNumber);
				if (readvalue == null) {
					RpcServer.SendReply(s, RpcReturnValue.FromException(new SerializationException(LocalizableStrings.RpcServerTicketIsCorruptFormat + request.TicketNumber.ToString(CultureInfo.InvariantCulture))));
					return;
				}
				RpcServer.SendReply(s, readvalue);
			} finally {
				m_machine.Remove(request.TicketNumber);
			}
		}
	}
}
