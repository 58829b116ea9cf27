// Stand-in for Microsoft Word (a host program): only the Document type that the library names.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// A Word document; no member is called by the library.
    /// </summary>
    public interface Document
    {
    }
}
