// Stand-in for the signing SDK (see README): container settings; the stand-in has none to set.
namespace tr.gov.tubitak.uekae.esya.api.signature.config
{
    public class Config
    {
    }
}
