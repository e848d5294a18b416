/*
 * Base for processors that turn one mapped record into one result object, setting Name directly.
 */
namespace Selmerel.Transfer
{
    public abstract class SingleProcessorBase : ProcessorBase, ISingleProcessor
    {
        public abstract object Process(RecordObject mapped);

        protected SingleProcessorBase(string name)
        {
            Name = name;
        }
    }
}
