// Stand-in for the signing SDK (see README): a refused card login.
using System;

namespace tr.gov.tubitak.uekae.esya.api.smartcard.pkcs11
{
    public class LoginException : Exception
    {
        public LoginException(string aMesaj, Exception aSebep = null) : base(aMesaj, aSebep) { }
    }
}
