using System;
using System.Text;

namespace JaldaLin
{
    /// <summary>
    /// Joins the text pieces of bridge replies that arrive in several notifications. A reply is
    /// complete, and Received raised with it, when the text so far ends in a newline and contains
    /// "&lt;/reply&gt;", the same rule the classic Bluetooth reader uses.
    /// </summary>
    public class CommandReceiveBuffer
    {
        private readonly StringBuilder _sb = new StringBuilder();

        public event Action<string> Received;

        public void Reset()
        {
            lock (_sb)
            {
                _sb.Clear();
            }
        }

        public void OnDataReceived(string data)
        {
            string response;

            lock (_sb)
            {
                _sb.Append(data);

                if (_sb.Length == 0 || _sb[_sb.Length - 1] != '\n')
                    return;

                response = _sb.ToString();
                if (!response.Contains("</reply>"))
                    return;

                _sb.Clear();
            }

            Received?.Invoke(response);
        }
    }
}
