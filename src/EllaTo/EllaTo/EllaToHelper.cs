/*
 * Dispatches JSON requests for smart-card signing, signature validation and certificate listing to
 * the signing back ends, and wraps each outcome in an EllaToResult. PdfIslemGerceklestir and
 * IslemGerceklestir read the same request fields, turn the "type" text into a message type through
 * GetIslemTipi and route the request to one handler. The PDF path works through the static
 * pdfimzala class. The other path either runs an external signing tool through exeImzala or uses
 * the ESYA XML signature API. Terminal choice goes through SelectTerminal, which caches the reader
 * list in DongleStatics.Terminals for later calls, and imzaDogrula and downloadSignedData both
 * write the same signed.xml in the working directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using tr.gov.tubitak.uekae.esya.api.cmssignature;
using tr.gov.tubitak.uekae.esya.api.cmssignature.attribute;
using tr.gov.tubitak.uekae.esya.api.cmssignature.example.util;
using tr.gov.tubitak.uekae.esya.api.cmssignature.signature;
using tr.gov.tubitak.uekae.esya.api.common;
using tr.gov.tubitak.uekae.esya.api.common.crypto;
using tr.gov.tubitak.uekae.esya.api.common.util;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.certificate.validation;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.policy;
using tr.gov.tubitak.uekae.esya.api.signature;
using tr.gov.tubitak.uekae.esya.asn.cms;
using tr.gov.tubitak.uekae.esya.asn.ess;
using TALRITEC;
using TALRITEC.Models;
using WebSockets.LibraryClasess;
using WebSockets.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Text;
using System.IO;
using WebSockets;
using System.Windows.Forms;
using tr.gov.tubitak.uekae.esya.asn.util;
using tr.gov.tubitak.uekae.esya.api.xmlsignature;
using tr.gov.tubitak.uekae.esya.api.xmlsignature.config;
using tr.gov.tubitak.uekae.esya.api.xmlsignature.document;
using tr.gov.tubitak.uekae.esya.api.xmlsignature.model;
using tr.gov.tubitak.uekae.esya.api.asn.xades;

namespace EllaTo
{
    //EllaToHelper üzerinden cihaz seçimi yapılıyor.
    public class EllaToHelper
    {
        /// <summary>
        /// Matching against the exact text is case-sensitive. Any other text, null included, gives
        /// other, which neither dispatcher handles, so the caller gets back a result that carries
        /// only its RefId.
        /// </summary>
        public ImzaEnums.MesajTipi GetIslemTipi(string gelenveri)
        {
            if (gelenveri == "set pin")
                return ImzaEnums.MesajTipi.setPin;
            if (gelenveri == "imzala")
                return ImzaEnums.MesajTipi.imzala;
            if (gelenveri == "imzaDogrula")
                return ImzaEnums.MesajTipi.imzaDogrula;
            if (gelenveri == "download")
                return ImzaEnums.MesajTipi.downloadSignedData;
            if (gelenveri == "get sertifika")
                return ImzaEnums.MesajTipi.getSertifika;
            if (gelenveri == "set sertifika")
                return ImzaEnums.MesajTipi.setPin;
            return ImzaEnums.MesajTipi.other;
        }

        /// <summary>
        /// Handles PDF-oriented requests: signing and validation go to the static pdfimzala class,
        /// listing goes through getSertifikalar, and download parses the payload as a signature
        /// document. Invalid JSON makes JObject.Parse throw out of this method, since nothing here
        /// catches it.
        /// </summary>
        public static EllaToResult PdfIslemGerceklestir(string data, string method, string tc)
        {
            EllaToResult result = new EllaToResult();
            EllaToHelper helper = new EllaToHelper();
            JObject joResult = JObject.Parse(data);
            string pin = string.Empty,
            packageData = string.Empty,
            srt = string.Empty,
            encoded = string.Empty,
            refid = string.Empty,
            extension = string.Empty;
            srt = (string)joResult["sertifika"];
            pin = (string)joResult["pin"];
            packageData = (string)joResult["packageData"];
            encoded = (string)joResult["encoded"];
            refid = (string)joResult["refId"];
            extension = (string)joResult["extension"];
            result.RefId = refid;
            // Only the exact text "1" turns on Base64 decoding; "true", "01" or a missing field
            // all leave packageData treated as plain text.
            var isBase64 = (!string.IsNullOrEmpty(encoded) && encoded == "1");
            var islemTipi = helper.GetIslemTipi((string)joResult["type"]);
            switch (islemTipi)
            {
                case ImzaEnums.MesajTipi.getSertifika:
                    result = getSertifikalar();
                    break;
                case ImzaEnums.MesajTipi.imzala:
                    result = setPdfImzala(srt, pin, packageData, isBase64, extension);
                    break;
                case ImzaEnums.MesajTipi.imzaDogrula:
                    // Plain text becomes bytes through ASCII, so each non-ASCII character turns
                    // into '?'. A null payload gives zero bytes, and that length is what gets
                    // posted to the board.
                    byte[] bytes = isBase64 ? Convert.FromBase64String(packageData) : Encoding.ASCII.GetBytes(packageData ?? string.Empty);
                    ClientListener.ListenerInstance.WriteBoardMessage(bytes.Length.ToString());
                    result = pdfimzala.validate(bytes);
                    break;
                case ImzaEnums.MesajTipi.downloadSignedData:
                    result = downloadSignedDataPdf(packageData);
                    break;
            }
            return result;
        }


        /// <summary>
        /// Handles the non-PDF requests: listing goes straight to SelectTerminal with the caller's
        /// tc, signing runs the external tool through exeImzala, and validation and download work
        /// on Base64 XML signatures. Invalid JSON throws out of this method.
        /// </summary>
        public static EllaToResult IslemGerceklestir(string data, string method, string tc)
        {
            EllaToResult result = new EllaToResult();
            EllaToHelper helper = new EllaToHelper();
            JObject joResult = JObject.Parse(data);
            string pin = string.Empty,
            packageData = string.Empty,
            srt = string.Empty,
            encoded = string.Empty,
            refid = string.Empty,
            extension = string.Empty,
            modul = string.Empty;
            srt = (string)joResult["sertifika"];
            pin = (string)joResult["pin"];
            packageData = (string)joResult["packageData"];
            encoded = (string)joResult["encoded"];
            modul = (string)joResult["modul"];
            refid = (string)joResult["refId"];
            extension = (string)joResult["extension"];
            result.RefId = refid;
            var isBase64 = (!string.IsNullOrEmpty(encoded) && encoded == "1");
            var islemTipi = helper.GetIslemTipi((string)joResult["type"]);
            switch (islemTipi)
            {
                case ImzaEnums.MesajTipi.getSertifika:
                   result = getSertifikalarYeni(tc);
                    break;
                case ImzaEnums.MesajTipi.imzala:
                    // A method of "0" selects the ProUI executable; any other value, null
                    // included, selects the Java batch command.
                    if (method == "0")
                    {
                        result = exeImzala(pin, packageData, isBase64, extension, tc, true, modul);
                    }
                    else {
                        result = exeImzala(pin, packageData, isBase64, extension, tc, false, modul);
                    }
                    break;
                case ImzaEnums.MesajTipi.imzaDogrula:
                    
                    // imzaDogrula always Base64-decodes packageData, so the encoded flag plays no
                    // part for validation or download.
                    result = imzaDogrula(packageData);
                    break;
                case ImzaEnums.MesajTipi.downloadSignedData:
                    result = downloadSignedData(packageData);
                    break;
            }
            return result;
        }

        //Sertifikaları getirir
        public static EllaToResult getSertifikalar(decimal? terminal_index = -1)
        {
            // If the listing succeeds with more than one reader attached and terminal_index is
            // left at its default of -1, the call stops with code -301. Any other index only lets
            // the call through, because the listing below is not narrowed by it.
            EllaToResult result = imzala.GetTerminalList();
            if (result.ResultType == ImzaEnums.ResultStatus.Basarili && result.ResultObject != null && ((List<TerminalListesi>)(result.ResultObject)).Count > 1)
            {
                if (terminal_index == -1)
                {
                    result.ResultMesaj = "Birden fazla cihaz takılı olduğu için cihaz bilgisi göndermelisiniz!";
                    result.ResultType = ImzaEnums.ResultStatus.Hatali;
                    result.ResultData = "-301";
                    return result;
                }
            }

            try
            {
                // "-1" asks SelectTerminal for the first certificate name of every cached terminal
                // rather than one match.
                return getSertifikalarYeni("-1");
            }
            catch(Exception ex)
            {
                // Only a failure of the listing call lands here; an exception from GetTerminalList
                // above goes to the caller.
                result.ResultType = ImzaEnums.ResultStatus.Hatali;
                result.ResultMesaj = ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Signs data by handing it to an external program. It makes a timestamped work folder,
        /// writes the payload and empty output files, picks the terminal whose certificate serial
        /// equals tc and checks the PIN on that card. It then writes and runs a command file and
        /// reads the Base64 signature back. Success needs both a zero exit code and a non-empty
        /// signedB64.txt.
        /// </summary>
        public static EllaToResult exeImzala(string pin, string data, bool isFile = false, string extension = "", string tc = "", bool proui = false, string modul = "")
        {
            EllaToResult result = new EllaToResult();
            // The timestamp has one-second resolution, so two calls within the same second get the
            // same folder and command file names.
            var zaman = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            var tempFolder = "C:\\melvera\\hastane\\temp\\ExeSign\\";
            var talritecFolder = "C:\\melvera\\hastane\\forms\\e_imzaj\\ExeSign\\" + zaman;
            if (proui)
            {
                talritecFolder = tempFolder + zaman;
            }
            // Replace adapts the backslash path where the directory separator differs; on Windows
            // it leaves the path as it is.
            Directory.CreateDirectory(talritecFolder.Replace('\\', Path.DirectorySeparatorChar));
            var batFile = "C:\\melvera\\hastane\\forms\\e_imzaj\\" + zaman + ".bat";
            if (proui)
            {
                batFile = talritecFolder + "\\" + zaman + ".bat";
            }
            var errorFile = talritecFolder + "\\Error.txt";
            var sourceFile = talritecFolder + "\\source.txt";
            var signedFile = talritecFolder + "\\signed.txt";
            var signedfileb64 = talritecFolder + "\\signedB64.txt";
            File.WriteAllText(sourceFile, data);
            // The output files start empty, so a run that writes nothing is caught by the
            // empty-output check after the tool exits.
            File.WriteAllText(signedFile, "");
            File.WriteAllText(signedfileb64, "");
            File.WriteAllText(errorFile, "");
            // The PIN reaches the tool as Base64 of its UTF-8 bytes; for example "1234" becomes
            // "MTIzNA==".
            var pinb64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(pin));
            ClientListener.ListenerInstance.WriteBoardMessage("Pin B64 hazırlandı");
            // tc is compared with certificate serial numbers. "-1" returns the whole terminal list
            // instead, which is handled just below.
            result = SelectTerminal(tc);
            if (result.ResultType == ImzaEnums.ResultStatus.Hatali)
            {
                return result;
            }
            result.ResultData = "";
            // A matched call puts a single Terminal in ResultObject, but a "-1" call puts a
            // List<Terminal> there; that one is used only when it holds a single terminal.
            if (result.ResultObject is List<Terminal> terminaller)
            {
                if (terminaller.Count > 1)
                {
                    result.ResultMesaj = "Birden fazla cihaz takılı olduğu için cihaz bilgisi göndermelisiniz!";
                    result.ResultType = ImzaEnums.ResultStatus.Hatali;
                    result.ResultData = "-301";
                    return result;
                }
                // A one-entry list is unwrapped so that the code below treats it like a matched
                // terminal.
                result.ResultObject = terminaller[0];
            }
            var terminal = (Terminal)result.ResultObject;
            // The PIN is checked on the named card before any command file exists, so a wrong PIN
            // returns without launching the tool.
            var pinTest = SCManager.CheckPin(terminal.name, pin);
            ClientListener.ListenerInstance.WriteBoardMessage("Pin sonucu" + pinTest.ToString());
            if (!pinTest)
            {
                result.ResultData = "";
                result.ResultMesaj = "Girdiğiniz pin hatalı, lütfen kontrol ediniz.xx";
                result.ResultType = ImzaEnums.ResultStatus.Hatali;
                return result;
            }
            // The first line chooses 86 or 64 by searching the registry processor description for
            // "x86", and JAVA_HOME then points at the matching j8x86 or j8x64 folder. The "&" at
            // the end of each piece chains the commands, and all parameters travel as one
            // bracket-tagged argument.
            var sBat = "reg Query \"HKLM\\Hardware\\Description\\System\\CentralProcessor\\0\" | find /i \"x86\" > NUL && set OS=86 || set OS=64& " + Environment.NewLine;
            sBat += " set JAVA_HOME=C:\\melvera\\java\\j8x%OS%& " + Environment.NewLine;
            sBat += " set PATH=%JAVA_HOME%\\bin;%PATH%& " + Environment.NewLine;
            sBat += " cd C:\\melvera\\hastane\\forms\\e_imzaj\\ & ";
            sBat += "java -classpath C:\\melvera\\hastane\\forms\\e_imzaj\\ellato.jar eimza.imzala ";
            sBat += "[PARAMETERS]";
            sBat += "[CONTEXT_DIR]c:\\melvera\\hastane\\temp[/CONTEXT_DIR]";
            sBat += "[SOURCE_FILE]" + sourceFile + "[/SOURCE_FILE]";
            sBat += "[SIGNED_FILE]" + signedFile + "[/SIGNED_FILE]";
            sBat += "[SIGNED_FILE_BASE64]" + signedfileb64 + "[/SIGNED_FILE_BASE64]";
            sBat += "[KOD]" + pinb64 + "[/KOD]";
            // tc, and modul on the ProUI path, pass through BatGuvenliDeger first. The paths and
            // pinb64 go in as they are, and Base64 uses only letters, digits, "+", "/" and "=".
            sBat += "[KIMLIKNO]" + BatGuvenliDeger(tc) + "[/KIMLIKNO]";
            // Convert.ToDecimal maps true to "1" and false to "0".
            sBat += "[ISFILE]" +  Convert.ToDecimal(isFile).ToString()  + "[/ISFILE]";
            sBat += "[/PARAMETERS]";
            // The errorlevel goes into Error.txt, but the result below is decided by the process
            // exit code instead.
            sBat += " & echo %errorlevel% > " + errorFile;
            if (proui)
            {
                // This replaces the whole Java command. The ProUI executable gets the card's first
                // certificate, its serial and the terminal name directly, and the parameter block
                // is wrapped in one pair of double quotes.
                sBat = "C:\\melvera\\hastane\\forms\\e_imza\\ProUI.exe \"[PARAMETERS]";
                sBat += "[CERTIFICATE_B64]" + terminal.certificates[0].certificateByte + "[/CERTIFICATE_B64]";
                sBat += "[SERIALNUMBER]" + terminal.certificates[0].serialnumber + "[/SERIALNUMBER]";
                sBat += "[TERMINAL_NAME]" + terminal.name + "[/TERMINAL_NAME]";
                sBat += "[CONTEXT_DIR]" + talritecFolder + "[/CONTEXT_DIR]";
                sBat += "[SOURCE_FILE]" + sourceFile + "[/SOURCE_FILE]";
                sBat += "[SIGNED_FILE]" + signedFile + "[/SIGNED_FILE]";
                sBat += "[SIGNED_FILE_BASE64]" + signedfileb64 + "[/SIGNED_FILE_BASE64]";
                sBat += "[KOD]" + pinb64 + "[/KOD]";
                sBat += "[ISFILE]" + Convert.ToDecimal(isFile).ToString() + "[/ISFILE]";
                sBat += "[MODUL]" + BatGuvenliDeger(modul) + "[/MODUL]";
                sBat += "[/PARAMETERS]\"";
            }
            File.WriteAllText(batFile, sBat);
            // The command file itself is the started program, with a hidden window. WaitForExit
            // blocks this thread until it finishes and has no timeout.
            ProcessStartInfo start = new ProcessStartInfo(batFile);
            start.WindowStyle = ProcessWindowStyle.Hidden;
            using Process process = new Process();
            process.StartInfo = start;
            try
            {
                process.Start();
                process.WaitForExit();
            }
            finally
            {
                // The batch text holds the PIN, so it is removed once the tool has run.
                File.Delete(batFile.Replace('\\', Path.DirectorySeparatorChar));
            }
            if (process.ExitCode == 0)
            {
                // A zero exit code alone does not count as success; the Base64 output must also be
                // non-empty.
                var signedB64 = File.ReadAllText(signedfileb64);
                if (string.IsNullOrEmpty(signedB64))
                {
                    result.ResultData = "";
                    result.ResultMesaj = "İmzalama işlemi hata vermedi ancak imzalanan veri boş!";
                    result.ResultType = ImzaEnums.ResultStatus.Hatali;
                }
                else
                {
                    result.ResultData = signedB64;
                    result.ResultMesaj = "Veri Başarı ile İmzalandı";
                    result.ResultType = ImzaEnums.ResultStatus.Basarili;
                }
            }
            else
            {
                // Other exit codes are reported by number, so exit code 1 gives "İmzalama işlemi 1
                // çıkış kodu ile sonlandı!", and ResultData keeps the empty string set earlier.
                result.ResultMesaj = "İmzalama işlemi " + process.ExitCode + " çıkış kodu ile sonlandı!";
                result.ResultType = ImzaEnums.ResultStatus.Hatali;
                ClientListener.ListenerInstance.WriteBoardMessage(result.ResultMesaj);
            }

            return result;
        }

        /// <summary>
        /// Drops double quotes, &amp;, |, &lt;, &gt;, ^, %, carriage returns and line feeds, all of
        /// which have special meaning on a cmd line. For example "12&amp;34" becomes "1234", while
        /// null or empty input comes back unchanged.
        /// </summary>
        private static string BatGuvenliDeger(string deger)
        {
            if (string.IsNullOrEmpty(deger))
                return deger;
            return new string(deger.Where(ch => "\"&|<>^%\r\n".IndexOf(ch) < 0).ToArray());
        }

        public static EllaToResult setPdfImzala(string Sertifika, string Pin, string data, bool isFile = false, string extension = "")
        {
            // Signing goes through static pdfimzala fields. The certificate index and PIN are
            // stored before SetVeri runs, and the signed bytes are read from pdfimzala.bytesSent
            // afterwards, so concurrent calls share this state. An unparsable Sertifika leaves the
            // index at 0.
            EllaToResult result = new EllaToResult();
            try
            {
                var sertifikaDegeri = 0;

                int.TryParse(Sertifika, out sertifikaDegeri);
                pdfimzala.sert = sertifikaDegeri;
                pdfimzala.PIN_SMARTCARD = Pin;
                var bytes = isFile ? Convert.FromBase64String(data) : Encoding.ASCII.GetBytes(data);
                try
                {
                    result = pdfimzala.SetVeri(bytes, null);
                }
                catch (Exception ex)
                {
                    result.ResultData = "SertifikaLoginHataMesajı";
                    result.ResultMesaj = "İmzalama işleminde Hata Alındı :" + ex.ToString();
                    result.ResultType = ImzaEnums.ResultStatus.Hatali;
                }
                // Success is decided by an empty message. A message set by SetVeri or by the catch
                // above skips this block, and the result is returned as it stands.
                if (string.IsNullOrEmpty(result.ResultMesaj))
                {
                    if (string.IsNullOrEmpty(extension))
                    {
                        result.ResultData = Base64Helper.bytesToBase64(pdfimzala.bytesSent);
                    }
                    else
                    {
                        // With an extension, the bytes make a round trip through a file named
                        // after the current time. An extension that holds invalid filename
                        // characters throws, and that exception lands in the outer catch.
                        result.ResultData = Base64Helper.bytesToBase64(GetRenamedBytes(pdfimzala.bytesSent, extension));
                    }
                    result.ResultMesaj = "Veri Başarı ile İmzalandı";
                    result.ResultType = ImzaEnums.ResultStatus.Basarili;
                }
            }
            catch (Exception ex)
            {
                // Reached for bad Base64 input or a rejected extension; here the exception text is
                // dropped from the result.
                result.ResultData = "SertifikaLoginHataMesajı";
                result.ResultMesaj = "İmzalama işleminde Hata Alındı ";
                result.ResultType = ImzaEnums.ResultStatus.Hatali;
            }
            return result;
        }

        //Sertifika ile İmzalama 
        public static EllaToResult setImzala(string Sertifika, string Pin, string data, bool isFile = false, string extension = "")
        {
            // Same flow as setPdfImzala, but through the static imzala class: its sert and pin
            // fields are set before SetVeri, and its bytesSent supplies the signed output.
            EllaToResult result = new EllaToResult();
            try
            {
                var sertifikaDegeri = 0;
                

                int.TryParse(Sertifika, out sertifikaDegeri);
                imzala.sert = sertifikaDegeri;
                imzala.pin = Pin;
                var bytes = isFile ? Convert.FromBase64String(data) : Encoding.ASCII.GetBytes(data);
                try
                {
                    result = imzala.SetVeri(bytes, null);
                }
                catch (Exception ex)
                {
                    result.ResultData = "SertifikaLoginHataMesajı";
                    result.ResultMesaj = "İmzalama işleminde Hata Alındı :" + ex.ToString();
                    result.ResultType = ImzaEnums.ResultStatus.Hatali;
                }
                if (string.IsNullOrEmpty(result.ResultMesaj))
                {
                    if (string.IsNullOrEmpty(extension))
                    {
                        result.ResultData = Base64Helper.bytesToBase64(imzala.bytesSent);
                    }
                    else
                    {
                        result.ResultData = Base64Helper.bytesToBase64(GetRenamedBytes(imzala.bytesSent, extension));
                    }
                    result.ResultMesaj = "Veri Başarı ile İmzalandı";
                    result.ResultType = ImzaEnums.ResultStatus.Basarili;
                }
            }
            catch (Exception ex)
            {
                result.ResultData = "SertifikaLoginHataMesajı";
                result.ResultMesaj = "İmzalama işleminde Hata Alındı ";
                result.ResultType = ImzaEnums.ResultStatus.Hatali;
            }
            return result;
        }

        //İmza Doğrulama
        public static EllaToResult imzaDogrula(string data)
        {
            // Decodes the Base64 XML signature into signed.xml, verifies it with the ESYA
            // XMLSignature API and returns the details as Base64 of indented JSON.
            EllaToResult result = new EllaToResult();
            try
            {
                // The config and signed.xml are resolved against the working directory. Concurrent
                // calls share and overwrite the same signed.xml.
                var currentDirectory = System.IO.Directory.GetCurrentDirectory();
                Context ctx = new Context(currentDirectory);
                // This reads xmlsignature-config.xml from the working directory itself, while
                // downloadSignedData reads it from the Resources subfolder.
                ctx.Config = new Config(currentDirectory + "\\xmlsignature-config.xml");
                File.WriteAllBytes(currentDirectory + "\\signed.xml", System.Convert.FromBase64String(data));
                XMLSignature signature = XMLSignature.parse(new FileDocument(new FileInfo(currentDirectory + "\\signed.xml")), ctx);
                ValidationResult validationResult = signature.verify();

                // Data is the text of the element returned by getObject(1), and the verification
                // report XML is Base64-encoded before the whole object is serialized.
                ProValidationResult proValidationResult = new ProValidationResult
                {
                    CheckResult = validationResult.getCheckResult(),
                    Data = ((BaseElement)signature.getObject(1)).Element.InnerText,
                    ResultType = validationResult.getResultType().ToString(),
                    SerialNumber = signature.SigningCertificate.getSerialNumber().ToString(),
                    SignatureMethod = signature.SignatureMethod.MSignatureClass.Name,
                    SignatureType = signature.SignatureType.ToString(),
                    SigningCertificate = signature.SigningCertificate.ToString(),
                    SigningTime = signature.SigningTime.ToString(),
                    ValidationResult = Base64Helper.Base64Encode(validationResult.toXml())
                };
                string serializedResult = Newtonsoft.Json.JsonConvert.SerializeObject(proValidationResult, Newtonsoft.Json.Formatting.Indented);
                result.ResultData = WebSockets.LibraryClasess.Base64Helper.Base64Encode(serializedResult);
                result.ResultMesaj = validationResult.getMessage();
                // Any non-VALID result, including incomplete, is an error.
                result.ResultType = validationResult.getResultType() == ValidationResultType.VALID ? ImzaEnums.ResultStatus.Basarili : ImzaEnums.ResultStatus.Hatali;
            }
            catch (Exception ex)
            {
                // Unlike the signing handlers, this catch appends the exception text to
                // ResultData.
                result.ResultData = "SertifikaLoginHataMesajı" + ex.ToString();
                result.ResultMesaj = "İmzalama işleminde Hata Alındı ";
                result.ResultType = ImzaEnums.ResultStatus.Hatali;
            }
            // Both fields are posted to the board whether verification passed or failed.
            ClientListener.ListenerInstance.WriteBoardMessage("İmza doğrula data" + result.ResultData);
            ClientListener.ListenerInstance.WriteBoardMessage("İmza doğrula mesaj " + result.ResultMesaj);
            return result;
        }

        /// <summary>
        /// Decodes the Base64 signature into the shared signed.xml, parses it and returns the
        /// parsed document's XML as Base64. The signature is parsed but not verified.
        /// </summary>
        public static EllaToResult downloadSignedData(string data)
        {
            EllaToResult result = new EllaToResult();
            try
            {
                var currentDirectory = System.IO.Directory.GetCurrentDirectory();
                Context ctx = new Context(currentDirectory);
                ctx.Config = new Config(currentDirectory + "\\Resources\\xmlsignature-config.xml");
                File.WriteAllBytes(currentDirectory + "\\signed.xml", System.Convert.FromBase64String(data));
                XMLSignature signature = XMLSignature.parse(new FileDocument(new FileInfo(currentDirectory + "\\signed.xml")), ctx);
                result.ResultData = Base64Helper.Base64Encode(signature.Document.InnerXml);
                result.ResultMesaj = "";
                result.ResultType = ImzaEnums.ResultStatus.Basarili;
            }
            catch (Exception ex)
            {
                result.ResultData = "SertifikaLoginHataMesajı";
                result.ResultMesaj = "İmzalama işleminde Hata Alındı ";
                result.ResultType = ImzaEnums.ResultStatus.Hatali;
            }
            return result;
        }

        /// <summary>
        /// Writes the decoded payload to signed.pdf and parses it with the same XML signature
        /// parser, returning the document XML in Base64. Any failure, decoding or parsing, becomes
        /// the generic error result.
        /// </summary>
        public static EllaToResult downloadSignedDataPdf(string data)
        {
            EllaToResult result = new EllaToResult();
            try
            {
                var currentDirectory = System.IO.Directory.GetCurrentDirectory();
                Context ctx = new Context(currentDirectory);
                File.WriteAllBytes(currentDirectory + "\\signed.pdf", System.Convert.FromBase64String(data));
                XMLSignature signature = XMLSignature.parse(new FileDocument(new FileInfo(currentDirectory + "\\signed.pdf")), ctx);
                result.ResultData = Base64Helper.Base64Encode(signature.Document.InnerXml);
                result.ResultMesaj = "";
                result.ResultType = ImzaEnums.ResultStatus.Basarili;
            }
            catch (Exception ex)
            {
                result.ResultData = "SertifikaLoginHataMesajı";
                result.ResultMesaj = "İmzalama işleminde Hata Alındı ";
                result.ResultType = ImzaEnums.ResultStatus.Hatali;
            }
            return result;
        }


        /// <summary>
        /// Writes the data to the working directory under the yyyyMMddHHmmss timestamp plus "." and
        /// the extension, so "pdf" gives fourteen digits and ".pdf". It then reads the same file
        /// back and leaves it on disk. An extension such as "a/b" holds an invalid character and
        /// throws ArgumentException before anything is written.
        /// </summary>
        private static byte[] GetRenamedBytes(byte[] data, string extension)
        {
            string filename = DateTime.Now.ToString("yyyyMMddHHmmss") + "." + extension;
            if (filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException("Geçersiz dosya uzantısı.", "extension");
            File.WriteAllBytes(filename, data);
            return File.ReadAllBytes(filename);
        }

        /// <summary>
        /// Wraps imzala.GetTerminalList so that an exception becomes a Hatali result carrying the
        /// exception text.
        /// </summary>
        public static EllaToResult getTerminalList()
        {
            EllaToResult result = new EllaToResult();
            try
            {
                result = imzala.GetTerminalList();
            }
            catch (Exception Ex)
            {
                result.ResultType = ImzaEnums.ResultStatus.Hatali;
                result.ResultMesaj = Ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Same wrapping for imzala.GetTerminalListWithCerts, the variant that includes
        /// certificates.
        /// </summary>
        public static EllaToResult getTerminalListWithCert()
        {
            EllaToResult result = new EllaToResult();
            try
            {
                result = imzala.GetTerminalListWithCerts();
            }
            catch (Exception Ex)
            {
                result.ResultType = ImzaEnums.ResultStatus.Hatali;
                result.ResultMesaj = Ex.ToString();
            }
            return result;
        }

        /// <summary>
        /// Pairs each reader name from SCManager with its zero-based position, so two readers get
        /// indexes 0 and 1. An empty name array gives an empty list.
        /// </summary>
        public static List<TerminalListesi> TerminalList()
        {
            string[] terminalNames = SCManager.GetTerminals();

            return terminalNames.Select((name, index) => new TerminalListesi { index = index, terminal_name = name }).ToList();
        }

        /// <summary>
        /// Finds the terminal for a certificate serial, or with "-1" lists all terminals. It reads
        /// from the DongleStatics.Terminals cache and loads it from SCManager only while the cache
        /// is null. Error results carry -301 in ResultData.
        /// </summary>
        private static EllaToResult SelectTerminal(string tc)
        {
            EllaToResult result = new EllaToResult();
            if (DongleStatics.Terminals == null)
            {
                DongleStatics.Terminals = SCManager.GetTerminalList();

            }
            if (DongleStatics.Terminals == null)
            {

                // When loading fails but exactly one reader is attached, the cache is refilled for
                // the next call, yet this call still reports the error.
                var terminalCount = SCManager.GetTerminals().Length;
                if (terminalCount == 1)
                {
                    DongleStatics.Terminals = SCManager.GetTerminalList();
                }

                result.ResultMesaj = "Lütfen önce TALRITEC arayüzünden dongle listesini oluşturunuz.";
                result.ResultType = ImzaEnums.ResultStatus.Hatali;
                result.ResultData = "-301";
                return result;
            }
            
            if (tc != "-1")
            {
                // Terminal and TerminalCertificate are structs, so Find gives an empty value with
                // null fields when no serial matches, and matched.name is then null.
                var matched = DongleStatics.Terminals.Find(terminal => terminal.certificates.Find(cert => cert.serialnumber == tc).serialnumber == tc);
                if (string.IsNullOrEmpty(matched.name))
                {
                    result.ResultMesaj = tc + " için eşleşen sertifika bulunamadı!";
                    result.ResultType = ImzaEnums.ResultStatus.Hatali;
                    result.ResultData = "-301";
                    return result;
                }
                result.ResultMesaj = tc + " için sertifikalar listelendi!";
                result.ResultType = ImzaEnums.ResultStatus.Basarili;
                // ResultData gets the name of the matched terminal's first certificate, which need
                // not be the certificate whose serial matched.
                result.ResultData = matched.certificates[0].cn;
                result.ResultObject = matched;
                return result;
            }

            string sertifikalar = "";
            foreach (var terminal in DongleStatics.Terminals)
            {
                // Each terminal adds a newline and its first certificate name, or only a newline
                // when it has none. Terminals named A and B give newline, A, newline, B.
                sertifikalar += Environment.NewLine + ((terminal.certificates.Count > 0) ? terminal.certificates[0].cn : "");
            }
            result.ResultMesaj = tc + " için sertifikalar listelendi!";
            result.ResultType = ImzaEnums.ResultStatus.Basarili;
            result.ResultData = sertifikalar;
            result.ResultObject = DongleStatics.Terminals;
            return result;
        }
        /// <summary>
        /// Public entry point that hands the value straight to SelectTerminal.
        /// </summary>
        public static EllaToResult getSertifikalarYeni(string tc)
        {
            return SelectTerminal(tc);
        }
    }
}
