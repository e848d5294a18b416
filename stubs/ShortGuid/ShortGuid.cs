// Stand-in for the ShortGuid library (namespace DEDrake), which no registry serves: written from the
// product's calls (ShortGuid.NewGuid().ToString(), and a ShortGuid joined into a string).
using System;

namespace DEDrake
{
    /// <summary>A Guid written as 22 URL- and file-name-safe base64 characters.</summary>
    public readonly struct ShortGuid
    {
        private readonly string _value;

        public ShortGuid(Guid guid)
        {
            Guid = guid;
            _value = Convert.ToBase64String(guid.ToByteArray()).Replace('/', '_').Replace('+', '-').Substring(0, 22);
        }

        public Guid Guid { get; }

        public static ShortGuid NewGuid() => new ShortGuid(Guid.NewGuid());

        public override string ToString() => _value;
    }
}
