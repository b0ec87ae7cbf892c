/*
 * Signs and verifies PAdES PDF documents with a smart card and keeps session state in static
 * fields. Callers store a PIN with SetPin, list the card's signing certificates by common name
 * with GetSertifika, and choose one by name with SetSertifika, which records its list index in
 * sert. SetVeri then takes the certificate at that index, signs through PdfImzala, and leaves the
 * signed bytes in bytesSent. GetSertifika also writes its name list to bytesSent. The ES_T and
 * ES_A instance methods ignore sert, add time stamps from a given server, and validate checks
 * every signature in a document.
 */
using System;
using System.Collections.Generic;
using System.IO;

using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.common.crypto;
using tr.gov.tubitak.uekae.esya.api.signature;
using tr.gov.tubitak.uekae.esya.api.signature.config;
using tr.gov.tubitak.uekae.esya.api.cmssignature.example.util;

using tr.gov.tubitak.uekae.esya.api.crypto.alg;

using tr.gov.tubitak.uekae.esya.api.cades.example.testconstants;

using WebSockets.Models;

using TALRITEC;

namespace EllaTo
{
    class pdfimzala
    {
    
        //Params
        public static String PIN_SMARTCARD = "";

        /// <summary>
        /// Holds the caller's latest output: the UTF-8 name list from GetSertifika or the signed
        /// PDF from SetVeri, whichever ran last.
        /// </summary>
        public static byte[] bytesSent = null;           
        public static List<byte[]> sertifikalarb = new List<byte[]>();

        /// <summary>
        /// Index of the chosen certificate in the card's list: -1 before any choice, -2 after a
        /// name that matched nothing, and 0 or more after a match.
        /// </summary>
        public static int sert = -1;

