// Stand-in for the signing SDK (see README): a policy with the time that validation is done at.
using System;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.policy;

namespace tr.gov.tubitak.uekae.esya.api.certificate.validation
{
    public class ValidationSystem
    {
        internal ValidationPolicy Policy { get; }

        internal DateTime BaseValidationTime { get; private set; } = DateTime.UtcNow;

        internal ValidationSystem(ValidationPolicy aPolicy)
        {
            Policy = aPolicy;
        }

        public void setBaseValidationTime(DateTime aTime)
        {
            BaseValidationTime = aTime;
        }
    }
}
