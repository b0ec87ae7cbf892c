// Stand-in for the signing SDK (see README): the status of a validated certificate.
namespace tr.gov.tubitak.uekae.esya.api.certificate.validation.check.certificate
{
    public class CertificateStatus
    {
        public static readonly CertificateStatus VALID = new CertificateStatus("Sertifika geçerli");
        public static readonly CertificateStatus NO_TRUSTED_CERT_FOUND = new CertificateStatus("Güvenilir kök sertifika bulunamadı");
        public static readonly CertificateStatus CERTIFICATE_EXPIRED = new CertificateStatus("Sertifika geçerlilik süresi dışında");

        private readonly string mText;

        private CertificateStatus(string aText)
        {
            mText = aText;
        }

        public string textAl()
        {
            return mText;
        }
    }
}
