/*
 * Finds or opens a document window by exact window type and a display text. The text minus its
 * spaces becomes the window name, and an open window of that type and name is reused. OpenWithType
 * also turns "/" into "_" and activates the window, while TryGetDocumentWithoutActivation creates
 * new windows inactive. So "Server A/B" is named "ServerA_B" by one and "ServerA/B" by the other,
 * and neither finds the other's window.
 */
using System;
using System.Linq;
using Selmerel.IDE;

namespace Selmerel.ServerManager;

public static class DocumentWindowsHelper
{
    public static IDocumentWindowContentControl TryGetDocumentWithoutActivation(Type type, string text)
    {
        // A null type or blank text yields null, and nothing is created.
        if (type == null || string.IsNullOrWhiteSpace(value: text)) return null;

        var fileName = text.Replace(oldValue: " ", newValue: "");
        var fileText = text;

        return GetDocumentIfAlreadyOpen(type: type, name: fileName, text: fileText) ?? CreateDocumentWithoutActivation(type: type, name: fileName, text: fileText, activate: false);
    }

    public static IDocumentWindowContentControl OpenWithType(Type type, string text)
    {
        if (type == null || string.IsNullOrWhiteSpace(value: text)) return null;

        var fileName = text.Replace(oldValue: " ", newValue: "").Replace(oldValue: "/", newValue: "_");
        var fileText = text;

        var existingWindow = GetDocumentIfAlreadyOpen(type: type, name: fileName, text: fileText);
        if (existingWindow == null) return CreateDocument(type: type, name: fileName, text: fileText);

        // A window that is already open is brought forward rather than duplicated.
        existingWindow.Activate();
        return existingWindow;
    }

    private static IDocumentWindowContentControl CreateDocument(Type type, string name, string text)
    {
        // The properties object is used here only for its type name; the raw text is the prefix,
        // unlike the stripped name used below.
        var prop = new DocumentWindowProperties(documentWindowType: type) { NewFileNamePrefix = text, DocumentWindowType = type };
        var document = IdeManager.Instance.CreateDocument(documentType: prop.DocumentWindowType.Name, activate: true);
        document.Name = name;
        document.Text = text;

        return document;
    }

    private static IDocumentWindowContentControl CreateDocumentWithoutActivation(Type type, string name, string text, bool activate)
    {
        var prop = new DocumentWindowProperties(documentWindowType: type) { NewFileNamePrefix = name, DocumentWindowType = type };
        var document = IdeManager.Instance.CreateDocument(documentType: prop.DocumentWindowType.Name, activate: activate);
        document.Name = name;
        document.Text = text;

        return document;
    }

    private static IDocumentWindowContentControl GetDocumentIfAlreadyOpen(Type type, string name, string text)
    {
        var window = IdeManager.Instance.DockManagerDocumentWindows
            .FirstOrDefault(predicate: window => window?.GetType() == type && string.Equals(a: window.Name, b: name));

        // A match that is not a DocumentWindowBaseWPF gives null, and the callers then create a
        // new document.
        return window as DocumentWindowBaseWPF;
    }
}
