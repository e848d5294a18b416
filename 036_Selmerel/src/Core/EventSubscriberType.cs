/*
 * Names what consumes events, such as jobs, flows, web services or files.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum EventSubscriberType
    {
        Unknown, //Needed for code generation.
        JobStarter,
        RealTimeDataflow,
        RealTimeWorkflow,
        RestWebService,
        File
    }
