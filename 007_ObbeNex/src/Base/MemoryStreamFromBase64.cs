/*
 * Decodes Base64 text into a MemoryStream, first padding it with '=' to a multiple of four
 * characters.
 */
using System;
using System.Text;

namespace ObbeNex.Base
{
    public static class MemoryStreamFromBase64
    {
        static public System.IO.MemoryStream Create(string Base64)
        {
            // Example: length 10 leaves a remainder of 2, so two '=' characters are appended.
            int rem = Base64.Length % 4;
            StringBuilder bldr = new StringBuilder();
            bldr.Append(Base64);
            if (rem > 0)
                for (int i = 0; i < 4 - rem; i++)
                    bldr.Append('=');
            return new System.IO.MemoryStream(Convert.FromBase64String(bldr.ToString()));
        }
    }
}
