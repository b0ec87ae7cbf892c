// Stand-in for the signing SDK (see README): a signer that signs with a key it does not hand out.
using System.Security.Cryptography.X509Certificates;

namespace tr.gov.tubitak.uekae.esya.api.common.crypto
{
    public abstract class BaseSigner
    {
        // The stand-in's XML and PDF signatures are made with this certificate and its key.
        internal abstract X509Certificate2 anahtarliSertifika();
    }
}
