/*
 * Derives a schema from URL-encoded query text. The text is split into name and value pairs, and
 * pairs with a blank name or no value are dropped. Each remaining name, with whitespace stripped,
 * becomes a String element. Build runs this flow and returns an empty MetaObject on any exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;

namespace Selmerel.Core
{
    public class EncodedUrlMetaBuilder : TextMetaBuilder
    {
        public EncodedUrlMetaBuilder(string EncodedUrlText, string topMetaName, bool useTopMetaObjectAsRoot = false)
            : base(EncodedUrlText, topMetaName, useTopMetaObjectAsRoot)
        {
        }

        public override MetaObject Build()
        {
            try
            {
                NameValueCollection queryString = HttpUtility.ParseQueryString(TrimEncodedUrl());

                if (queryString is null)
                    return new MetaObject();

                BuildObject = new MetaObject(TopMetaName);

                Parse(queryString, new MetaObject());

                return BuildObject;
            }
            catch (Exception)
            {
                return new MetaObject();
            }
        }

        protected string TrimEncodedUrl()
        {
            // Trailing ampersands are cut, so "a=1&b=2&&" becomes "a=1&b=2" before parsing.
            if (!InputText.EndsWith("&"))
                return InputText;

            return InputText.TrimEnd('&');
        }

        protected void AddMetaElement(MetaObject type, string propertyName, string value)
        {
            // A name already present keeps its first element; only a Null data type is upgraded to
            // String, and the later value is ignored.
            if (type.Elements.TryGet(propertyName, out MetaElement metaElement))
            {
                if (metaElement.DataType == DataType.Null)
                    metaElement.DataType = DataType.String;
            }
            else
                AddElement(type, propertyName, value);
        }

        protected virtual void AddElement(MetaObject type, string propertyName, string value)
        {
            // Every new element is created as String with the query value; subclasses can override
            // this.
            var metaElement = new MetaElement(propertyName, value, DataType.String);
            type.Elements.Add(metaElement);
        }

        public void Parse(NameValueCollection queryString, MetaObject type)
        {
            SetRoot(type, null);

            IEnumerable<KeyValuePair<string, string>> validPairs = FindValidPairs(queryString);

            AddElementsToMeta(validPairs, type);
        }

        private void AddElementsToMeta(IEnumerable<KeyValuePair<string, string>> validPairs, MetaObject type)
        {
            foreach (var pair in validPairs)
            {
                string key = pair.Key;
                string value = pair.Value;

                string propertyName = RemoveEscapeSequences(key);

                AddMetaElement(type, propertyName, value);
            }
        }

        private IEnumerable<KeyValuePair<string, string>> FindValidPairs(NameValueCollection queryString)
        {
            // ParseQueryString joins the values of a repeated key with commas, so each key yields
            // one pair here.
            return queryString.AllKeys
                .Where(key => IsValidKey(key, queryString[key]))
                .Select(key => CreateKeyValuePair(key, queryString[key]));
        }

        private bool IsValidKey(string key, string value)
        {
            return !string.IsNullOrWhiteSpace(key) && value != null;
        }

        private KeyValuePair<string, string> CreateKeyValuePair(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value);
        }

        protected string RemoveEscapeSequences(string key)
        {
            // Strips spaces, tabs and line breaks anywhere in the key, so " first name" becomes
            // "firstname".
            string[] segments = key.Split(new[] { ' ', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join("", segments);
        }
    }
}
