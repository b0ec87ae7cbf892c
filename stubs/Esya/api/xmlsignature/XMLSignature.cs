// Stand-in for the signing SDK (see README): an enveloping XML signature made with SignedXml.
// Its ds:Object elements are, in order, the signed properties (the signing time) and then each
// added document as text; every object is signed by a reference to its Id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.common.crypto;
using tr.gov.tubitak.uekae.esya.api.signature;
using tr.gov.tubitak.uekae.esya.api.xmlsignature.document;
using tr.gov.tubitak.uekae.esya.api.xmlsignature.model;

namespace tr.gov.tubitak.uekae.esya.api.xmlsignature
{
    public class XMLSignature
    {
        private const string XADES = "http://uri.etsi.org/01903/v1.3.2#";
        private readonly Context mContext;
        private readonly List<string> mBelgeler = new List<string>();
        private XmlDocument mBelge = new XmlDocument { PreserveWhitespace = true };

        public XMLSignature(Context aContext)
        {
            mContext = aContext;
        }

        public DateTime? SigningTime { get; set; }

        public ECertificate SigningCertificate { get; private set; }

        public SignatureMethod SignatureMethod { get; } = new SignatureMethod(SignedXml.XmlDsigRSASHA256Url);

        public SignatureType SignatureType
        {
            // Always ES_BES in this stub, whatever was signed or parsed; the SDK reports the
            // signature's actual type.
            get { return SignatureType.ES_BES; }
        }

        public XmlDocument Document
        {
            get { return mBelge; }
        }

        public void addDocument(InMemoryDocument aDocument)
        {
            mBelgeler.Add(Encoding.UTF8.GetString(aDocument.Data));
        }

        public void addDocument(string aUri, string aMimeType, bool aIncludeContent)
        {
            // Detached references are refused here; the SDK signs a document by reference when
            // aIncludeContent is false.
            if (!aIncludeContent)
                throw new NotSupportedException("Yalnız içeriği imzaya katılan belgeler imzalanabilir");
            mBelgeler.Add(File.ReadAllText(Path.Combine(mContext.BaseDir, aUri), Encoding.UTF8));
        }

        public void addKeyInfo(ECertificate aCertificate)
        {
            SigningCertificate = aCertificate;
        }

        public void sign(BaseSigner aSigner)
        {
            X509Certificate2 anahtar = aSigner.anahtarliSertifika();
            SigningCertificate = SigningCertificate ?? new ECertificate(anahtar.RawData);
            XmlDocument belge = new XmlDocument { PreserveWhitespace = true };
            SignedXml imza = new SignedXml(belge) { SigningKey = anahtar.PrivateKey };
            imza.SignedInfo.SignatureMethod = SignatureMethod.Uri;

            XmlElement ozellikler = belge.CreateElement("xades", "QualifyingProperties", XADES);
            if (SigningTime.HasValue)
                ozellikler.AppendChild(belge.CreateElement("xades", "SigningTime", XADES)).InnerText = XmlConvert.ToString(SigningTime.Value, XmlDateTimeSerializationMode.RoundtripKind);
            nesneEkle(imza, belge, "SignedProperties", ozellikler);
            for (int i = 0; i < mBelgeler.Count; i++)
                nesneEkle(imza, belge, "Document-" + (i + 1), belge.CreateTextNode(mBelgeler[i]));

            imza.KeyInfo = new KeyInfo();
            imza.KeyInfo.AddClause(new KeyInfoX509Data(SigningCertificate.asX509()));
            imza.ComputeSignature();
            belge.AppendChild(belge.CreateXmlDeclaration("1.0", "UTF-8", null));
            belge.AppendChild(belge.ImportNode(imza.GetXml(), true));
            mBelge = belge;
        }

        private static void nesneEkle(SignedXml aImza, XmlDocument aBelge, string aId, XmlNode aIcerik)
        {
            XmlElement kap = aBelge.CreateElement("kap");
            kap.AppendChild(aIcerik);
            aImza.AddObject(new DataObject { Id = aId, Data = kap.ChildNodes });
            aImza.AddReference(new Reference("#" + aId) { DigestMethod = SignedXml.XmlDsigSHA256Url });
        }

        public void write(Stream aStream)
        {
            byte[] yazi = new UTF8Encoding(false).GetBytes(mBelge.OuterXml);
            aStream.Write(yazi, 0, yazi.Length);
        }

        public static XMLSignature parse(FileDocument aDocument, Context aContext)
        {
            XMLSignature imza = new XMLSignature(aContext);
            try
            {
                imza.mBelge.Load(aDocument.File.FullName);
            }
            catch (XmlException e)
            {
                throw new XMLSignatureException("İmza okunamadı: " + e.Message);
            }
            XmlElement sertifika = imza.eleman("X509Certificate", SignedXml.XmlDsigNamespaceUrl);
            if (imza.eleman("Signature", SignedXml.XmlDsigNamespaceUrl) == null || sertifika == null)
                throw new XMLSignatureException("Belgede imzalayan sertifikası olan bir imza yok");
            imza.SigningCertificate = new ECertificate(Convert.FromBase64String(sertifika.InnerText));
            XmlElement zaman = imza.eleman("SigningTime", XADES);
            if (zaman != null)
                imza.SigningTime = XmlConvert.ToDateTime(zaman.InnerText, XmlDateTimeSerializationMode.RoundtripKind);
            return imza;
        }

        public ValidationResult verify()
        {
            SignedXml imza = new SignedXml(mBelge);
            imza.LoadXml(eleman("Signature", SignedXml.XmlDsigNamespaceUrl));
            // Only the signature value and the digests are checked here, with verifySignatureOnly
            // set to true, so no certificate chain or revocation check is made, unlike the SDK's
            // verify.
            if (imza.CheckSignature(SigningCertificate.asX509(), true))
                return new ValidationResult(ValidationResultType.VALID, "İmza doğrulandı", "İmza değeri ve özetler doğru");
            return new ValidationResult(ValidationResultType.INVALID, "İmza doğrulanamadı", "İmza değeri ya da özetlerden biri tutmuyor");
        }

        public object getObject(int aIndex)
        {
            return new BaseElement(mBelge.GetElementsByTagName("Object", SignedXml.XmlDsigNamespaceUrl).Cast<XmlElement>().ElementAt(aIndex));
        }

        private XmlElement eleman(string aAd, string aNamespace)
        {
            return mBelge.GetElementsByTagName(aAd, aNamespace).Cast<XmlElement>().FirstOrDefault();
        }
    }
}
