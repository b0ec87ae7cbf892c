// Stand-in for the signing SDK (see README): a stream's whole content.
using System.IO;

namespace tr.gov.tubitak.uekae.esya.api.xmlsignature.util
{
    public class StreamUtil
    {
        /// <summary>Reads from the start of a seekable stream, so a stream just written is read whole.</summary>
        public static byte[] ReadToEnd(Stream aStream)
        {
            if (aStream.CanSeek)
                aStream.Position = 0;
            MemoryStream ms = new MemoryStream();
            aStream.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
