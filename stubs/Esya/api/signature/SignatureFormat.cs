// Stand-in for the signing SDK (see README): signature container formats; the stand-in reads PAdES.
namespace tr.gov.tubitak.uekae.esya.api.signature
{
    public enum SignatureFormat
    {
        PAdES
    }
}
