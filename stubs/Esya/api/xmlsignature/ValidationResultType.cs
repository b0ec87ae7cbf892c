// Stand-in for the signing SDK (see README): the outcome of an XML signature check.
namespace tr.gov.tubitak.uekae.esya.api.xmlsignature
{
    public enum ValidationResultType
    {
        VALID,
        INVALID
    }
}
