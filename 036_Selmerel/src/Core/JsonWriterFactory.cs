/*
 * Picks a writer that either skips null-valued properties or keeps them.
 */
namespace Selmerel.Core
{
    public static class JsonWriterFactory
    {
        public static JsonDataWriter GetWriter(bool excludeNulls)
        {
            if (excludeNulls)
                return new JsonDataWriterExemptingNulls();
            else
                return new JsonDataWriter();
        }
    }
}
