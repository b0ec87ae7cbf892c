using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.common.crypto;
using tr.gov.tubitak.uekae.esya.api.smartcard.pkcs11;

namespace tr.gov.tubitak.uekae.esya.api.cmssignature.example.util
{
    /// <summary>
    /// Works on the first reader that holds a card. The card is looked up on every call, so a card
    /// inserted or removed later is seen.
    /// </summary>
    public class SmartCardManager
    {
        private static SmartCardManager mInstance;

        private readonly IBaseSmartCard mBasicSmartCard = new P11SmartCard(CardType.AKIS);

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static SmartCardManager getInstance()
        {
            if (mInstance == null)
                mInstance = new SmartCardManager();
            return mInstance;
        }

        public string[] GetTerminals()
        {
            return SmartOp.getCardTerminals();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public IBaseSmartCard getBasicSmartCard()
        {
            long slot = SmartOp.findSlotNumber(CardType.AKIS);
            if (slot == -1)
                throw new InvalidOperationException("Kart takılı bir okuyucu bulunamadı");
            mBasicSmartCard.openSession(slot);
            return mBasicSmartCard;
        }

        /// <summary>
        /// The card's signature certificates; checkIsQualified keeps only those with a QC statement,
        /// checkIsNonQualified only those without one.
        /// </summary>
        public List<byte[]> getSignatureCertificate2(bool checkIsQualified, bool checkIsNonQualified)
        {
            return getBasicSmartCard().getSignatureCertificates().Where(sertifika =>
            {
                bool nitelikli = new X509Certificate2(sertifika).Extensions["1.3.6.1.5.5.7.1.3"] != null;
                return (!checkIsQualified || nitelikli) && (!checkIsNonQualified || !nitelikli);
            }).ToList();
        }

        public ECertificate getSignatureCertificate(bool checkIsQualified, bool checkIsNonQualified)
        {
            byte[] sertifika = getSignatureCertificate2(checkIsQualified, checkIsNonQualified).FirstOrDefault();
            if (sertifika == null)
                throw new InvalidOperationException("Kartta uygun imza sertifikası bulunamadı");
            return new ECertificate(sertifika);
        }

        /// <summary>
        /// Logs in to the card with the PIN; a wrong PIN throws LoginException.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public BaseSigner getSigner(string pin, ECertificate signingCert)
        {
            IBaseSmartCard card = getBasicSmartCard();
            card.login(pin);
            return card.getSigner(signingCert, Algorithms.SIGNATURE_RSA_SHA256);
        }
    }
}
