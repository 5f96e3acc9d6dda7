using System.Globalization;
using PlattformSpecific.Download;

namespace ObbeNex.Download
{
    /// <summary>
    /// The post fields of one web server request. Text fields and files come from the platform
    /// part; this adds the typed fields: bool as 1/0, double with a '.' decimal point.
    /// </summary>
    public class CHttpPostDataEntityArray : CHttpPostDataEntityArray_PlattformSpecific
    {
        public void AddPostData(string Name, bool Value)
        {
            AddPostData(Name, Value ? "1" : "0");
        }

        public void AddPostData(string Name, double Value)
        {
            AddPostData(Name, Value.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}
