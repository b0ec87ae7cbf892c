// Stand-in for the signing SDK (see README): a certificate is VALID when its chain ends at a root
// that the policy trusts and every certificate of the chain is within its validity at the base time.
// Revocation is not checked.
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.check.certificate;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.policy;

namespace tr.gov.tubitak.uekae.esya.api.certificate.validation
{
    public class CertificateValidation
    {
        public static ValidationSystem createValidationSystem(ValidationPolicy aPolicy)
        {
            return new ValidationSystem(aPolicy);
        }

        public static CertificateStatusInfo validateCertificate(ValidationSystem aSystem, ECertificate aCertificate)
        {
            X509Chain zincir = new X509Chain();
            zincir.ChainPolicy.ExtraStore.AddRange(aSystem.Policy.GuvenilirKokler.ToArray());
            zincir.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            zincir.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority | X509VerificationFlags.IgnoreNotTimeValid;
            zincir.Build(aCertificate.asX509());
            X509Certificate2[] sertifikalar = zincir.ChainElements.Cast<X509ChainElement>().Select(e => e.Certificate).ToArray();
            string kontroller = "Zincir: " + string.Join(" <- ", sertifikalar.Select(s => s.Subject));

            CertificateStatus durum = CertificateStatus.VALID;
            if (zincir.ChainElements.Cast<X509ChainElement>().Any(e => e.ChainElementStatus.Any(s => s.Status == X509ChainStatusFlags.NotSignatureValid))
                || !aSystem.Policy.GuvenilirKokler.Any(k => k.Thumbprint == sertifikalar.Last().Thumbprint))
                durum = CertificateStatus.NO_TRUSTED_CERT_FOUND;
            else if (sertifikalar.Any(s => s.NotBefore.ToUniversalTime() > aSystem.BaseValidationTime || s.NotAfter.ToUniversalTime() < aSystem.BaseValidationTime))
                durum = CertificateStatus.CERTIFICATE_EXPIRED;
            return new CertificateStatusInfo(durum, kontroller, aCertificate + ": " + durum.textAl());
        }
    }
}
