// Stand-in for the signing SDK (see README): the signature algorithm of an XML signature.
using System;
using System.Security.Cryptography;

namespace tr.gov.tubitak.uekae.esya.api.xmlsignature
{
    public class SignatureMethod
    {
        internal SignatureMethod(string aUri)
        {
            Uri = aUri;
        }

        internal string Uri { get; }

        public Type MSignatureClass
        {
            get { return CryptoConfig.CreateFromName(Uri).GetType(); }
        }
    }
}
