namespace PlattformSpecific.PDF
{
    /// <summary>
    /// The platform's PDF support; null means the platform does not offer that interface. This machine renders
    /// PDF pages to images but has no view that shows a PDF itself.
    /// </summary>
    public class CPDF_PlattformSpecific
    {
        public IPDF_ImagePages GetInterface_ImagePages()
        {
            return new CPDF_ImagePages();
        }

        public IPDF_ShowPDF GetInterface_ShowPDF()
        {
            return null;
        }
    }
}
