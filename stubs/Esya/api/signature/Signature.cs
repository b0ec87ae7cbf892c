// Stand-in for the signing SDK (see README): one signature of a container.
using System;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.common.crypto;

namespace tr.gov.tubitak.uekae.esya.api.signature
{
    public class Signature
    {
        private readonly SignatureContainer mContainer;
        private readonly ECertificate mSertifika;
        private DateTime mZaman = DateTime.Now;

        internal Signature(SignatureContainer aContainer, ECertificate aSertifika)
        {
            mContainer = aContainer;
            mSertifika = aSertifika;
        }

        public void setSigningTime(DateTime aZaman)
        {
            mZaman = aZaman;
        }

        public void sign(BaseSigner aSigner)
        {
            mContainer.imzala(aSigner.anahtarliSertifika(), mZaman);
        }

        public void upgrade(SignatureType aType)
        {
            throw new NotSupportedException(aType + " imzası bir zaman damgası sunucusu ister; SDK'nın yerine geçen bu sürümde yok");
        }
    }
}
