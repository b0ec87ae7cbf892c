// Stand-in for the signing SDK (see README): an XML signature that cannot be made or read.
using System;

namespace tr.gov.tubitak.uekae.esya.api.xmlsignature
{
    public class XMLSignatureException : Exception
    {
        public XMLSignatureException(string aMesaj) : base(aMesaj) { }
    }
}
