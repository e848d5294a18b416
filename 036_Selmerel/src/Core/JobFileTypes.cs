using System;

namespace Selmerel.Core
{
    /// <summary>
    /// The bits are deliberately spread out. Each member must remain a single distinct bit so
    /// combinations can be tested with HasFlag or a mask. The 1L is required on Ai and Wfs: with an
    /// int, 1 &lt;&lt; 31 is negative and would sign-extend when widened to long, and an int shift
    /// by 42 wraps to 1 &lt;&lt; 10.
    /// </summary>
    [Flags]
    public enum JobFileTypes : long
    {
        /// <summary>
        /// Represents an empty field that is uninitialized or no filters have been applied.
        /// </summary>
        None = 0,

        /// <summary>
        /// Represents all file types where the crawler will look at all jobs with file extensions.
        /// </summary>
        All = 1 << 4,

        /// <summary>
        /// Represents job files with '.xfer' file extension.
        /// </summary>
        Xfer = 1 << 11,

        /// <summary>
        /// Represents job files with '.rmd' file extension.
        /// </summary>
        Rmd = 1 << 26,

        /// <summary>
        /// Represents job files with '.wf' file extension.
        /// </summary>
        Wf = 1 << 28,

        /// <summary>
        /// Represents job files with '.df' file extension.
        /// </summary>
        Df = 1 << 29,

        /// <summary>
        /// Represents job files with '.wfs' file extension.
        /// </summary>
        Wfs = 1L << 42,

        /// <summary>
        /// Represents job files with '.ai' file extension.
        /// </summary>
        Ai = 1L << 31
    }
}
