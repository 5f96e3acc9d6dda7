using System.IO;
using System.Threading.Tasks;

namespace PlattformSpecific.PDF
{
    /// <summary>A document shown page by page as images (a PDF rendered by the platform, or stored page images).</summary>
    public interface IPDF_ImagePages
    {
        Task<bool> Open(string Filename);
        uint GetPageCount();
        /// <summary>The page as an encoded image and the factor that fits it into the given size.</summary>
        (Stream, double) GetImageStream(uint Page, double MaxAusgabeWidth, double MaxAusgabeHeight);
    }

    /// <summary>A platform view that shows a PDF file itself.</summary>
    public interface IPDF_ShowPDF
    {
    }
}