        public static void SetPin(String pinx)
        {                
            try
            {
                // The first eight characters are a command prefix, so "set pin 1234" stores
                // "1234". Input that is null or shorter than eight characters throws, is caught,
                // and leaves the previous PIN in place.
                PIN_SMARTCARD = pinx.Substring(8, pinx.Length - 8);                
                Console.WriteLine("Pin Set Edildi");
            }
            catch
            {
                Console.WriteLine("Geçersiz Pin");
            }
        }
        public static EllaToResult GetSertifika() {
            EllaToResult imzaResult = new EllaToResult();

            try
            { 
            String yazi = "";
            // SetSertifika and SetVeri request the list with the same qc flag, so an index found
            // by name refers to the same list when signing.
            bool qc = TestConstants.getCheckQCStatement();
            List<byte[]> certs = SmartCardManager.getInstance().getSignatureCertificate2(qc, !qc);
                foreach (byte[] data in certs)
                {
                    ECertificate cert = new ECertificate(data);
                    BaseSigner signer = SmartCardManager.getInstance().getBasicSmartCard().getSigner(cert, "");
                    // Names are joined with a trailing separator: certificates named A and B give
                    // "A;B;".
                    yazi += cert.getSubject().getCommonNameAttribute().ToString() + ";";
                }
                bytesSent = System.Text.Encoding.UTF8.GetBytes(yazi);


                imzaResult.ResultData = yazi;
                imzaResult.ResultMesaj = "Sertifikalar Başarı ile Listelendi";
                imzaResult.ResultType = ImzaEnums.ResultStatus.Basarili;
            }
            catch (Exception ex)
            {
                    // On failure bytesSent keeps its previous value, and only the result carries
                    // the error.
                    imzaResult.ResultData = "";
                imzaResult.ResultMesaj = "Sertifika Alınırken Hata Oluştu Litfen Cihazınızı Kontrol Ediniz! Dönen Hata Mesajı :" + ex.Message;
                imzaResult.ResultType = ImzaEnums.ResultStatus.Hatali;
                return imzaResult;
            }            
            return imzaResult;
        }
        public static String SetSertifika(String veri) {


            // Removing line breaks, NUL characters and the command prefix leaves the bare name, so
            // "set sertifika Test Kart\r\n" becomes "Test Kart". Replace with null removes every
            // occurrence, including any inside the name itself.
            veri = veri.Replace("\n",null);
            veri = veri.Replace("\0", null);
            veri = veri.Replace("\r", null);
            veri = veri.Replace("set sertifika ", null);

            String yazi = "";
            int numSert = 0;            
            int bulundu = 0;

            bool qc = TestConstants.getCheckQCStatement();
            List<byte[]> certs = SmartCardManager.getInstance().getSignatureCertificate2(qc, !qc);
            foreach (byte[] data in certs)
            {
                ECertificate cert = new ECertificate(data);
                String name = cert.getSubject().getCommonNameAttribute().ToString();

                // The match is exact and case-sensitive, and the first certificate with that
                // common name wins; numSert counts positions in the same list that SetVeri
                // indexes.
                if (veri == name) {
                    sert = numSert;
                    yazi = "Sertifika Bilgisi Set Edildi:" + veri.Replace("set sertifika ", null);
                    bulundu = 1;                    
                    break;
                }
                numSert++;
            }

            if (bulundu == 0) {
                yazi = "Sertifika Bilgisi Bulunamadı:" + veri.Replace("set sertifika ", null);
                // With -2, SetVeri can still sign when it is given a certificate directly, but the
                // index lookup it does for a null certificate throws.
                sert = -2;
            
            }


            return yazi;
        }
        /// <summary>
        /// Reads the PDF as a PAdES container, signs it with PIN_SMARTCARD and the certificate the
        /// card manager returns for (true, false), and upgrades the signature to ES_T. The time
        /// stamp server at Host is used with User, Pass and the digest algorithm algx.
        /// </summary>
        public byte[] PdfImzala_ES_T(byte[] dosyaData,String User,String Pass,String Host,DigestAlg algx)
        {
            Config config = new Config();
            Context context = new Context();


            TimestampConfig tc1 = new TimestampConfig(Host, User, Pass, algx);
            config.setTimestampConfig(tc1);
            context.setConfig(config);




            System.IO.Stream stream = new MemoryStream(dosyaData);
            SignatureContainer container = SignatureFactory.readContainer(SignatureFormat.PAdES, stream, context);

            // Get certificate from card
            ECertificate signingCert = SmartCardManager.getInstance().getSignatureCertificate(true, false);

            // Get signer with pin
            BaseSigner signer = SmartCardManager.getInstance().getSigner(PIN_SMARTCARD, signingCert);
            // Create signature from container for signingCert
            Signature signature = container.createSignature(signingCert);

            // Set signing time
            signature.setSigningTime(DateTime.Now);

            // Sign document
            signature.sign(signer);

            // The time stamp from the configured server makes it ES_T.
            signature.upgrade(SignatureType.ES_T);

            // Write to stream
            MemoryStream imzali = new MemoryStream();
            container.write(imzali);


            //Byte array sonucu cevirici
            return imzali.ToArray();

        }



        /// <summary>
        /// Same steps and time stamp settings as PdfImzala_ES_T; only the upgrade target differs,
        /// which here is ES_A.
        /// </summary>
        public byte[] PdfImzala_ES_A(byte[] dosyaData, String User, String Pass, String Host, DigestAlg algx)
        {
            Config config = new Config();
            Context context = new Context();


            TimestampConfig tc1 = new TimestampConfig(Host, User, Pass, algx);
            config.setTimestampConfig(tc1);
            context.setConfig(config);




            System.IO.Stream stream = new MemoryStream(dosyaData);
            SignatureContainer container = SignatureFactory.readContainer(SignatureFormat.PAdES, stream, context);

            // Get certificate from card
            ECertificate signingCert = SmartCardManager.getInstance().getSignatureCertificate(true, false);

            // Get signer with pin
            BaseSigner signer = SmartCardManager.getInstance().getSigner(PIN_SMARTCARD, signingCert);
            // Create signature from container for signingCert
            Signature signature = container.createSignature(signingCert);

            // Set signing time
            signature.setSigningTime(DateTime.Now);

            // Sign document
            signature.sign(signer);

            signature.upgrade(SignatureType.ES_A);

            // Write to stream
            MemoryStream imzali = new MemoryStream();
            // The whole container is written, so the returned bytes are the full PDF with its new
            // signature, not the signature alone.
            container.write(imzali);


            //Byte array sonucu cevirici
            return imzali.ToArray();

        }



