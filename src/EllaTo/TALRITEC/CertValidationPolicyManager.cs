/*
 * Holds one shared instance, whose getValidationPolicy reads the policy XML under config in the
 * program's folder.
 */
using tr.gov.tubitak.uekae.esya.api.certificate.validation.policy;
using tr.gov.tubitak.uekae.esya.api.xmlsignature.example.utils;

namespace TALRITEC
{
    /// <summary>
    /// The validation policy that Helper.IsValidCertificate uses: the same file as CertValidation.
    /// </summary>
    public class CertValidationPolicyManager
    {
        /// <summary>
        /// Built when the class is first used, so getInstance needs no lock.
        /// </summary>
        private static readonly CertValidationPolicyManager instance = new CertValidationPolicyManager();

        public static CertValidationPolicyManager getInstance()
        {
            return instance;
        }

        public ValidationPolicy getValidationPolicy()
        {
            // readValidationPolicy is called again on every call; this class keeps no policy
            // between calls.
            return PolicyReader.readValidationPolicy(SampleBase.ROOT_DIR + "/config/certval-policy-test.xml");
        }
    }
}
