/*
 * Wraps the Windows Forms clipboard and keeps its own copy of the last object given to SetData.
 * GetData and IsPresent report that stored copy, but only while the clipboard still lists the
 * format. Every public call swallows exceptions, so failures surface only as null or false.
 * Clearing deletes the file named by IClipboardData content.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.Lorlavia.WPF
{
    public class ClipboardManager : IClipboardManager
    {
        private object CurrentData;
        private string Format;

        public void SetData(string format, object data)
        {
            try
            {
                ClearData();

                CurrentData = data;
                Format = format;
                Clipboard.SetData(format, data);
            }
            catch (Exception)
            {
            }
        }

        public void SetText(string text)
        {
            try
            {
                ClearData();
                Clipboard.SetText(text);
            }
            catch (Exception)
            {
            }
        }

        public object GetData(string format)
        {
            try
            {
                System.Windows.Forms.IDataObject o = Clipboard.GetDataObject();

                if (o != null)
                {
                    // The clipboard is checked only for the format, and the returned object is
                    // always CurrentData. Another process's data in the same format therefore
                    // yields the locally stored object.
                    return o.GetDataPresent(format) && CurrentData != null ? CurrentData : null;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        public bool IsPresent(string format)
        {
            try
            {
                var d = Clipboard.GetDataObject();
                return d != null && d.GetDataPresent(format) && CurrentData != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Clear()
        {
            ClearData();
        }

        /// <summary>
        /// Acts only when a format is recorded and the stored object is IClipboardData. For any
        /// other object, the stored data, the format and the system clipboard are left unchanged.
        /// </summary>
        private void ClearData()
        {
            /// Need to delete the file names column info file which is created for DB sources.
            if (string.IsNullOrEmpty(Format) || CurrentData == null || !(CurrentData is IClipboardData)) return;

            try
            {
                var clipboardObjData = (IClipboardData)CurrentData;

                if (clipboardObjData == null) return;

                if (!string.IsNullOrEmpty(clipboardObjData.FilePath) && FilePath.FileExists(clipboardObjData.FilePath))
                    FilePath.DeleteFile(clipboardObjData.FilePath);

                // These resets run only after the file step; if deleting throws, the fields keep
                // their values.
                Format = null;
                CurrentData = null;
                Clipboard.Clear();
            }
            catch (Exception)
            {
            }
        }
    }
}
