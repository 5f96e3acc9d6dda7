using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace PlattformSpecific.Download
{
    /// <summary>
    /// The entities of an HTTP POST request, sent as a multipart/form-data body: UTF-8 text fields and file
    /// parts, in the order added; a name may repeat.
    /// </summary>
    public class CHttpPostDataEntityArray_PlattformSpecific
    {
        protected readonly List<(string Name, string Value, string Filename, byte[] Data)> m_Entities = new List<(string, string, string, byte[])>();

        public void AddPostData(string Name, string Value)
        {
            m_Entities.Add((Name, Value ?? "", null, null));
        }

        public void AddPostFile(string Name, string Filename, byte[] Data)
        {
            m_Entities.Add((Name, null, Filename, Data));
        }

        /// <summary>The request body with all entities added so far.</summary>
        public MultipartFormDataContent CreateHttpContent()
        {
            var Content = new MultipartFormDataContent();
            foreach (var Entity in m_Entities)
            {
                if (Entity.Data == null)
                {
                    Content.Add(new StringContent(Entity.Value, Encoding.UTF8), Entity.Name);
                    continue;
                }
                var FilePart = new ByteArrayContent(Entity.Data);
                FilePart.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                Content.Add(FilePart, Entity.Name, Entity.Filename);
            }
            return Content;
        }
    }
}
