// Stand-in for the MSMQ.Messaging library (Microsoft Message Queuing), which no registry serves and which
// needs a Windows queue service. Written from the product's calls: a queue is a folder under the temp
// folder named after the queue path, and each message is one XML file in it, taken in the order sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

namespace MSMQ.Messaging
{
    public enum MessageQueueErrorCode
    {
        QueueNotFound,
        IOTimeout
    }

    public class MessageQueueException : Exception
    {
        public MessageQueueException(string message, MessageQueueErrorCode errorCode) : base(message) => MessageQueueErrorCode = errorCode;

        public MessageQueueErrorCode MessageQueueErrorCode { get; }
    }

    /// <summary>Turns a message body into its stored form and back; this stand-in stores bodies as XML text.</summary>
    public interface IMessageFormatter
    {
    }

    public class XmlMessageFormatter : IMessageFormatter
    {
        public XmlMessageFormatter(Type[] targetTypes) => TargetTypes = targetTypes;

        public Type[] TargetTypes { get; }
    }

    public class Message : IDisposable
    {
        public string Id { get; internal set; }
        public object Body { get; internal set; }
        public int BodyType { get; internal set; }
        /// <summary>The body in its stored (XML) form, read from the start.</summary>
        public Stream BodyStream { get; internal set; }

        public void Dispose() { }
    }

    public class MessageEnumerator
    {
        private readonly MessageQueue _queue;
        private readonly HashSet<string> _seen = new();

        internal MessageEnumerator(MessageQueue queue) => _queue = queue;

        public Message Current { get; private set; }

        public bool MoveNext(TimeSpan timeout)
        {
            var until = DateTime.UtcNow + timeout;
            do
            {
                var next = _queue.MessageFiles().FirstOrDefault(f => !_seen.Contains(f));
                if (next != null)
                {
                    _seen.Add(next);
                    Current = _queue.Read(next);
                    return true;
                }
                Thread.Sleep(20);
            } while (DateTime.UtcNow < until);
            return false;
        }
    }

    public class MessageQueue : IDisposable
    {
        public MessageQueue(string path) => Path = path;

        public string Path { get; }
        public IMessageFormatter Formatter { get; set; }

        private string Folder => System.IO.Path.Combine(System.IO.Path.GetTempPath(), "msmq",
            string.Concat(Path.Select(c => char.IsLetterOrDigit(c) ? char.ToLowerInvariant(c) : '_')));

        public static bool Exists(string path) => Directory.Exists(new MessageQueue(path).Folder);

        public static MessageQueue Create(string path)
        {
            var queue = new MessageQueue(path);
            Directory.CreateDirectory(queue.Folder);
            return queue;
        }

        public void Send(object body)
        {
            if (!Directory.Exists(Folder))
                throw new MessageQueueException($"The queue {Path} does not exist.", MessageQueueErrorCode.QueueNotFound);
            var id = $"{DateTime.UtcNow.Ticks:D20}-{Guid.NewGuid():N}";
            var tmp = System.IO.Path.Combine(Folder, id + ".tmp");
            using (var stream = File.Create(tmp))
                new XmlSerializer(typeof(string)).Serialize(stream, body?.ToString());
            File.Move(tmp, System.IO.Path.Combine(Folder, id + ".xml"));
        }

        public Message Receive(TimeSpan timeout) => Take(null, timeout, remove: true);
        public Message Peek(TimeSpan timeout) => Take(null, timeout, remove: false);
        /// <summary>Waits until a message is there.</summary>
        public Message Peek() => Take(null, Timeout.InfiniteTimeSpan, remove: false);
        public Message ReceiveById(string id, TimeSpan timeout) => Take(id, timeout, remove: true);
        public Message PeekById(string id, TimeSpan timeout) => Take(id, timeout, remove: false);

        public MessageEnumerator GetMessageEnumerator2() => new MessageEnumerator(this);

        public void Close() { }
        public void Dispose() => Close();

        internal IEnumerable<string> MessageFiles() =>
            Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();

        internal Message Read(string file)
        {
            var bytes = File.ReadAllBytes(file);
            return new Message
            {
                Id = System.IO.Path.GetFileNameWithoutExtension(file),
                Body = new XmlSerializer(typeof(string)).Deserialize(new MemoryStream(bytes)),
                BodyStream = new MemoryStream(bytes, writable: false)
            };
        }

        private Message Take(string id, TimeSpan timeout, bool remove)
        {
            var until = timeout == Timeout.InfiniteTimeSpan ? DateTime.MaxValue : DateTime.UtcNow + timeout;
            do
            {
                foreach (var file in MessageFiles().Where(f => id == null || System.IO.Path.GetFileNameWithoutExtension(f) == id))
                {
                    try
                    {
                        var message = Read(file);
                        if (remove)
                            File.Delete(file);
                        return message;
                    }
                    catch (IOException)
                    {
                        // taken by another reader in the meantime
                    }
                }
                Thread.Sleep(20);
            } while (DateTime.UtcNow < until);
            throw new MessageQueueException("Timeout for the requested operation has expired.", MessageQueueErrorCode.IOTimeout);
        }
    }
}
