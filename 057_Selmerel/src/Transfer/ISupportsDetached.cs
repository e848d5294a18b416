using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ISupportsDetached
    {
        /// <summary>
        /// Indicates whether data component is operating in detached mode.
        /// </summary>
        bool IsDetached { get; }

        /// <summary>
        /// Parameters when the data component is operating in detached mode
        /// </summary>
        IMetaElement[] DetachedParameters { get; }

        /// <summary>
        /// Return data type when the data component is operating in detached mode
        /// </summary>
        DataType DetachedReturnDataType { get; }
    }
}
