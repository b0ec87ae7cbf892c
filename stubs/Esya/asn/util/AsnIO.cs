// Stand-in for the signing SDK (see README): reading a stream to its end.
using System.IO;

namespace tr.gov.tubitak.uekae.esya.asn.util
{
    public class AsnIO
    {
        public static byte[] streamOku(Stream aStream)
        {
            MemoryStream ms = new MemoryStream();
            aStream.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
