/*
 * Builds the bulk-load data as delimited text in memory. The text builder is created in
 * OnInitialize, so Length, Write and GetString need initialization first. Writes are serialized by
 * a lock, so the text and WrittenCount advance together. Closing only marks the container as no
 * longer open, and Cleanup does nothing.
 */
namespace Selmerel.Transfer
{
    internal class BulkLoadDataString : ProcessorBase, IBulkLoadDataContainerString
    {
        private readonly DelimitedLayout Layout;
        private DelimitedTextBuilder Writer;
        private readonly object _Locker = new object();

        public bool IsOpen { get; private set; } = true;

        public BulkLoadDataString(DelimitedLayout layout)
        {
            Layout = layout;
        }

        public long Length => Writer.Length;

        public void Write(RecordObject obj)
        {
            // The lock keeps each record's text and its count increment together when several
            // threads write.
            lock (_Locker)
            {
                Writer.Process(obj);
                WrittenCount++;
            }
        }

        public string GetString()
        {
            return Writer.GetString();
        }

        public int WrittenCount { get; set; }

        public void Cleanup()
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            Writer = new DelimitedTextBuilder(Layout, null);
            Writer.Initialize();
        }

        protected override void OnClose()
        {
            // Marked closed before the base close runs.
            IsOpen = false;
            base.OnClose();
        }
    }
}
