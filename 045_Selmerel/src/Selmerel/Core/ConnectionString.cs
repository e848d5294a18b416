/*
 * Holds a raw connection string and lazily parses it into key/value pairs, splitting on ';' and
 * then on the first '='. The pairs can be looked up by name or position, and a string can be
 * rebuilt from them.
 */
using System;
using System.Collections.Specialized;
using System.Text;

namespace Selmerel.Core
{
    [Serializable]
    public class ConnectionString
    {
        private NameValueCollection _ConnectionParameters;
        private string _ConnectionString = String.Empty;

        public ConnectionString(string connectionString)
        {
            ValueString = connectionString;
        }

        public string ValueString
        {
            get => _ConnectionString;
            set => _ConnectionString = value;
        }

        public NameValueCollection ConnectionParameters
        {
            get
            {
                // Parsed once and cached, so changing ValueString later leaves these pairs as they
                // are unless this property is first set to null.
                _ConnectionParameters ??= GetConnectionParameters();

                return _ConnectionParameters;
            }
            set => _ConnectionParameters = value;
        }

        public string this[string paramName] => ConnectionParameters?[paramName];

        public string this[int paramIndex] => ConnectionParameters?[paramIndex];

        public string GetConnectionStringFromConnectionParams()
        {
            if (ConnectionParameters is null)
            {
                return null;
            }

            StringBuilder builder = new StringBuilder();
            foreach (object key in ConnectionParameters.AllKeys)
            {
                builder.Append(key);
                builder.Append("=");
                builder.Append(ConnectionParameters[key.ToString()]);
                builder.Append(";");
            }
            // Each pair is written as key=value;, so Server=a;Database=b parses and rebuilds as
            // Server=a;Database=b; with a trailing semicolon.
            return builder.ToString();
        }

        private NameValueCollection GetConnectionParameters()
        {
            string[] connectionParams = ValueString.Split(';');
            NameValueCollection parameters = new NameValueCollection();
            foreach (string param in connectionParams)
            {
                if (!String.IsNullOrEmpty(param) && param.Contains("="))
                {
                    // Splitting at the first '=' keeps any later ones in the value: ' Pwd = x=y '
                    // gives key Pwd and value x=y, and pieces without '=' are dropped.
                    parameters.Add(param.Split('=', 2)[0].Trim(), param.Split('=', 2)[1].Trim());
                }
            }
            return parameters;
        }
    }
}
