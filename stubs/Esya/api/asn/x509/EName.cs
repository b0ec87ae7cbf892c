// Stand-in for the signing SDK (see README): a certificate's subject name.
using System.Security.Cryptography.X509Certificates;

namespace tr.gov.tubitak.uekae.esya.api.asn.x509
{
    public class EName
    {
        private readonly X509Certificate2 mSertifika;

        internal EName(X509Certificate2 aSertifika)
        {
            mSertifika = aSertifika;
        }

        public string stringValue()
        {
            return mSertifika.SubjectName.Name;
        }

        public string getCommonNameAttribute()
        {
            return mSertifika.GetNameInfo(X509NameType.SimpleName, false);
        }
    }
}
