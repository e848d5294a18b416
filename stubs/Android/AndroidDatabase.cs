// Stand-in for Mono.Android's Android.Database and Android.Database.Sqlite, written from the calls of JaldaLin's
// Android-only files.
using System;

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        long GetLong(int columnIndex);
        int GetInt(int columnIndex);
        string GetString(int columnIndex);
        void Close();
    }

    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged()
        {
        }

        public virtual void OnInvalidated()
        {
        }
    }

    public class SQLException : Java.Lang.RuntimeException
    {
        public SQLException(string message) : base(message)
        {
        }
    }
}

namespace Android.Database.Sqlite
{
    public class SQLiteException : Android.Database.SQLException
    {
        public SQLiteException(string message) : base(message)
        {
        }
    }
}
