using System;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.certificate.validation;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.check.certificate;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.policy;
using tr.gov.tubitak.uekae.esya.api.xmlsignature.example.utils;

namespace tr.gov.tubitak.uekae.esya.api.xmlsignature.example.validation
{
    public class CertValidation : SampleBase
    {
        /// <summary>
        /// Validates certificate with given implementation of ValidationSystem, which contains ValidationPolicy, CertificateVerifier and RevocationVerifier.
        /// </summary>
        /// <returns>returns whether validation is succeeded or not, certificate path validation results about each certificate in path and gathered evidences about the path validation</returns>
        public static bool validateCertificate(ECertificate certificate)
        {
            try
            {
                ValidationPolicy policy;

                // The policy file is resolved under the ROOT_DIR inherited from SampleBase and
                // must exist at that relative path.
                String policyFilePath = ROOT_DIR + "/config/certval-policy-test.xml";

                //Form policy
                policy = PolicyReader.readValidationPolicy(policyFilePath);

                //Create related validation system with the policy
                ValidationSystem fixedValidationSystem = CertificateValidation.createValidationSystem(policy);

                // Validate the certificate
                fixedValidationSystem.setBaseValidationTime(DateTime.UtcNow);
                // The base validation time is the current UTC time, so repeated calls can give
                // different results as certificates expire or get revoked.
                CertificateStatusInfo status = CertificateValidation.validateCertificate(
                        fixedValidationSystem, certificate);


                // Only VALID counts as success; every other status returns false.
                if (status.getCertificateStatus() != CertificateStatus.VALID)
                    return false;

                return status.getCertificateStatus() == CertificateStatus.VALID;

            }
            catch (Exception ex)
            {
                // Any failure, including an unreadable policy file, is thrown wrapped around the
                // original exception. Errors never come back as false.
                throw new Exception("An error occured while validating certificate", ex);
            }
        }
    }
}
