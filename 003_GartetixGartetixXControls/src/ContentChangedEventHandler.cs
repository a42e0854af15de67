namespace Gartetix.GartetixX.Controls
{
    using System;

    /// <summary>
    /// Raised by RichTextEditorRibbon when the text or its formatting changes.
    /// </summary>
    public delegate void ContentChangedEventHandler(object sender, EventArgs e);
}
