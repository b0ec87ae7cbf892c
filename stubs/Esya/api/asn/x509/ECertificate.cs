// Stand-in for the signing SDK (see README): an X.509 certificate.
using System;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography.X509Certificates;

namespace tr.gov.tubitak.uekae.esya.api.asn.x509
{
    public class ECertificate
    {
        private readonly X509Certificate2 mSertifika;

        public ECertificate(byte[] encoded)
        {
            Encoded = encoded;
            mSertifika = new X509Certificate2(encoded);
        }

        // Public so that the certificate survives JSON: CertificateFinder writes it, the agent reads it.
        public byte[] Encoded { get; }

        public EName getSubject()
        {
            return new EName(mSertifika);
        }

        public DateTime getNotAfter()
        {
            return mSertifika.NotAfter;
        }

        public DateTime getNotBefore()
        {
            return mSertifika.NotBefore;
        }

        public BigInteger getSerialNumber()
        {
            // GetSerialNumber is little-endian; the extra zero keeps the number positive.
            return new BigInteger(mSertifika.GetSerialNumber().Concat(new byte[] { 0 }).ToArray());
        }

        internal X509Certificate2 asX509()
        {
            return mSertifika;
        }

        public override string ToString()
        {
            return mSertifika.Subject;
        }
    }
}
