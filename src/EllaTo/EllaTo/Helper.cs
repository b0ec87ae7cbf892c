/*
 * Static helpers for writing results to files, checking a certificate and loading file bytes.
 * Write2File has two forms: one wraps a code, a message and the current time in a small XML
 * document, and the other writes text as given. Both report success as the string "1" and failure
 * as the exception message instead of throwing. IsValidCertificate validates a certificate against
 * the library's configured validation policy, prints its findings to the console, and turns both
 * an invalid status and any exception into false. The two Dosyadan readers open a file for reading
 * and return its bytes, either Base64-encoded or raw.
 */
using System;
using System.IO;
using System.Windows.Forms;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.policy;
using tr.gov.tubitak.uekae.esya.api.certificate.validation;
using tr.gov.tubitak.uekae.esya.api.certificate.validation.check.certificate;
using System.Xml.Serialization;
using TALRITEC;
using tr.gov.tubitak.uekae.esya.asn.util;

namespace EllaTo
{
    public class Helper
    {
        /// <summary>
        /// Durum ve mesaj bilgisini verilen isimli bir dosyaya yazar.
        /// </summary>
        /// <param name="fileName">Cikti dosyasi</param>
        /// <param name="resultCode">Durum kodu</param>
        /// <param name="resultMessage">Mesaj</param>
        /// <returns></returns>
        public static String Write2File(String fileName, String resultCode, String resultMessage)
        {
            // Callers get "1" on success; any exception replaces it with its message, so nothing
            // propagates out of this method.
            String result = "1";
            System.IO.TextWriter tw = null;
            String textToWrite = "";

            try
            {
                // StreamWriter with only a path creates or overwrites the file and writes UTF-8; a
                // bad path or denied access goes to the catch.
                tw = new System.IO.StreamWriter(fileName);
                // The values are XML-escaped, and the time uses the current culture's format.
                textToWrite = "<sonucXML>"
                            + "<sonucKod>" + System.Security.SecurityElement.Escape(resultCode) + "</sonucKod>"
                            + "<sonucMesaj>" + System.Security.SecurityElement.Escape(resultMessage) + "</sonucMesaj>"
                            + "<sonucZaman>" + DateTime.Now.ToString() + "</sonucZaman>"
                            + "</sonucXML>";
                tw.WriteLine(textToWrite);
            }
            catch (Exception exc)
            {
                result = exc.Message;
            }
            finally
            {
                // tw stays null when the constructor failed, so Close runs only on a writer that
                // was opened; closing flushes the line to disk.
                if (tw != null)
                    tw.Close();
            }
            return result;
        }

        /// <summary>
        /// Same result contract as the other overload, but the text is written without escaping,
        /// followed by a newline.
        /// </summary>
        public static String Write2File(String fileName, String text)
        {
            String result = "1";
            System.IO.TextWriter tw = null;

            try
            {
                tw = new System.IO.StreamWriter(fileName);
                tw.WriteLine(text);
            }
            catch (Exception exc)
            {
                result = exc.Message;
            }
            finally
            {
                if (tw != null)
                    tw.Close();
            }
            return result;
        }

        public static bool IsValidCertificate(ECertificate certificate)
        {

            try
            {
                

                // The policy comes from the shared manager instance, so every call validates
                // against the same configured policy.
                ValidationPolicy policy = CertValidationPolicyManager.getInstance().getValidationPolicy();
                ValidationSystem vs = CertificateValidation.createValidationSystem(policy);

                
                // Set validation time to now. This step is not necessary, because validation time is defaulted to now in validation system
                vs.setBaseValidationTime(DateTime.UtcNow);

                // Validate the certificate
                CertificateStatusInfo result = CertificateValidation.validateCertificate(vs, certificate);

                // Get certificate status form result
                CertificateStatus status = result.getCertificateStatus();
                String statusText = status.textAl();

                // Print the result
                Console.WriteLine("Doğrulama Sonucu");
                Console.WriteLine(statusText);
                Console.WriteLine(result.checkResultsToString());
                Console.WriteLine(result.getDetailedMessage());

                // Success if certificate is valid
                return status == CertificateStatus.VALID;
            }
            catch (Exception ex)
            {
                // Any failure, such as a policy that cannot be loaded or an error during
                // validation, is printed and treated as an invalid certificate.
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// FileMode.Open throws when the file does not exist. The bytes from AsnIO.streamOku are
        /// returned as Base64, so the three bytes 0x01 0x02 0x03 become "AQID".
        /// </summary>
        public static string DosyadanBase64Oku(string filePath)
        {
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);

            byte[] dosyaData = AsnIO.streamOku(fs);

            string dosyaBase64 = Convert.ToBase64String(dosyaData);

            return dosyaBase64;
        }

        /// <summary>
        /// Returns the bytes exactly as read, with no Base64 step, unlike DosyadanBase64Oku.
        /// </summary>
        public static byte[] DosyadanBase64ByteOku(string filePath)
        {
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);

            byte[] dosyaData = AsnIO.streamOku(fs);

            return dosyaData;
        }
    }
}
