/*
 * Holds the settings for one export: the bulk connection given at construction, a source table
 * name, a log level, and native byte-string pointers. The two properties simply store and return
 * their fields, and CleanUp releases the native pointers through Marshal.FreeHGlobal.
 */
using System;
using System.Runtime.InteropServices;

namespace TdParallelTransportApi {
    public class TdFastExport {
        private readonly TdBulkConnection m_Connection;
        private string m_SourceTableName;
        private TdLogLevel m_LogLevel;
        /// <summary>
        /// CleanUp passes each of these pointers to Marshal.FreeHGlobal, so each one must be null
        /// or point to a block from the unmanaged heap.
        /// </summary>
        private unsafe sbyte* username;
        private unsafe sbyte* password;
        private unsafe sbyte* server;
        private unsafe sbyte* database;
        private unsafe sbyte* target;
        private unsafe sbyte* logLevel;
        private unsafe sbyte* select;
        /// <summary>
        /// This field is static, so every instance shares one value, and it can be reassigned while
        /// the program runs.
        /// </summary>
        public static int MaxColumns = 256;
        
        public TdFastExport(TdBulkConnection connection) {
            m_Connection = connection;
        }

        public TdLogLevel LogLevel {
            get {
                return m_LogLevel;
            }
            set {
                m_LogLevel = value;
            }
        }

        public string SourceTableName {
            get {
                return m_SourceTableName;
            }
            set {
                m_SourceTableName = value;
            }
        }

        private unsafe void CleanUp() {
            Marshal.FreeHGlobal(new IntPtr(username));
            Marshal.FreeHGlobal(new IntPtr(password));
            Marshal.FreeHGlobal(new IntPtr(server));
            Marshal.FreeHGlobal(new IntPtr(database));
            Marshal.FreeHGlobal(new IntPtr(target));

            // Only logLevel is checked for null before it is freed.
            if (logLevel != null) {
                Marshal.FreeHGlobal(new IntPtr(logLevel));
            }

            Marshal.FreeHGlobal(new IntPtr(select));
        }
    }
}
