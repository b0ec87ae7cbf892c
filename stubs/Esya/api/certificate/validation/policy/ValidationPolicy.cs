// Stand-in for the signing SDK (see README): a certificate validation policy, the roots it trusts.
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace tr.gov.tubitak.uekae.esya.api.certificate.validation.policy
{
    public class ValidationPolicy
    {
        internal List<X509Certificate2> GuvenilirKokler { get; } = new List<X509Certificate2>();
    }
}
