// Stand-in for the signing SDK (see README): the operations of a smart card.
using System.Collections.Generic;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.common.crypto;

namespace tr.gov.tubitak.uekae.esya.api.smartcard.pkcs11
{
    public interface IBaseSmartCard
    {
        void openSession(long aSlotId);

        void closeSession();

        byte[] getSerial();

        List<byte[]> getSignatureCertificates();

        void login(string aPin);

        void logout();

        BaseSigner getSigner(ECertificate aCert, string aSigningAlg);
    }
}
