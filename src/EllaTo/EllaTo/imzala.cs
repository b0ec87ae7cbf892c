/*
 * Wraps a smart-card signing library behind static methods that list readers and certificates,
 * check a PIN or identity number, and produce XML signatures. State is shared through static
 * fields: SetPin fills pin, SetSertifika stores the chosen certificate's list position in sert,
 * and SetVeri reads both to sign bytes, leaving the output in bytesSent. SetVeri signs only once
 * pin has left "0" and sert has left -1, and each new call overwrites what the previous one left.
 * Results come back as an EllaToResult, a hand-built JSON string or raw bytes. Some methods catch
 * failures into these results, while others, such as SetSertifika and getKartBilgileri, let
 * card-access exceptions escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using imzaIslemleri;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.cmssignature;
using tr.gov.tubitak.uekae.esya.api.common.crypto;
using tr.gov.tubitak.uekae.esya.api.cmssignature.attribute;
using tr.gov.tubitak.uekae.esya.api.cades.example.testconstants;
using tr.gov.tubitak.uekae.esya.api.smartcard.pkcs11;
using tr.gov.tubitak.uekae.esya.api.infra.tlserror;
using tr.gov.tubitak.uekae.esya.api.cmssignature.example.util;
using System.Net.Sockets;
using Newtonsoft.Json;
using System.IO;
using tr.gov.tubitak.uekae.esya.api.xmlsignature.document;
using tr.gov.tubitak.uekae.esya.api.asn.xades;
using tr.gov.tubitak.uekae.esya.api.xmlsignature.util;
using tr.gov.tubitak.uekae.esya.api.xmlsignature.config;
using tr.gov.tubitak.uekae.esya.api.xmlsignature;
using System.Reflection;
using tr.gov.tubitak.uekae.esya.api.common.util;
using WebSockets;
using WebSockets.Models;
using static EllaTo.ImzaEnums;

namespace EllaTo
{
    public class imzala
    {
        /// <summary>
        /// Writes a string to an open network stream as ASCII, so characters outside ASCII are sent
        /// as '?'. Any write error is printed instead of thrown.
        /// </summary>
        class SocketHelper
        {
            byte[] bytesSent;
            public void processMsg(string sondata, NetworkStream streamx)
            {
                try
                {
                    bytesSent = Encoding.ASCII.GetBytes(sondata);
                    streamx.Write(bytesSent, 0, bytesSent.Length);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }
        /// <summary>
        /// Holds the PIN for the next SetVeri call; "0" means none is set, and SetVeri resets it to
        /// "0" when it skips signing.
        /// </summary>
        public static string pin = "0";
        public static string imzalanacakveri = "";
        /// <summary>
        /// Buffer that SetPin replaces with a fresh 256-byte array when the PIN text cannot be cut.
        /// </summary>
        public static byte[] bytes = new byte[256];
        /// <summary>
        /// Position of the chosen certificate in the list from getSignatureCertificate2: -1 before
        /// any choice, -2 after SetSertifika found no match, otherwise 0 or above.
        /// </summary>
        public static int sert = -1;
        public static List<byte[]> sertifikalarb = new List<byte[]>();
        /// <summary>
        /// Receives the output of the last GetSertifika call (the UTF-8 name list) or successful
        /// SetVeri signing (the signed XML).
        /// </summary>
        public static byte[] bytesSent;
        /// <summary>
        /// Drops the first 8 characters of the incoming text and keeps the rest as the PIN, so a
        /// 12-character input leaves its last 4. Input shorter than 8 characters, or null, throws
        /// inside the try and leaves pin unchanged.
        /// </summary>
        public static void SetPin(string pinx)
        {
            try
            {
                pin = pinx.Substring(8, pinx.Length - 8);
                Console.WriteLine("Pin Set Edildi");
            }
            catch
            {
                Console.WriteLine("Geçersiz Pin");
                bytes = new byte[256];
            }
        }
        /// <summary>
        /// Lists the common names of the signing certificates as one string, each followed by ';'
        /// (two certificates give "A;B;"), and also stores its UTF-8 bytes in bytesSent. An empty
        /// certificate list still counts as success, with empty data.
        /// </summary>
        public static EllaToResult GetSertifika(decimal? terminal_index = -1)
        {
            EllaToResult SonucuDondur = new EllaToResult();
            // getInstance is outside the try, so a failure to reach the card manager throws to the
            // caller instead of becoming a Hatali result.
            SmartCardManager cm = SmartCardManager.getInstance();
            try
            {
                string msg = "";
                // The same flag pair is passed in every certificate lookup here, so a position
                // found by SetSertifika indexes the same list in SetVeri as long as the cards
                // present do not change.
                Boolean signFlag = TestConstants.getCheckQCStatement();
                List<byte[]> certList = cm.getSignatureCertificate2(signFlag, !signFlag);
                foreach (byte[] cert in certList)
                {
                    ECertificate sertifika = new ECertificate(cert);
                    BaseSigner signer = cm.getBasicSmartCard().getSigner(sertifika, "");
                    msg += (sertifika.getSubject().getCommonNameAttribute().ToString() + ";");
                }
                bytesSent = Encoding.UTF8.GetBytes(msg);
                SonucuDondur.ResultData = msg;
                SonucuDondur.ResultMesaj = "Sertifikalar Başarı ile Listelendi";
                SonucuDondur.ResultType = ResultStatus.Basarili;
                return SonucuDondur;
            }
            catch (System.Exception ex)
            {
                SonucuDondur.ResultData = "";
                SonucuDondur.ResultMesaj = "Sertifika Alınırken Hata Oluştu Litfen Cihazınızı Kontrol Ediniz! Dönen Hata Mesajı :" + ex.ToString();
                SonucuDondur.ResultType = ResultStatus.Hatali;
                return SonucuDondur;
            }
        }
        /// <summary>
        /// Strips line breaks, NUL characters and the "set sertifika " command text, then looks for
        /// a certificate whose common name equals what is left; "set sertifika ABC\r\n" becomes
        /// "ABC". The match's list position goes into sert, or -2 when none matches, and a message
        /// naming the searched text is returned.
        /// </summary>
        public static string SetSertifika(string veri)
        {
            veri = veri.Replace("\n", null);
            veri = veri.Replace("\0", null);
            veri = veri.Replace("\r", null);
            veri = veri.Replace("set sertifika ", null);
            string yazi = "";
            int numSert = 0;
            int bulundu = 0;

            Boolean signFlag = TestConstants.getCheckQCStatement();
            // Exceptions from the card lookup are not caught here and reach the caller.
            List<byte[]> certList = SmartCardManager.getInstance().getSignatureCertificate2(signFlag, !signFlag);
            foreach (byte[] cert in certList)
            {
                ECertificate sertifika = new ECertificate(cert);
                String name = sertifika.getSubject().getCommonNameAttribute().ToString();
                // The comparison is exact and case-sensitive, and the break makes the first match
                // win.
                if (veri == name)
                {
                    sert = numSert;
                    yazi = "Sertifika Bilgisi Set Edildi:" + veri.Replace("set sertifika ", null);
                    bulundu = 1;
                    break;
                }
                numSert++;
            }
            if (bulundu == 0)
            {
                yazi = "Sertifika Bilgisi Bulunamadı:" + veri.Replace("set sertifika ", null);
                sert = -2;
            }
            return yazi;
        }
        /// <summary>
        /// Signs byts with the given certificate, or with the one at position sert, using the
        /// stored pin, and keeps the signature in bytesSent. On success the returned result stays
        /// as newly constructed. Any failure fills it as Hatali with the exception text.
        /// </summary>
        public static EllaToResult SetVeri(byte[] byts, ECertificate es)
        {
            EllaToResult SonucuDondur = new EllaToResult();
            try
            {
                Boolean signFlag = TestConstants.getCheckQCStatement();
                // Without a certificate from the caller, the one chosen by index in sert is used;
                // a sert below 0 (none chosen, or -2 for a failed lookup) has no certificate, so
                // the catch reports it and nothing is signed.
                if (es == null)
                {
                    es = new ECertificate(SmartCardManager.getInstance().getSignatureCertificate2(signFlag, !signFlag)[sert]);
                }
                // Signing needs both a PIN and a certificate choice. Otherwise nothing is signed,
                // pin goes back to "0", and bytesSent keeps whatever the previous call left.
                if (pin != "0" && sert != -1)
                {
                    bytesSent = eReceteImzalaByte(byts, pin, es);
                }
                else { pin = "0"; }
            }
            catch (System.Exception ex)
            {
                // ResultData holds a fixed marker text, while the exception details go in
                // ResultMesaj.
                SonucuDondur.ResultData = "SertifikaHataMesajı";
                SonucuDondur.ResultMesaj = "Sertifika Alınırken Hata Oluştu Litfen Cihazınızı Kontrol Ediniz! Dönen Hata Mesajı :" + ex.ToString();
                SonucuDondur.ResultType = ResultStatus.Hatali;
            }
            return SonucuDondur;
        }
        /// <summary>
        /// Builds an XML signature over the given bytes as an in-memory document, with the signing
        /// time set to now and the certificate added as key info, and returns the written
        /// signature. The context and config are taken from the process's current directory plus
        /// Resources\xmlsignature-config.xml, so the working directory decides where they are read
        /// from. Errors propagate to the caller; SetVeri catches them.
        /// </summary>
        public static byte[] eReceteImzalaByte(byte[] fileData, string pin, ECertificate signingCert)
        {
            var currentDirectory = Directory.GetCurrentDirectory();

            Context context = new Context(currentDirectory);

            context.Config = new Config(currentDirectory + @"\Resources\xmlsignature-config.xml");

            XMLSignature signature = new XMLSignature(context);
            signature.SigningTime = DateTime.Now;
            InMemoryDocument memDoc = new InMemoryDocument(fileData, "", null, null) { };
            signature.addDocument(memDoc);

            SmartCardManager cm = SmartCardManager.getInstance();
            BaseSigner signer = cm.getSigner(pin, signingCert);
            signature.addKeyInfo(signingCert);
            signature.sign(signer);

            var imzali = new MemoryStream();
            signature.write(imzali);

            return StreamUtil.ReadToEnd(imzali);
        }
        /// <summary>
        /// Writes the data as UTF-8 text to lisans\imzalanacak.xml beside the executing assembly
        /// and signs that file by reference, with a context and config from the same folder. It
        /// returns the signature base64-encoded twice, or null after printing the error.
        /// </summary>
        public static byte[] xmlImzala(byte[] bytesx, string pin, ECertificate sertifika)
        {
            string applRoot = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string inputFile = applRoot + @"\lisans\imzalanacak.xml";
            Byte[] bytesToSend = null;
            try
            {
                //Creating the text to be signed
                string data = System.Text.Encoding.UTF8.GetString(bytesx);
                // The file is overwritten on every call and closed before signing, so its contents
                // are flushed to disk before addDocument reads it.
                StreamWriter writer = new StreamWriter(inputFile);
                writer.Write(data);
                writer.Close();
                writer.Dispose();
                //initialize the context
                Context ctx = new Context(applRoot + @"\lisans");
                //initialize the config file
                ctx.Config = new Config(applRoot + @"\lisans\xmlsignature-config.xml");
                //create a signature and set signing time
                XMLSignature signature = new XMLSignature(ctx);
                signature.SigningTime = DateTime.Now;
                //file to sign
                signature.addDocument(inputFile, null, true);
                //get signer
                KeyOrSmartCardSignManager xmlSignManager = KeyOrSmartCardSignManager.Instance;
                // The signer comes from KeyOrSmartCardSignManager here, while eReceteImzalaByte
                // gets it from SmartCardManager.
                BaseSigner signer = xmlSignManager.getSigner(pin, sertifika);
                Helper.IsValidCertificate(sertifika);
                //add key to the signature
                signature.addKeyInfo(sertifika);
                //sign
                signature.sign(signer);
                //store the signature
                var imzali = new MemoryStream();
                signature.write(imzali);

                // The signature is encoded twice: its bytes become base64 text, and that text's
                // UTF-8 bytes are base64-encoded again. A receiver must read the result as text
                // and decode it twice to get the XML back.
                var imzalanmisBytebase64 = Convert.ToBase64String(StreamUtil.ReadToEnd(imzali));

                byte[] array1 = System.Text.Encoding.UTF8.GetBytes(imzalanmisBytebase64);
                string base64String = System.Convert.ToBase64String(array1);
                bytesToSend = System.Text.Encoding.UTF8.GetBytes(base64String);

            }
            catch (XMLSignatureException se)
            {
                Console.WriteLine(se.ToString());
            }
            catch (LoginException le)
            {
                Console.WriteLine(le.ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            // A failure of any kind returns null; its cause is written to the console.
            return bytesToSend;
        }
        /// <summary>
        /// Returns a JSON array with one object per certificate holding the full subject,
        /// SERIALNUMBER and CN.
        /// </summary>
        public static String getKartBilgileri()
        {
            Boolean signFlag = TestConstants.getCheckQCStatement();
            List<byte[]> certList = SmartCardManager.getInstance().getSignatureCertificate2(signFlag, !signFlag);
            string msg3 = "[";
            foreach (byte[] cert in certList)
            {
                ECertificate sertifika = new ECertificate(cert);
                string subject = sertifika.getSubject().stringValue();
                if (!String.IsNullOrEmpty(subject))
                {
                    // Splitting on ',' and taking whatever follows "CN=" or "SERIALNUMBER=" in
                    // each part means a later part overwrites an earlier match, and a value
                    // containing a comma is cut there. For subject "SERIALNUMBER=123,CN=AB" the
                    // object gets KimlikNo "123" and AdSoyad "AB".
                    string[] virgullap = subject.Split(',');
                    string num = "";
                    string name = "";
                    foreach (string lp in virgullap)
                    {
                        int cnIndex = lp.IndexOf("CN=");
                        int serialIndex = lp.IndexOf("SERIALNUMBER=");
                        if (cnIndex > -1) { name = lp.Substring(cnIndex + 3); }
                        if (serialIndex > -1) { num = lp.Substring(serialIndex + 13); }
                    }
                    // The separating comma is added only once the array already holds an object,
                    // and JsonConvert.ToString quotes and escapes each value. No certificates, or
                    // only empty subjects, give "[]".
                    msg3 += (msg3 == "[" ? "" : ",") + "{ \"KartBilgisi\" :" + JsonConvert.ToString(subject) + ", \"KimlikNo\":" + JsonConvert.ToString(num) + " ,\"AdSoyad\":" + JsonConvert.ToString(name) + "}";
                }
            }
            msg3 += "]";
            return msg3;
        }
        /// <summary>
        /// Returns the 11 characters following "SERIALNUMBER=" in the certificate's text form. If
        /// that label is missing, IndexOf gives -1 and the cut starts at position 12. A string too
        /// short for the cut throws, and the exception text itself is returned as the value.
        /// </summary>
        public static String Vendor()
        {
            string vendorr = "";
            try
            {
                Boolean signFlag = TestConstants.getCheckQCStatement();
                ECertificate sertifika = SmartCardManager.getInstance().getSignatureCertificate(signFlag, !signFlag);
                vendorr = sertifika.ToString().Substring(sertifika.ToString().IndexOf("SERIALNUMBER=") + 13, 11);
            }
            catch (Exception ex)
            {
                vendorr = ex.ToString();
            }
            return vendorr;
        }
        /// <summary>
        /// Runs the same steps as Vendor and gives the same result.
        /// </summary>
        public static String Vendor2()
        {
            string vendorr = "";
            try
            {
                Boolean signFlag = TestConstants.getCheckQCStatement();
                ECertificate sertifika = SmartCardManager.getInstance().getSignatureCertificate(signFlag, !signFlag);
                vendorr = sertifika.ToString().Substring(sertifika.ToString().IndexOf("SERIALNUMBER=") + 13, 11);
            }
            catch (Exception ex)
            {
                vendorr = ex.ToString();
            }
            return vendorr;
        }
        /// <summary>
        /// Compares every certificate's SERIALNUMBER part exactly with the given number and answers
        /// with a one-element JSON array. The code is 0 when any certificate matches, 1 when
        /// certificates with non-empty subjects exist but none match, and 2 when there are none.
        /// Errors while reading the card are not caught, so they throw instead of producing code 2.
        /// </summary>
        public static String CheckCardFromTcNo(String TcKimlikNo)
        {
            string Sonuc = "";
            Boolean signFlag = TestConstants.getCheckQCStatement();
            List<byte[]> certList = SmartCardManager.getInstance().getSignatureCertificate2(signFlag, !signFlag);
            Boolean kartVar = false;
            int kartSayisi = 0;
            foreach (byte[] cert in certList)
            {
                ECertificate sertifika = new ECertificate(cert);
                string subject = sertifika.getSubject().stringValue();
                if (!String.IsNullOrEmpty(subject))
                {
                    kartSayisi++;
                    string[] virgullap = subject.Split(',');
                    string num = "";
                    foreach (string lp in virgullap)
                    {
                        int serialIndex = lp.IndexOf("SERIALNUMBER=");
                        if (serialIndex > -1)
                        {
                            num = lp.Substring(serialIndex + 13);
                            if (num == TcKimlikNo)
                            {
                                kartVar = true;
                            }
                        }
                    }
                }
            }
            // kartVar is checked first, so a single match gives code 0 even when other
            // certificates differ.
            if (kartVar == true)
            {
                Sonuc = "[{ \"SONUC_KODU\" : \"0\" , \"SONUC_MESAJI\" : \"Bu Doungle Sorgulanan TC Kimlik Numarasına Tanımlıdır.\" }]";
                return Sonuc;
            }
            else if (kartSayisi > 0 && kartVar == false)
            {
                Sonuc = "[{ \"SONUC_KODU\" : \"1\" , \"SONUC_MESAJI\" : \"Doungle, Sorgulanan TC Kimlik Numarasına Ait Değildir.\" }]";
                return Sonuc;
            }
            else
            {
                Sonuc = "[{ \"SONUC_KODU\" : \"2\" , \"SONUC_MESAJI\" : \"Doungele a Erişilemedi yada Hata Oluştu!\" }]";
                return Sonuc;
            }
        }
        /// <summary>
        /// Passes the given pin, with an empty first argument, to SCManager.CheckPin and turns the
        /// boolean into a single JSON object, not an array as in CheckCardFromTcNo. The code is "0"
        /// for a valid PIN and "-1" otherwise. The static pin field is not touched.
        /// </summary>
        public static String checkDonglePin(String pin)
        {
            string Sonuc = "";
            var kontrol = SCManager.CheckPin("", pin);
            if (kontrol)
            {
                Sonuc = "{ \"SONUC_KODU\" : \"0\" , \"SONUC_MESAJI\" : \"Giriş başarılı.\" }";
            }
            else
            {
                Sonuc = "{ \"SONUC_KODU\" : \"-1\" , \"SONUC_MESAJI\" : \"Pin geçersiz.\" }";
            }
            return Sonuc;
        }
        /// <summary>
        /// Parses the JSON from checkDonglePin back into SONUC and returns true exactly when
        /// SONUC_KODU is "0".
        /// </summary>
        public static Boolean checkDonglePinBool(String pin)
        {
            string Sonuc = checkDonglePin(pin);
            var donmussonuc = Newtonsoft.Json.JsonConvert.DeserializeObject<EllaTo.TALRITEC.SONUC>(Sonuc);
            return donmussonuc.SONUC_KODU == "0";
        }
        /// <summary>
        /// Lists the reader names from SCManager.GetTerminals, reporting an empty list as Hatali.
        /// Otherwise ResultData holds the names joined by commas and ResultObject pairs each with
        /// its position, so readers ["A","B"] give "A,B" and [{0,"A"},{1,"B"}]. Any exception, such
        /// as from a null array, becomes a Hatali result.
        /// </summary>
        public static EllaToResult GetTerminalList()
        {
            EllaToResult SonucuDondur = new EllaToResult();
            try
            {
                string[] terminals = tr.gov.tubitak.uekae.esya.api.cmssignature.example.util.SCManager.GetTerminals();
                
                if (terminals.Length < 1)
                {
                    SonucuDondur.ResultData = "";
                    SonucuDondur.ResultMesaj = "Lütfen cihazınızın hazır olduğundan emin olun!";
                    SonucuDondur.ResultType = ResultStatus.Hatali;
                }
                else
                {
                    List<TerminalListesi> setResultObject = new List<TerminalListesi>();
                    var index = 0;
                    foreach (string terminal_in_array in terminals)
                    {
                        setResultObject.Add(new TerminalListesi { index = index, terminal_name = terminal_in_array });
                        index++;
                    }
                    
                    SonucuDondur.ResultData = string.Join(",", terminals);
                    SonucuDondur.ResultMesaj = "Terminaller Başarı ile Listelendi";
                    SonucuDondur.ResultType = ResultStatus.Basarili;
                    SonucuDondur.ResultObject = setResultObject;
                    
                }
            }
            catch (System.Exception ex)
            {
                SonucuDondur.ResultData = "";
                SonucuDondur.ResultMesaj = "Terminal listesi alınırken hata Oluştu, Litfen Cihazınızı Kontrol Ediniz! Dönen Hata Mesajı :" + ex.ToString();
                SonucuDondur.ResultType = ResultStatus.Hatali;
                return SonucuDondur;
            }
            return SonucuDondur;
        }
        /// <summary>
        /// Runs the same steps as GetTerminalList and reads no certificates.
        /// </summary>
        public static EllaToResult GetTerminalListWithCerts()
        {
            EllaToResult SonucuDondur = new EllaToResult();
            try
            {
                string[] terminals = tr.gov.tubitak.uekae.esya.api.cmssignature.example.util.SCManager.GetTerminals();
                
                if (terminals.Length < 1)
                {
                    SonucuDondur.ResultData = "";
                    SonucuDondur.ResultMesaj = "Lütfen cihazınızın hazır olduğundan emin olun!";
                    SonucuDondur.ResultType = ResultStatus.Hatali;
                }
                else
                {
                    List<TerminalListesi> setResultObject = new List<TerminalListesi>();
                    var index = 0;
                    foreach (string terminal_in_array in terminals)
                    {
                        setResultObject.Add(new TerminalListesi { index = index, terminal_name = terminal_in_array });
                        index++;
                    }

                    SonucuDondur.ResultData = string.Join(",", terminals);
                    SonucuDondur.ResultMesaj = "Terminaller Başarı ile Listelendi";
                    SonucuDondur.ResultType = ResultStatus.Basarili;
                    SonucuDondur.ResultObject = setResultObject;

                }
            }
            catch (System.Exception ex)
            {
                SonucuDondur.ResultData = "";
                SonucuDondur.ResultMesaj = "Terminal listesi alınırken hata Oluştu, Litfen Cihazınızı Kontrol Ediniz! Dönen Hata Mesajı :" + ex.ToString();
                SonucuDondur.ResultType = ResultStatus.Hatali;
                return SonucuDondur;
            }
            return SonucuDondur;
        }
        /// <summary>
        /// Gives the same result shape as GetTerminalList but asks the SmartCardManager instance
        /// for the readers. That instance is fetched outside the try, so a failure there throws
        /// instead of returning Hatali.
        /// </summary>
        public static EllaToResult GetTerminalList_ex()
        {
            EllaToResult SonucuDondur = new EllaToResult();
            SmartCardManager cm = SmartCardManager.getInstance();
            try
            {
                string[] terminals = cm.GetTerminals();
               
                if (terminals.Length < 1)
                {
                    SonucuDondur.ResultData = "";
                    SonucuDondur.ResultMesaj = "Lütfen cihazınızın hazır olduğundan emin olun!";
                    SonucuDondur.ResultType = ResultStatus.Hatali;
                }
                else
                {
                    List<TerminalListesi> setResultObject = new List<TerminalListesi>();
                    var index = 0;
                    foreach (string terminal_in_array in terminals)
                    {
                        setResultObject.Add(new TerminalListesi { index = index, terminal_name = terminal_in_array });
                        index++;
                    }

                    SonucuDondur.ResultData = string.Join(",", terminals);
                    SonucuDondur.ResultMesaj = "Terminaller Başarı ile Listelendi";
                    SonucuDondur.ResultType = ResultStatus.Basarili;
                    SonucuDondur.ResultObject = setResultObject;

                }
            }
            catch (System.Exception ex)
            {
                SonucuDondur.ResultData = "";
                SonucuDondur.ResultMesaj = "Terminal listesi alınırken hata Oluştu, Litfen Cihazınızı Kontrol Ediniz! Dönen Hata Mesajı :" + ex.ToString();
                SonucuDondur.ResultType = ResultStatus.Hatali;
                return SonucuDondur;
            }
            return SonucuDondur;
        }
    }
}
