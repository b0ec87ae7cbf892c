using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.cmssignature.example.util;
using tr.gov.tubitak.uekae.esya.api.common.crypto;

namespace imzaIslemleri
{
    /// <summary>
    /// Gives the signer for xmlImzala; the key is on the smart card.
    /// </summary>
    public class KeyOrSmartCardSignManager
    {
        public static KeyOrSmartCardSignManager Instance { get; } = new KeyOrSmartCardSignManager();

        public BaseSigner getSigner(string pin, ECertificate cert)
        {
            return SmartCardManager.getInstance().getSigner(pin, cert);
        }
    }
}
