// Stand-in for the signing SDK (see README): the settings of a signature container.
namespace tr.gov.tubitak.uekae.esya.api.signature.config
{
    public class Context
    {
        public void setConfig(Config aConfig)
        {
        }
    }
}
