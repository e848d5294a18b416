/*
 * Holds a portal URL with a plain-text user name and password, and reports each missing value as a
 * separate error. It describes these values as side-load parameter elements and copies parameter
 * values back onto the properties with matching names.
 */
using System;
using System.Collections;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

public class WebPortalInfo : IVerifiable
{
    public string Url { get; set; }

    public string UserName { get; set; }

    public string Password { get; set; }

    /// <summary>
    /// Verify web connection
    /// </summary>
    /// <param name="context"></param>
    /// <param name="contextIndex"></param>
    public void Verify (VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        // The checks are independent, so one call can add up to three errors.
        if (string.IsNullOrWhiteSpace (Url))
        {
            context.Errors.Add (Strings.WebPortalAPI, Strings.UrlIsNotProvided, MessageType.Error);
        }

        if (string.IsNullOrWhiteSpace (UserName))
        {
            context.Errors.Add (Strings.WebPortalAPI, Strings.UserNameIsNotProvided, MessageType.Error);
        }

        if (string.IsNullOrWhiteSpace (Password))
        {
            context.Errors.Add (Strings.WebPortalAPI, Strings.PasswordIsNotProvided, MessageType.Error);
        }
    }

    /// <summary>
    /// Builds <see cref="WebPortalInfo"/> side load parameter meta object
    /// </summary>
    /// <param name="name">Name</param>
    /// <returns>Side load parameters meta object</returns>
    public static MetaObject BuildWebPortalInfoParameterMetaObject (string name)
    {
        var obj = new MetaObject (name);
        // Element names equal property names, so ApplyParameters can match them back.
        obj.AddElement (nameof (UserName), DataType.String);
        obj.AddElement (nameof (Password), DataType.String);
        obj.AddElement ("Url", DataType.String);

        return obj;
    }
    /// <summary>
    /// Each element not flagged in skipElements is set on the public instance property of the same
    /// name, and unknown names are skipped. skipElements must have an entry for every element
    /// index.
    /// </summary>
    public void ApplyParameters(IDataObject obj, bool[] skipElements)
    {
        for (var i = 0; i < obj.Meta.Elements.Count; i++)
        {
            if (skipElements[i])
            {
                continue;
            }
            var element = (IMetaElement)((IList)obj.Meta.Elements)[i];
            var prop = typeof(WebPortalInfo).GetProperty(element.Name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            prop?.SetValue(this, obj.GetValue(i));
        }
    }

    public override string ToString()
    {
        if (string.IsNullOrEmpty(Url))
        {
            return string.Empty;
        }

        var retVal = new System.Text.StringBuilder();
        retVal.AppendFormat("{0}; ", Url);

        if (UserName != null)
        {
            retVal.AppendFormat("User:{0};", UserName);
        }

        return retVal.ToString();
    }
}
