using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer
{
	/// <summary>
	/// This interface should be implemented by objects that provide
	/// renderers for custom user controls.
	/// </summary>
    public interface ITreeRenderer
    {
        /// <summary>
        /// Status text shown to the user.
        /// </summary>
        string StatusText { get; }

        /// <summary>
        /// Context the renderer draws with.
        /// </summary>
        RendererContext Context { get; set;  }

        /// <summary>
        /// Text for a meta object by member type.
        /// </summary>
        DisplayText GetDisplayText(IMetaObject meta, MemberType memberType);

        /// <summary>
        /// Text for one element.
        /// </summary>
        DisplayText GetDisplayText(IMetaElement element);

        /// <summary>
        /// Text for an object name.
        /// </summary>
        DisplayText GetDisplayText(string objectName);

        /// <summary>
        /// Text for an element of a REST object, using the REST item data.
        /// </summary>
        DisplayText GetRestObjectDisplayText(IMetaObject metaObject, IMetaElement element, IRestProperties itemData);
    }
}
