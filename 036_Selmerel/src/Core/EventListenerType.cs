/*
 * Names the kinds of event sources a listener can watch.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum EventListenerType
    {
        None,
        Email,
        FileDrop,
        Schedule,
        DbTableChange,
        RestInput,
        SoapInput,
    }
