/*
 * Lists the names of the ODBC data sources known to the driver manager by calling odbc32.dll
 * directly. GetOdbcDataSources allocates an environment handle and sets it to ODBC 3 behaviour. It
 * then walks the data source list with SQLDataSources, first with SQL_FETCH_FIRST and then with
 * SQL_FETCH_NEXT, until a call no longer reports success. The environment handle is the only state
 * these calls share, and it is freed in a finally block. Any return code outside the expected set
 * becomes a CPException carrying a localized message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public static class DSNHelper
    {
        /// <summary>
        /// Return codes and argument values from the ODBC C API. Each native call below is checked
        /// against SQL_SUCCESS and SQL_SUCCESS_WITH_INFO, and SQL_NO_DATA marks the end of the
        /// list.
        /// </summary>
        public const short SQL_HANDLE_ENV = 1;
        public const short SQL_SUCCESS = 0;
        public const short SQL_SUCCESS_WITH_INFO = 1;
        public const short SQL_NO_DATA = 100;
        public const int SQL_ATTR_ODBC_VERSION = 200;
        public const int SQL_OV_ODBC3 = 3;
        public const short SQL_FETCH_NEXT = 1;
        public const short SQL_FETCH_FIRST = 2;
        /// <summary>
        /// Capacity of the name buffer. It is passed to SQLDataSources as the buffer length, so a
        /// longer data source name comes back shortened.
        /// </summary>
        public const int MAX_DSN_LENGTH = 32;

        [DllImport("odbc32.dll")]
        private static extern short SQLDataSources(IntPtr EnvironmentHandle, short Direction, StringBuilder ServerName,
            short BufferLength1, ref short NameLength1Ptr, StringBuilder Description, short BufferLength2,
            ref short NameLength2Ptr);

        [DllImport("odbc32.dll")]
        private static extern short SQLAllocHandle(short hType, IntPtr inputHandle, out IntPtr outputHandle);

        [DllImport("odbc32.dll")]
        private static extern short SQLSetEnvAttr(IntPtr henv, int attribute, IntPtr valuePtr, int strLength);

        [DllImport("odbc32.dll")]
        private static extern short SQLFreeHandle(short hType, IntPtr handle);

        public static List<string> GetOdbcDataSources()
        {
            IntPtr envHandle = IntPtr.Zero;

            short returnCode = 0;
            var Name = new StringBuilder(DSNHelper.MAX_DSN_LENGTH);
            var Description = new StringBuilder(128);
            short Name1 = 0, Description1 = 0;

            var response = new List<string>();

            try
            {
                // An environment handle has no parent handle, so the input handle is IntPtr.Zero.
                returnCode = SQLAllocHandle(DSNHelper.SQL_HANDLE_ENV, IntPtr.Zero, out envHandle);
                if (returnCode != DSNHelper.SQL_SUCCESS && returnCode != DSNHelper.SQL_SUCCESS_WITH_INFO)
                    throw new CPException(Selmerel.Localization.Localizable.Messages.CouldNotAllocateODBCEnvironmentHandle.Text);

                // ODBC 3 needs the version attribute set on the environment before it is used for
                // other calls such as SQLDataSources.
                returnCode = SQLSetEnvAttr(envHandle, DSNHelper.SQL_ATTR_ODBC_VERSION, DSNHelper.SQL_OV_ODBC3, 0);
                if (returnCode != DSNHelper.SQL_SUCCESS && returnCode != DSNHelper.SQL_SUCCESS_WITH_INFO)
                    throw new CPException(Selmerel.Localization.Localizable.Messages.CouldNotSetupODBCEnvironmentHandle.Text);

                // When no data sources are defined, the first fetch returns SQL_NO_DATA. That is
                // not an error: the loop below is skipped and the result is an empty list.
                returnCode = SQLDataSources(envHandle, DSNHelper.SQL_FETCH_FIRST, Name, (short) Name.Capacity, ref Name1,
                    Description, (short) Description.Capacity, ref Description1);
                if ((returnCode != DSNHelper.SQL_SUCCESS) && (returnCode != DSNHelper.SQL_SUCCESS_WITH_INFO)
                                                          && (returnCode != DSNHelper.SQL_NO_DATA))
                {
                    throw new CPException(Selmerel.Localization.Localizable.Messages.ErrorGettingODBCDataSources.Text);
                }

                // Each pass stores the name filled in by the previous call and then fetches the
                // next one, so the loop ends when a fetch returns SQL_NO_DATA.
                // SQL_SUCCESS_WITH_INFO counts as a hit too.
                while ((returnCode == DSNHelper.SQL_SUCCESS) || (returnCode == DSNHelper.SQL_SUCCESS_WITH_INFO))
                {
                    response.Add(Name.ToString());
                    returnCode = SQLDataSources(envHandle, DSNHelper.SQL_FETCH_NEXT, Name, (short) Name.Capacity,
                        ref Name1, Description, (short) Description.Capacity, ref Description1);
                    if ((returnCode != DSNHelper.SQL_SUCCESS) && (returnCode != DSNHelper.SQL_SUCCESS_WITH_INFO)
                                                              && (returnCode != DSNHelper.SQL_NO_DATA))
                        throw new CPException(Selmerel.Localization.Localizable.Messages.ErrorGettingODBCDataSources.Text);
                }
            }
            finally
            {
                // Only a handle that was actually allocated is freed. If SQLAllocHandle failed
                // before writing one, envHandle is still IntPtr.Zero.
                if (envHandle != IntPtr.Zero)
                {
                    returnCode = SQLFreeHandle(DSNHelper.SQL_HANDLE_ENV, envHandle);
                    if (returnCode != DSNHelper.SQL_SUCCESS && returnCode != DSNHelper.SQL_SUCCESS_WITH_INFO)
                        throw new CPException(Selmerel.Localization.Localizable.Messages.CouldNotFreeODBCEnvironmentHandle.Text);
                }
            }
            return response;
        }
    }
}
