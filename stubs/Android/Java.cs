// Stand-in for the Java.* bindings of Mono.Android (Java.Lang, Java.Lang.Reflect, Java.Util, Java.IO), written from
// the calls of JaldaLin's Android-only files. Plain .NET behaviour; there is no Java VM on this host.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Java.Lang
{
    /// <summary>Base of every bound Java object.</summary>
    public class Object : IDisposable
    {
        public Object()
        {
        }

        protected Object(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        /// <summary>The runtime class of this object.</summary>
        public Class Class => new Class(GetType());

        public virtual void Dispose()
        {
        }

        /// <summary>Java boxes a long where an Object is expected.</summary>
        public static implicit operator Object(long value) => new Long(value);
    }

    public sealed class Long : Object
    {
        public Long(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public override string ToString() => Value.ToString();
    }

    public class Class : Object
    {
        private readonly Type _type;

        public Class(Type type)
        {
            _type = type;
        }

        /// <summary>Public or hidden methods are not reachable through the stand-in: the lookup fails as Java's does for
        /// an unknown method.</summary>
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            throw new NoSuchMethodException(_type.Name + "." + name);
        }

        public Reflect.Field GetDeclaredField(string name)
        {
            throw new NoSuchFieldException(_type.Name + "." + name);
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message)
        {
        }
    }

    public class NoSuchMethodException : Exception
    {
        public NoSuchMethodException(string message) : base(message)
        {
        }
    }

    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string message) : base(message)
        {
        }
    }

    public class IllegalAccessException : Exception
    {
        public IllegalAccessException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action _action;

        public Runnable(Action action)
        {
            _action = action;
        }

        public void Run() => _action?.Invoke();
    }

    /// <summary>A Java thread on a .NET thread: Start runs Run on a background thread.</summary>
    public class Thread : Object, IRunnable
    {
        [ThreadStatic] private static Thread _current;

        private System.Threading.Thread _thread;
        private volatile bool _interrupted;

        public virtual void Run()
        {
        }

        public void Start()
        {
            _thread = new System.Threading.Thread(() =>
            {
                _current = this;
                Run();
            }) { IsBackground = true };
            _thread.Start();
        }

        public void Interrupt()
        {
            _interrupted = true;
        }

        public bool IsInterrupted => _interrupted;

        /// <summary>Tests and clears the interrupted state of the current thread.</summary>
        public static bool Interrupted()
        {
            Thread current = _current;
            if (current == null)
                return false;

            bool result = current._interrupted;
            current._interrupted = false;
            return result;
        }
    }
}

namespace Java.Lang.Reflect
{
    public class Method : Java.Lang.Object
    {
        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            throw new Java.Lang.IllegalAccessException("method not reachable");
        }
    }

    public class Field : Java.Lang.Object
    {
        public bool Accessible { get; set; }

        public Java.Lang.Object Get(Java.Lang.Object obj)
        {
            throw new Java.Lang.IllegalAccessException("field not reachable");
        }
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        private readonly Guid _value;

        private UUID(Guid value)
        {
            _value = value;
        }

        public static UUID FromString(string name) => new UUID(Guid.Parse(name));

        public override string ToString() => _value.ToString();

        public override bool Equals(object obj) => obj is UUID other && other._value == _value;

        public override int GetHashCode() => _value.GetHashCode();
    }

    /// <summary>The host's culture as a Java locale ("de_DE").</summary>
    public sealed class Locale : Java.Lang.Object
    {
        private readonly string _name;

        private Locale(string name)
        {
            _name = name;
        }

        public static Locale Default
        {
            get
            {
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
                string name = string.IsNullOrEmpty(culture.Name) ? "en_US" : culture.Name.Replace('-', '_');
                return new Locale(name);
            }
        }

        public override string ToString() => _name;
    }

    public class BitSet : Java.Lang.Object
    {
        private readonly System.Collections.BitArray _bits;

        public BitSet(int nbits)
        {
            _bits = new System.Collections.BitArray(nbits);
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    /// <summary>A file system path, on the host's file system.</summary>
    public class File : Java.Lang.Object
    {
        private readonly string _path;

        public File(string pathname)
        {
            _path = pathname;
        }

        public File(string parent, string child)
        {
            _path = System.IO.Path.Combine(parent ?? string.Empty, child);
        }

        public string AbsolutePath => System.IO.Path.GetFullPath(_path);

        public bool Exists() => System.IO.File.Exists(_path) || System.IO.Directory.Exists(_path);

        public bool Delete()
        {
            if (System.IO.File.Exists(_path))
            {
                System.IO.File.Delete(_path);
                return true;
            }

            return false;
        }

        public override string ToString() => _path;
    }
}
