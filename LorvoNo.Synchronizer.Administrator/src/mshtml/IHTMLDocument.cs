namespace mshtml
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The base document interface; it declares no members of its own.
    /// </summary>
    [ComImport, Guid("626FC520-A41E-11CF-A731-00A0C9082637"), TypeIdentifier]
    public interface IHTMLDocument
    {
    }
}
