// Stand-in for the signing SDK (see README): the XML signature settings file. The stand-in reads no
// setting from it, but like the SDK it refuses a missing or malformed file.
using System.Xml;

namespace tr.gov.tubitak.uekae.esya.api.xmlsignature.config
{
    public class Config
    {
        public Config(string aConfigFile)
        {
            new XmlDocument().Load(aConfigFile);
        }
    }
}
