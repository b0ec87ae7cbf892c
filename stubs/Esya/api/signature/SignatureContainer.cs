// Stand-in for the signing SDK (see README): a PDF with its signatures (PAdES), signed and checked
// through iTextSharp.LGPLv2.Core and SignedCms.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.text.pdf;
using tr.gov.tubitak.uekae.esya.api.asn.x509;

namespace tr.gov.tubitak.uekae.esya.api.signature
{
    public class SignatureContainer
    {
        // Room kept in the PDF for the CMS signature.
        private const int IMZA_BOYUTU = 16384;
        private byte[] mPdf;

        internal SignatureContainer(byte[] aPdf)
        {
            mPdf = aPdf;
        }

        public Signature createSignature(ECertificate aCertificate)
        {
            return new Signature(this, aCertificate);
        }

        public void write(Stream aStream)
        {
            aStream.Write(mPdf, 0, mPdf.Length);
        }

        internal void imzala(X509Certificate2 aAnahtar, DateTime aZaman)
        {
            PdfReader okuyucu = new PdfReader(mPdf);
            MemoryStream cikti = new MemoryStream();
            PdfStamper damga = PdfStamper.CreateSignature(okuyucu, cikti, '\0', null, true);
            PdfSignatureAppearance gorunum = damga.SignatureAppearance;
            gorunum.SignDate = aZaman;
            gorunum.CryptoDictionary = new PdfSignature(PdfName.AdobePpklite, PdfName.AdbePkcs7Detached)
            {
                Date = new PdfDate(aZaman),
                Name = aAnahtar.GetNameInfo(X509NameType.SimpleName, false)
            };
            System.util.NullValueDictionary<PdfName, int> ayrilan = new System.util.NullValueDictionary<PdfName, int>();
            ayrilan[PdfName.Contents] = IMZA_BOYUTU * 2 + 2;
            gorunum.PreClose(ayrilan);

            MemoryStream imzalanan = new MemoryStream();
            Stream aralik = gorunum.RangeStream;
            byte[] tampon = new byte[8192];
            int okunan;
            while ((okunan = aralik.Read(tampon, 0, tampon.Length)) > 0)
                imzalanan.Write(tampon, 0, okunan);
            SignedCms cms = new SignedCms(new ContentInfo(imzalanan.ToArray()), true);
            CmsSigner imzaci = new CmsSigner(aAnahtar) { IncludeOption = X509IncludeOption.EndCertOnly, DigestAlgorithm = new Oid("2.16.840.1.101.3.4.2.1") };
            imzaci.SignedAttributes.Add(new Pkcs9SigningTime(aZaman));
            cms.ComputeSignature(imzaci, false);

            byte[] icerik = new byte[IMZA_BOYUTU];
            Array.Copy(cms.Encode(), icerik, cms.Encode().Length);
            PdfDictionary guncelleme = new PdfDictionary();
            guncelleme.Put(PdfName.Contents, new PdfString(icerik).SetHexWriting(true));
            gorunum.Close(guncelleme);
            mPdf = cikti.ToArray();
        }

        public ContainerValidationResult verifyAll()
        {
            AcroFields alanlar = new PdfReader(mPdf).AcroFields;
            if (alanlar.GetSignatureNames().Count == 0)
                return new ContainerValidationResult(ContainerValidationResultType.NO_SIGNATURE);
            foreach (string ad in alanlar.GetSignatureNames())
            {
                if (!alanlar.VerifySignature(ad).Verify())
                    return new ContainerValidationResult(ContainerValidationResultType.CONTAINS_INVALID);
            }
            return new ContainerValidationResult(ContainerValidationResultType.ALL_VALID);
        }
    }
}
