/*
 * Exercises the agent's /pdf WebSocket endpoint end to end, with each request sent through
 * Ortam.Gonder on a fresh connection. The tests sign a small generated PDF with the card's key,
 * check the signature on the returned file, and cover the "get sertifika" and "download" request
 * types. The signed PDF is read locally with iTextSharp, so the signer certificate is checked
 * apart from the agent's own verifier. Replies are JSON objects whose ResultType is 1 on success
 * and 0 on failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using EllaTo;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Security.Tests
{
    public class PdfImzaTests
    {
        /// <summary>
        /// Builds a one-page PDF in memory. belge.Close() must run before ToArray so the finished
        /// file is in the stream, and the bytes go out as base64 because every request here sets
        /// encoded to "1".
        /// </summary>
        private static string Pdf()
        {
            MemoryStream pdf = new MemoryStream();
            Document belge = new Document();
            PdfWriter.GetInstance(belge, pdf);
            belge.Open();
            belge.Add(new Paragraph("Merhaba"));
            belge.Close();
            return Convert.ToBase64String(pdf.ToArray());
        }

        /// <summary>
        /// sertifika selects a certificate by index, given as a string; "0" signs with the card's
        /// certificate, while the test below expects "1" to fail.
        /// </summary>
        private static JObject Imzala(string pin, string extension = null, string sertifika = "0")
        {
            JObject istek = new JObject { ["type"] = "imzala", ["pin"] = pin, ["sertifika"] = sertifika, ["packageData"] = Pdf(), ["encoded"] = "1", ["extension"] = extension };
            return Ortam.Gonder("/pdf", istek.ToString());
        }

        private static string Dogrula(byte[] pdf)
        {
            return (string)Ortam.Gonder("/pdf", new JObject { ["type"] = "imzaDogrula", ["packageData"] = Convert.ToBase64String(pdf), ["encoded"] = "1" }.ToString())["ResultMesaj"];
        }

        [Fact]
        public void Imzala_pdfi_kartin_sertifikasiyla_imzalar()
        {
            foreach (string extension in new[] { null, "pdf" })
            {
                JObject sonuc = Imzala(Ortam.Pin, extension);
                Assert.Equal(1, (int)sonuc["ResultType"]);
                AcroFields alanlar = new PdfReader(Convert.FromBase64String((string)sonuc["ResultData"])).AcroFields;
                Assert.Contains("CN=AHMET YILMAZ", alanlar.VerifySignature(alanlar.GetSignatureNames().Single()).SigningCertificate.SubjectDN.ToString());
            }
            JObject yanlis = Imzala("000000");
            Assert.Equal(0, (int)yanlis["ResultType"]);
            Assert.Contains("PIN hatalı", (string)yanlis["ResultMesaj"]);
            Assert.Equal(0, (int)Imzala(Ortam.Pin, sertifika: "1")["ResultType"]);
        }

        [Fact]
        public void ImzaDogrula_degisen_pdfi_reddeder()
        {
            byte[] imzali = Convert.FromBase64String((string)Imzala(Ortam.Pin)["ResultData"]);
            Assert.Equal("True", Dogrula(imzali));
            // Finds the text "(iTextSharp" in the signed bytes and turns the letter after the
            // parenthesis from 'i' into 'j', so exactly one byte changes after signing and
            // verification must answer "False".
            imzali[Encoding.ASCII.GetString(imzali).IndexOf("(iTextSharp") + 1] = (byte)'j';
            Assert.Equal("False", Dogrula(imzali));
        }

        [Fact]
        public void Get_sertifika_ve_download()
        {
            // With both card readers present the request answers "-301" instead of a name; with
            // the second reader moved away and the terminal cache cleared, the holder's name comes
            // back after a newline.
            Assert.Equal("-301", (string)Ortam.Gonder("/pdf", "{\"type\":\"get sertifika\"}")["ResultData"]);
            Ortam.TekOkuyucuIle(() => Assert.Equal(Environment.NewLine + "AHMET YILMAZ", (string)Ortam.Gonder("/pdf", "{\"type\":\"get sertifika\"}")["ResultData"]));

            // An XML signature made in process through EllaToHelper is accepted by download, and
            // the decoded result still holds the escaped prescription; a plain PDF in packageData
            // gives ResultType 0.
            string xml = EllaToHelper.setImzala("0", Ortam.Pin, "<recete/>").ResultData;
            JObject indir = Ortam.Gonder("/pdf", new JObject { ["type"] = "download", ["packageData"] = xml }.ToString());
            Assert.Equal(1, (int)indir["ResultType"]);
            Assert.Contains("&lt;recete/&gt;", Encoding.UTF8.GetString(Convert.FromBase64String((string)indir["ResultData"])));
            Assert.Equal(0, (int)Ortam.Gonder("/pdf", new JObject { ["type"] = "download", ["packageData"] = Pdf() }.ToString())["ResultType"]);
        }
    }
}
