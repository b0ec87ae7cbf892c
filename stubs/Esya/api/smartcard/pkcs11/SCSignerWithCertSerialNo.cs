// Stand-in for the signing SDK (see README): signs with the card key of one certificate.
using System.Security.Cryptography.X509Certificates;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.common.crypto;

namespace tr.gov.tubitak.uekae.esya.api.smartcard.pkcs11
{
    public class SCSignerWithCertSerialNo : BaseSigner
    {
        private readonly P11SmartCard mKart;
        private readonly ECertificate mSertifika;

        internal SCSignerWithCertSerialNo(P11SmartCard aKart, ECertificate aSertifika)
        {
            mKart = aKart;
            mSertifika = aSertifika;
        }

        internal override X509Certificate2 anahtarliSertifika()
        {
            return mKart.anahtar(mSertifika);
        }
    }
}