        /// <summary>
        /// The returned EllaToResult is filled in only by the catch. On success the signed bytes
        /// are left in bytesSent, not in the result.
        /// </summary>
        public static EllaToResult SetVeri(byte[] byts, ECertificate es)
        {
            EllaToResult imzaResult = new EllaToResult();
            try {


                // When no certificate is passed in, the one at index sert in the card's list (the
                // same qc rule) is used; a sert below 0 has none, and the catch reports it.
                bool qc = TestConstants.getCheckQCStatement();
                // Get document to be signed
                
                if (es == null)
                {
                    es = new ECertificate(SmartCardManager.getInstance().getSignatureCertificate2(qc, !qc)[sert]);
                }

                // Signing needs both a PIN other than "0" and a sert other than -1. Otherwise
                // PIN_SMARTCARD becomes "0", and later calls keep skipping until SetPin stores a
                // new PIN.
                if (PIN_SMARTCARD != "0" && sert != -1)
                {
                    bytesSent = PdfImzala(byts, es);
                }
                else
                {
                    PIN_SMARTCARD = "0";
                }
        }
            catch (Exception ex)
            {
                imzaResult.ResultData = "SertifikaHataMesajı";
                imzaResult.ResultMesaj = "Sertifika Alınırken Hata Oluştu Litfen Cihazınızı Kontrol Ediniz! Dönen Hata Mesajı :" + ex.Message;
                imzaResult.ResultType = ImzaEnums.ResultStatus.Hatali;
            }
            return imzaResult;
        }


        /// <summary>
        /// Uses a plain Context, so no time stamp is configured and no upgrade follows; the signing
        /// time comes from the local clock.
        /// </summary>
        public static byte[] PdfImzala(byte[] dosyaData, ECertificate signingCert)
        {

            System.IO.Stream stream = new MemoryStream(dosyaData);            
            SignatureContainer container = SignatureFactory.readContainer(SignatureFormat.PAdES, stream, new Context());                    
        


            // Get signer with pin
            BaseSigner signer = SmartCardManager.getInstance().getSigner(PIN_SMARTCARD, signingCert);
            // Create signature from container for signingCert
            Signature signature = container.createSignature(signingCert);
            // Set signing time
            signature.setSigningTime(DateTime.Now);

            // Sign document
            signature.sign(signer);

            // Write to stream
            MemoryStream imzali = new MemoryStream();
            container.write(imzali);


            //Byte array sonucu cevirici
            byte[] sonucData = imzali.ToArray();
            

            return sonucData;
        }
        /// <summary>
        /// Copies from the stream's current position to its end in 16 KiB chunks. For example, a 40
        /// KiB stream may arrive as 16, 16 and 8 KiB until Read returns 0.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Verifies all signatures in the PAdES document and reports the outcome only as text in
        /// ResultMesaj: "True" when all are valid and "False" otherwise. ResultData and ResultType
        /// keep their initial values.
        /// </summary>
        public static EllaToResult validate(byte[] dosyaData)
        {          
          
            System.IO.Stream stream = new MemoryStream(dosyaData);
            SignatureContainer container = SignatureFactory.readContainer(SignatureFormat.PAdES, stream, new Context());        
            
            // Verify
            ContainerValidationResult containerValidationResult = container.verifyAll();
            EllaToResult sonuc = new EllaToResult();
            sonuc.ResultMesaj = (containerValidationResult.getResultType() == ContainerValidationResultType.ALL_VALID).ToString();

            return sonuc;
        }
    
    }
}
