// Stand-in for the signing SDK (see README): the result of checking an XML signature.
using System.Security;

namespace tr.gov.tubitak.uekae.esya.api.xmlsignature
{
    public class ValidationResult
    {
        private readonly ValidationResultType mType;
        private readonly string mMesaj;
        private readonly string mKontrol;

        internal ValidationResult(ValidationResultType aType, string aMesaj, string aKontrol)
        {
            mType = aType;
            mMesaj = aMesaj;
            mKontrol = aKontrol;
        }

        public ValidationResultType getResultType() { return mType; }

        public string getMessage() { return mMesaj; }

        public string getCheckResult() { return mKontrol; }

        public string toXml()
        {
            return "<validation-result type=\"" + mType + "\" check=\"" + SecurityElement.Escape(mKontrol) + "\">" + SecurityElement.Escape(mMesaj) + "</validation-result>";
        }
    }
}
