// Stand-in for MassTransit.Newtonsoft's configuration extensions (no registry here serves the package): each call
// hands on to MassTransit's own JSON serializer, which every transport of MassTransit 8 carries.
namespace MassTransit
{
    public static class NewtonsoftJsonConfigurationExtensions
    {
        /// <summary>
        /// Outgoing messages are written as JSON by MassTransit's own serializer.
        /// </summary>
        public static void UseNewtonsoftJsonSerializer(this IBusFactoryConfigurator configurator)
        {
            configurator.UseJsonSerializer();
        }

        /// <summary>
        /// Incoming JSON messages are read by MassTransit's own deserializer; isDefault makes it the deserializer for
        /// messages whose content type is not given.
        /// </summary>
        public static void UseNewtonsoftJsonDeserializer(this IBusFactoryConfigurator configurator, bool isDefault = false)
        {
            configurator.UseJsonDeserializer(isDefault);
        }
    }
}
