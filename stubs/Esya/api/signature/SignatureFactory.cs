// Stand-in for the signing SDK (see README): opens a signature container.
using System;
using System.IO;
using tr.gov.tubitak.uekae.esya.api.signature.config;

namespace tr.gov.tubitak.uekae.esya.api.signature
{
    public class SignatureFactory
    {
        /// <summary>Reads the container from the stream's current position to its end.</summary>
        public static SignatureContainer readContainer(SignatureFormat aFormat, Stream aStream, Context aContext)
        {
            MemoryStream ms = new MemoryStream();
            aStream.CopyTo(ms);
            return new SignatureContainer(ms.ToArray());
        }
    }
}
