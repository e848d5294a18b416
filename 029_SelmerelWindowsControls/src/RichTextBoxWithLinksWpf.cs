/*
 * Extends the WPF RichTextBox with colored appends and with hyperlinks whose clicks are all
 * reported through one LinkClicked event. Links can be placed at the caret or at a given position,
 * with or without a target URI, or made from the current selection. SetSelectionLink(false)
 * unwraps links in the selection, and GetSelectionLink reports whether the selection touches any.
 * Both selection methods share FindHyperlink, which climbs the text-element parents of a position.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls;

/// <summary>
/// Represents WPF RichTextBoxithLinks Control.
/// <seealso cref="LinkClicked"/>
/// </summary>
public class RichTextBoxWithLinksWpf : System.Windows.Controls.RichTextBox
{
    public RichTextBoxWithLinksWpf()
    {
       this.DetectUrls = true;
       this.MouseRightButtonUp += RichTextBoxWithLinks_MouseRightButtonUp;
    }


    public bool DetectUrls { get; set;}

    private void RichTextBoxWithLinks_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        this.OnMouseRightButtonUp(e);
    }

    public void AppendText(string text, Color color)
    {
        // The range starts and ends at the document end. Setting its Text inserts there, and the
        // range grows to cover just the new text, so only that text gets the color. For example,
        // appending "abc" in red colors those three characters and nothing before them.
        var tr = new TextRange(this.Document.ContentEnd, this.Document.ContentEnd);
        tr.Text = text;
        tr.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(color));
    }

    public void InsertLink(string text)
    {
        InsertLink(text, this.CaretPosition);
    }

    public void InsertLink(string text, TextPointer position)
    {
        if(position == null)
            throw new ArgumentNullException(nameof(position));

        // The Hyperlink constructor inserts itself at position. LinkClicked receives the link's
        // NavigateUri, which this overload leaves unset.
        var hyperlink = new Hyperlink(new Run(text), position);
        
        hyperlink.Click += (sender, e)=> LinkClicked?.Invoke(sender, new RequestNavigateEventArgs(hyperlink.NavigateUri, hyperlink.TargetName));
    }

    public void InsertLink(string text, string hyperlink)
    {
        InsertLink(text, hyperlink, this.CaretPosition);
    }

    public void InsertLink(string text, string hyperlink, TextPointer position)
    {
        if(position == null)
            throw new ArgumentNullException(nameof(position));

        // RelativeOrAbsolute accepts relative strings as well as absolute ones. With NavigateUri
        // set, the link raises RequestNavigate when clicked, and its arguments are forwarded to
        // LinkClicked unchanged.
        var link = new Hyperlink(new Run(text), position) { NavigateUri = new Uri(hyperlink, UriKind.RelativeOrAbsolute) };
        
        link.RequestNavigate +=(sender, e) => LinkClicked?.Invoke(sender, e);
    }

    public event EventHandler<RequestNavigateEventArgs> LinkClicked;

    public void SetSelectionLink( bool link )
    {
        if(this.Selection == null)return;
            
        var range = new TextRange(this.Selection.Start, this.Selection.End);

        if( link )
        {
            // Wraps the selected range in a new Hyperlink with no NavigateUri; its Click is
            // reported the same way as the caret-inserted links.
            var hyperlink = new Hyperlink(range.Start, range.End);
            hyperlink.Click += (sender, e) 
                 => LinkClicked?.Invoke(sender, new RequestNavigateEventArgs(hyperlink.NavigateUri, hyperlink.TargetName));
        }
        else
        {
            // Removes every formatting property in the selected range, then unwraps each
            // hyperlink the range touches.
            range.ClearAllProperties();

            var hyperlinks = new List<Hyperlink>();
            // Walks each context position from the start up to the end and records each enclosing
            // hyperlink once, since many positions fall inside the same link.
            for (var position = range.Start; position != null && position.CompareTo(range.End) < 0; position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                var found = FindHyperlink(position.Parent);
                if (found != null && !hyperlinks.Contains(found))
                    hyperlinks.Add(found);
            }

            foreach (var found in hyperlinks)
            {
                var siblings = found.SiblingInlines;
                // A hyperlink that is not in an inline collection is left in place.
                if (siblings == null)
                    continue;
                // Moves the children out one by one, each placed just before the hyperlink, which
                // keeps their order. With inlines A and B, moving A gives A, link(B), and moving B
                // gives A, B, link(); the emptied hyperlink is then removed.
                while (found.Inlines.FirstInline != null)
                {
                    var inline = found.Inlines.FirstInline;
                    found.Inlines.Remove(inline);
                    siblings.InsertBefore(found, inline);
                }
                siblings.Remove(found);
            }
        }
    }

    /// <summary>
    /// Climbs Parent links while they are text elements and stops at the first Hyperlink. Reaching
    /// a non-text-element, such as the FlowDocument, or null yields null.
    /// </summary>
    private static Hyperlink FindHyperlink(DependencyObject element)
    {
        while (element is TextElement textElement)
        {
            if (textElement is Hyperlink hyperlink)
                return hyperlink;
            element = textElement.Parent;
        }
        return null;
    }

    /// <summary>
    /// Returns -1 with no selection, 0 for an empty selection or one touching no link, and 1 when
    /// any position in it lies inside a Hyperlink.
    /// </summary>
    public int GetSelectionLink()
    {
        if(this.Selection == null)
            return - 1;
           
      
        TextPointer startPoint = this.Selection.Start;
        TextPointer endPoint = this.Selection.End;

        if( startPoint.CompareTo(endPoint) == 0)
            return 0; // empty selection
           
        // Checks each context position up to the selection end and stops at the first one that
        // lies inside a Hyperlink.
        for (var position = startPoint; position != null && position.CompareTo(endPoint) < 0; position = position.GetNextContextPosition(LogicalDirection.Forward))
        {
            if( FindHyperlink(position.Parent) != null )
                return 1;
        }
        return 0;
    }
}
