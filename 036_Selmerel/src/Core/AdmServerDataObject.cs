/*
 * Serializable wrapper carrying raw bytes as a public field.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class AdmServerDataObject
    {
        public byte[] Data;
    }
}
