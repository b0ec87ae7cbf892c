// Stand-in for the signing SDK (see README): signature levels.
namespace tr.gov.tubitak.uekae.esya.api.signature
{
    public enum SignatureType
    {
        ES_BES,
        ES_T,
        ES_A
    }
}
