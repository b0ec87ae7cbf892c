// Stand-in for the signing SDK (see README): where an XML signature's documents and settings are.
using tr.gov.tubitak.uekae.esya.api.xmlsignature.config;

namespace tr.gov.tubitak.uekae.esya.api.xmlsignature
{
    public class Context
    {
        public Context(string aBaseDir)
        {
            BaseDir = aBaseDir;
        }

        internal string BaseDir { get; }

        public Config Config { get; set; }
    }
}
