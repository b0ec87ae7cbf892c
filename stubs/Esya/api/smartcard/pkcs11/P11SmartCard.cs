// Stand-in for the signing SDK (see README): a card in kartlar/. The card is <serial>.pfx, whose
// password is the PIN; its certificates lie beside it as .cer files and are read without the PIN.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.common.crypto;

namespace tr.gov.tubitak.uekae.esya.api.smartcard.pkcs11
{
    public class P11SmartCard : IBaseSmartCard
    {
        private string mKart;
        private X509Certificate2 mAnahtar;

        /// <summary>
        /// aCardType is ignored in this stub; the SDK uses the card type to load that card's
        /// PKCS#11 library.
        /// </summary>
        public P11SmartCard(CardType aCardType)
        {
        }

        public void openSession(long aSlotId)
        {
            mKart = SmartOp.kartDosyasi(aSlotId);
            if (mKart == null)
                throw new InvalidOperationException(aSlotId + " numaralı slotta kart yok");
        }

        public void closeSession()
        {
            logout();
            mKart = null;
        }

        public byte[] getSerial()
        {
            string seri = Path.GetFileNameWithoutExtension(kart());
            return Enumerable.Range(0, seri.Length / 2).Select(i => byte.Parse(seri.Substring(i * 2, 2), NumberStyles.HexNumber)).ToArray();
        }

        public List<byte[]> getSignatureCertificates()
        {
            return Directory.GetFiles(Path.GetDirectoryName(kart()), "*.cer").OrderBy(ad => ad, StringComparer.Ordinal).Select(File.ReadAllBytes).ToList();
        }

        public void login(string aPin)
        {
            try
            {
                mAnahtar = new X509Certificate2(kart(), aPin, X509KeyStorageFlags.Exportable);
            }
            catch (CryptographicException e)
            {
                throw new LoginException("PIN hatalı", e);
            }
        }

        public void logout()
        {
            mAnahtar = null;
        }

        /// <summary>
        /// aSigningAlg is ignored in this stub; the SDK's signer signs with the requested
        /// algorithm.
        /// </summary>
        public BaseSigner getSigner(ECertificate aCert, string aSigningAlg)
        {
            return new SCSignerWithCertSerialNo(this, aCert);
        }

        /// <summary>The card's key for aCert; only while logged in.</summary>
        internal X509Certificate2 anahtar(ECertificate aCert)
        {
            if (mAnahtar == null)
                throw new LoginException("Karta giriş yapılmadı");
            if (mAnahtar.Thumbprint != aCert.asX509().Thumbprint)
                throw new InvalidOperationException("Kartta bu sertifikanın anahtarı yok: " + aCert);
            return mAnahtar;
        }

        private string kart()
        {
            if (mKart == null)
                throw new InvalidOperationException("Oturum açık değil");
            return mKart;
        }
    }
}
