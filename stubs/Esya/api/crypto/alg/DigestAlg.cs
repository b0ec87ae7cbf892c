// Stand-in for the signing SDK (see README): digest algorithms; only a time-stamp setting names one.
namespace tr.gov.tubitak.uekae.esya.api.crypto.alg
{
    public class DigestAlg
    {
    }
}
