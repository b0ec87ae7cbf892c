// Stand-in for the signing SDK (see README): signature algorithm names.
namespace tr.gov.tubitak.uekae.esya.api.common.crypto
{
    public class Algorithms
    {
        public const string SIGNATURE_RSA_SHA256 = "RSA-with-SHA256";
    }
}
