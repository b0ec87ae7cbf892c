// Stand-in for the signing SDK (see README): the outcome of a certificate validation.
using tr.gov.tubitak.uekae.esya.api.certificate.validation.check.certificate;

namespace tr.gov.tubitak.uekae.esya.api.certificate.validation
{
    public class CertificateStatusInfo
    {
        private readonly CertificateStatus mStatus;
        private readonly string mKontroller;
        private readonly string mMesaj;

        internal CertificateStatusInfo(CertificateStatus aStatus, string aKontroller, string aMesaj)
        {
            mStatus = aStatus;
            mKontroller = aKontroller;
            mMesaj = aMesaj;
        }

        public CertificateStatus getCertificateStatus() { return mStatus; }

        public string checkResultsToString() { return mKontroller; }

        public string getDetailedMessage() { return mMesaj; }
    }
}
