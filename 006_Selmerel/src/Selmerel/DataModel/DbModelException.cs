using System;
using Selmerel.Core;

namespace Selmerel.DataModel
{
    /// <summary>
    /// Defines public data model exception used for Data Model management exceptions
    /// </summary>
    [Serializable]
    public class DbModelException : CPException
    {
        /// <summary>
        /// Initializes a new istance of the DbModelException class.
        /// </summary>
        public DbModelException(string message) : base(message)
        { }

        /// <summary>
        /// Initializes a new istance of the DbModelException class.
        /// </summary>
        public DbModelException(string message, Exception exception)
            : base(message, exception)
        { }
    }

    /// <summary>
    /// Defines public data model exception used for verification
    /// </summary>
    [Serializable]
    public class DbModelVerificationException : DbModelException
    {
        /// <summary>
        /// Initializes a new istance of the DbModelVerificationException class.
        /// </summary>
        public DbModelVerificationException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new istance of the DbModelVerificiationException class.
        /// </summary>
        public DbModelVerificationException(string message, Exception exception)
            : base(message, exception)
        { }
    }

    /// <summary>
    /// Defines public data model exception used for apply script
    /// </summary>
    [Serializable]
    public class DbModelDuplicationObjectException : DbModelException
    {
        /// <summary>
        /// Initializes a new istance of the DbModelDuplicationObjectException class.
        /// </summary>
        public DbModelDuplicationObjectException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new istance of the DbModelDuplicationObjectException class.
        /// </summary>
        public DbModelDuplicationObjectException(string message, Exception exception)
            : base(message, exception)
        { }
    }

    /// <summary>
    /// Defines public data model exception for reverse engineering
    /// </summary>
    [Serializable]
    public class DbModelReverseEngineerException : DbModelException
    {
        /// <summary>
        /// Initializes a new istance of the DbModelReverseEngineerException class.
        /// </summary>
        public DbModelReverseEngineerException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new istance of the DbModelReverseEngineerException class.
        /// </summary>
        public DbModelReverseEngineerException(string message, Exception exception)
            : base(message, exception)
        { }
    }
}
