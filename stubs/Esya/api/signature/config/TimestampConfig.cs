// Stand-in for the signing SDK (see README): a time-stamp server; nothing here calls one.
using tr.gov.tubitak.uekae.esya.api.crypto.alg;

namespace tr.gov.tubitak.uekae.esya.api.signature.config
{
    public class TimestampConfig
    {
        public TimestampConfig(string aHost, string aUser, string aPassword, DigestAlg aDigestAlg)
        {
        }
    }
}
