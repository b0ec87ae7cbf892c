// Stand-in for the signing SDK (see README): an element of a signature.
using System.Xml;

namespace tr.gov.tubitak.uekae.esya.api.xmlsignature.model
{
    public class BaseElement
    {
        internal BaseElement(XmlElement aElement)
        {
            Element = aElement;
        }

        public XmlElement Element { get; }
    }
}
