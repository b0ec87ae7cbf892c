/*
 * Tests XML signing in two ways: by calling EllaToHelper.setImzala and imzala.xmlImzala in
 * process, and by sending imzaDogrula and download requests to the agent's "/" WebSocket endpoint.
 * Each test first touches Ortam.Listener, either directly or through Imzala or Ortam.Gonder. That
 * call moves the working folder to the test output folder, so the relative card and data paths
 * resolve, and it starts the listener. Signatures travel as base64 text, and the signed
 * prescription sits inside them XML-escaped, so assertions search for the &lt; forms.
 */
using System;
using System.IO;
using System.Text;
using EllaTo;
using Newtonsoft.Json.Linq;
using tr.gov.tubitak.uekae.esya.api.asn.x509;
using tr.gov.tubitak.uekae.esya.api.cmssignature.example.util;
using tr.gov.tubitak.uekae.esya.api.xmlsignature.example.validation;
using WebSockets.Models;
using Xunit;

namespace Security.Tests
{
    public class XmlImzaTests
    {
        private const string Recete = "<recete><ilac>Parol</ilac></recete>";

        /// <summary>
        /// Signs Recete with certificate index "0" and the shared PIN. It fails the calling test at
        /// once if the status is not Basarili, and otherwise returns the base64 signature.
        /// </summary>
        private static string Imzala()
        {
            var _ = Ortam.Listener;
            EllaToResult sonuc = EllaToHelper.setImzala("0", Ortam.Pin, Recete);
            Assert.Equal(ImzaEnums.ResultStatus.Basarili, sonuc.ResultType);
            return sonuc.ResultData;
        }

        private static string Coz(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        [Fact]
        public void SetImzala_karttaki_anahtarla_imzalar()
        {
            Assert.Contains("&lt;recete&gt;&lt;ilac&gt;Parol", Coz(Imzala()));
            EllaToResult yanlis = EllaToHelper.setImzala("0", "000000", Recete);
            Assert.Equal(ImzaEnums.ResultStatus.Hatali, yanlis.ResultType);
            Assert.Contains("PIN hatalı", yanlis.ResultMesaj);
        }

        [Fact]
        public void XmlImzala_cift_base64_imza_verir()
        {
            var _ = Ortam.Listener;
            ECertificate sertifika = SmartCardManager.getInstance().getSignatureCertificate(true, false);
            // The result is base64 text of a base64-encoded signature, which is why two decodes
            // are needed; a wrong PIN yields null rather than a failed status.
            byte[] imza = imzala.xmlImzala(Encoding.UTF8.GetBytes(Recete), Ortam.Pin, sertifika);
            Assert.Contains("&lt;ilac&gt;Parol", Coz(Coz(Encoding.UTF8.GetString(imza))));
            Assert.Null(imzala.xmlImzala(Encoding.UTF8.GetBytes(Recete), "000000", sertifika));
        }

        [Fact]
        public void ImzaDogrula_degisen_imzayi_reddeder()
        {
            string imza = Imzala();
            JObject sonuc = Ortam.Gonder("/", new JObject { ["type"] = "imzaDogrula", ["packageData"] = imza }.ToString());
            Assert.Equal(1, (int)sonuc["ResultType"]);
            // ResultData is base64 JSON; its Data field holds the prescription unescaped, equal to
            // Recete.
            JObject dogrulama = JObject.Parse(Coz((string)sonuc["ResultData"]));
            Assert.Equal(Recete, (string)dogrulama["Data"]);
            Assert.Equal("VALID", (string)dogrulama["ResultType"]);
            Assert.NotEmpty((string)dogrulama["SerialNumber"]);
            Assert.NotEmpty((string)dogrulama["SigningTime"]);
            Assert.Contains("CN=AHMET YILMAZ", (string)dogrulama["SigningCertificate"]);

            // Changes the escaped drug name inside the signed document and re-encodes it. The
            // signed content then no longer matches, so the agent reports ResultType 0 with
            // INVALID in the decoded JSON.
            string degisen = Convert.ToBase64String(Encoding.UTF8.GetBytes(Coz(imza).Replace("Parol", "Paxol")));
            JObject red = Ortam.Gonder("/", new JObject { ["type"] = "imzaDogrula", ["packageData"] = degisen }.ToString());
            Assert.Equal(0, (int)red["ResultType"]);
            Assert.Equal("INVALID", (string)JObject.Parse(Coz((string)red["ResultData"]))["ResultType"]);
        }

        [Fact]
        public void Download_imza_belgesini_verir()
        {
            JObject sonuc = Ortam.Gonder("/", new JObject { ["type"] = "download", ["packageData"] = Imzala() }.ToString());
            Assert.Equal(1, (int)sonuc["ResultType"]);
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Signature", Coz((string)sonuc["ResultData"]));
        }

        [Fact]
        public void Politika_demo_kokunu_tanir_suresi_dolani_ve_yabanciyi_reddeder()
        {
            var _ = Ortam.Listener;
            // The demo card's certificate must pass both checks, while the certificates in
            // guvenilmeyen.cer and suresi-dolmus.cer must fail both. The files are read relative
            // to the working folder that Ortam.Listener sets.
            ECertificate demo = new ECertificate(File.ReadAllBytes(Path.Combine("kartlar", "ACS ACR38U 00", "AHMET_YILMAZ.cer")));
            ECertificate yabanci = new ECertificate(File.ReadAllBytes(Path.Combine("veri", "guvenilmeyen.cer")));
            ECertificate suresiDolmus = new ECertificate(File.ReadAllBytes(Path.Combine("veri", "suresi-dolmus.cer")));
            Assert.True(Helper.IsValidCertificate(demo));
            Assert.True(CertValidation.validateCertificate(demo));
            Assert.False(Helper.IsValidCertificate(yabanci));
            Assert.False(CertValidation.validateCertificate(yabanci));
            Assert.False(Helper.IsValidCertificate(suresiDolmus));
            Assert.False(CertValidation.validateCertificate(suresiDolmus));
        }
    }
}
