// Stand-in for the signing SDK (see README): reads a policy file, whose trusted-certificate
// elements hold the trusted roots as base64 DER.
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace tr.gov.tubitak.uekae.esya.api.certificate.validation.policy
{
    public class PolicyReader
    {
        public static ValidationPolicy readValidationPolicy(string aPolicyFile)
        {
            XmlDocument belge = new XmlDocument();
            belge.Load(aPolicyFile);
            ValidationPolicy policy = new ValidationPolicy();
            foreach (XmlNode kok in belge.GetElementsByTagName("trusted-certificate"))
                policy.GuvenilirKokler.Add(new X509Certificate2(Convert.FromBase64String(kok.InnerText.Trim())));
            return policy;
        }
    }
}
