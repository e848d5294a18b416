/*
 * Declares a nested delegate taking the setter as sender and a PropertyGridParameterPropertyInfo;
 * each setter interface passes itself as T.
 */
namespace Selmerel.Transfer
{
    public interface IParameterStateDelegate<T> 
    {
        public delegate void OnParameterActionDelegate(T sender, PropertyGridParameterPropertyInfo parameter);
    }
}
