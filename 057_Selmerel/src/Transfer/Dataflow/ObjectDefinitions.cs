/*
 * Parser data patterns, mail authentication modes and POP3 retrieval options.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    public enum ParserDataPattern
    {
        [EnumDescription("Single Record")]
        SingleRecord,
        [EnumDescription("Multiple Record")]
        MultipleRecords,
        [EnumDescription("Field Arrays")]
        FieldArrays
    }

    public enum AuthenticationMode
    {
        Auto,
        Plain,
        DigestMD5,
        CramMD5,
        Login,
        ClearText,
        /// <summary>
        /// Explicit values skip 6 and 8: ClearText is 5, Ntlm 7 and GssApi 9, so cast integers
        /// follow these numbers.
        /// </summary>
        Ntlm = 7,
        GssApi = 9
    }

    public enum Pop3GetType
    {
        Body,
        Full
    }
}
