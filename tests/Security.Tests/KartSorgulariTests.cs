/*
 * Calls the signing helpers, reader listings and file helpers directly in-process against the stub
 * cards under kartlar in the working folder. There are two readers in name order, the first
 * holding one certificate and the second another. Several tests read Ortam.Listener first so that
 * it exists before the calls. Tests that change shared things (the working folder, the console
 * writer, an extra certificate file) undo them in finally blocks, because other tests expect the
 * unchanged layout, such as a single certificate on the first card.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EllaTo;
using Newtonsoft.Json.Linq;
using tr.gov.tubitak.uekae.esya.api.cmssignature.example.util;
using WebSockets.LibraryClasess;
using WebSockets.Models;
using Xunit;

namespace Security.Tests
{
    public class KartSorgulariTests
    {
        private static void OkuyucusuzIken(Action govde)
        {
            string klasor = Directory.GetCurrentDirectory();
            // The stub looks for readers under kartlar in the current folder, so switching to veri
            // makes the lookup see veri's contents, which the callers expect to give no readers.
            Directory.SetCurrentDirectory(Path.Combine(klasor, "veri"));
            try
            {
                govde();
            }
            finally
            {
                // Restored in finally because relative paths used by the other tests, such as
                // kartlar and logs, depend on the working folder.
                Directory.SetCurrentDirectory(klasor);
            }
        }

        [Fact]
        public void Kartin_sertifikalari_ve_kimlik_bilgileri()
        {
            var _ = Ortam.Listener;
            // Only the first card's holder is returned, followed by a semicolon.
            Assert.Equal("AHMET YILMAZ;", imzala.GetSertifika().ResultData);
            Assert.Equal("Sertifika Bilgisi Set Edildi:AHMET YILMAZ", imzala.SetSertifika("set sertifika AHMET YILMAZ\r\n"));
            // sert becomes 0 when the name is found on the card, even though the input ends in
            // CRLF.
            Assert.Equal(0, imzala.sert);
            Assert.Equal("Sertifika Bilgisi Bulunamadı:AYSE KAYA", imzala.SetSertifika("set sertifika AYSE KAYA"));
            // A name that is not on the first card gives -2.
            Assert.Equal(-2, imzala.sert);

            JObject kart = (JObject)JArray.Parse(imzala.getKartBilgileri()).Single();
            Assert.Equal("CN=AHMET YILMAZ, SERIALNUMBER=12345678901, C=TR", (string)kart["KartBilgisi"]);
            Assert.Equal("12345678901", (string)kart["KimlikNo"]);
            Assert.Equal("AHMET YILMAZ", (string)kart["AdSoyad"]);
            // ZZ.cer sorts after upper-case names in the stub's ordinal order of .cer files, so
            // the copied certificate is expected at index 1 of the first card's list.
            string ikinci = Path.Combine("kartlar", "ACS ACR38U 00", "ZZ.cer");
            File.Copy(Path.Combine("kartlar", "ACS ACR38U 01", "AYSE_KAYA.cer"), ikinci);
            try
            {
                Assert.Equal("AYSE KAYA", (string)JArray.Parse(imzala.getKartBilgileri())[1]["AdSoyad"]);
            }
            finally
            {
                // Deleted in finally so that other tests still find a single certificate on the
                // first card.
                File.Delete(ikinci);
            }
            // Both vendor calls return the first card's identity number.
            Assert.Equal("12345678901", imzala.Vendor());
            Assert.Equal("12345678901", imzala.Vendor2());
            // SONUC_KODU is 0 for the inserted card's number and 1 for a number that is on another
            // reader.
            Assert.Equal("0", (string)JArray.Parse(imzala.CheckCardFromTcNo("12345678901"))[0]["SONUC_KODU"]);
            Assert.Equal("1", (string)JArray.Parse(imzala.CheckCardFromTcNo("10987654321"))[0]["SONUC_KODU"]);
        }

        [Fact]
        public void SetPin_pini_konsola_yazmaz()
        {
            TextWriter konsol = Console.Out;
            StringWriter yazilan = new StringWriter();
            // Console output is captured so the test can check that the PIN was not printed; the
            // old writer is put back in finally.
            Console.SetOut(yazilan);
            try
            {
                imzala.SetPin("set pin 135790");
            }
            finally
            {
                Console.SetOut(konsol);
            }
            Assert.Equal("135790", imzala.pin);
            Assert.DoesNotContain("135790", yazilan.ToString());
        }

        [Fact]
        public void Dongle_pini_ilk_kartta_denenir()
        {
            var _ = Ortam.Listener;
            Assert.Equal("0", (string)JObject.Parse(imzala.checkDonglePin(Ortam.Pin))["SONUC_KODU"]);
            // 654321 opens only the second reader's card, so -1 here shows that the PIN is tried
            // on the first card alone.
            Assert.Equal("-1", (string)JObject.Parse(imzala.checkDonglePin("654321"))["SONUC_KODU"]);
            Assert.True(imzala.checkDonglePinBool(Ortam.Pin));
            Assert.False(imzala.checkDonglePinBool("000000"));
        }

        [Fact]
        public void Terminal_listeleri_okuyucu_yokken_hata_verir()
        {
            var _ = Ortam.Listener;
            // Each of the five listing functions must give the same results: success with the
            // reader names joined by commas, and, when no reader is found, an error with the
            // device-readiness message.
            foreach (Func<EllaToResult> liste in new Func<EllaToResult>[] { imzala.GetTerminalList, imzala.GetTerminalListWithCerts, imzala.GetTerminalList_ex, EllaToHelper.getTerminalList, EllaToHelper.getTerminalListWithCert })
            {
                EllaToResult sonuc = liste();
                Assert.Equal(ImzaEnums.ResultStatus.Basarili, sonuc.ResultType);
                Assert.Equal("ACS ACR38U 00,ACS ACR38U 01", sonuc.ResultData);
                Assert.Equal("ACS ACR38U 01", ((List<TerminalListesi>)sonuc.ResultObject)[1].terminal_name);
                OkuyucusuzIken(() =>
                {
                    EllaToResult bos = liste();
                    Assert.Equal(ImzaEnums.ResultStatus.Hatali, bos.ResultType);
                    Assert.Equal("Lütfen cihazınızın hazır olduğundan emin olun!", bos.ResultMesaj);
                });
            }
            // A reader's index is its position in name order, matching the stub's slot numbers.
            Assert.Equal(1, EllaToHelper.TerminalList()[1].index);
            // The expected code -301 is the same one that get sertifika returns when no card
            // matches.
            Assert.Equal("-301", EllaToHelper.getSertifikalar().ResultData);
        }

        [Fact]
        public void SCManagerx_demo_okuyuculari_okur()
        {
            Assert.Equal(new[] { "ACS ACR38U 00", "ACS ACR38U 01" }, SCManagerx.GetTerminals());
            Assert.Equal("AYSE KAYA", SCManagerx.GetTerminalList()[1].certificates.Single().cn);
            Assert.Equal("10987654321", SCManagerx.GetTerminalCertificate("ACS ACR38U 01").Single().serialnumber);
            Assert.True(SCManagerx.CheckPin("ACS ACR38U 01", "654321"));
            Assert.False(SCManagerx.CheckPin("ACS ACR38U 01", Ortam.Pin));
            // The line holds the reader name, the 16-hex-digit serial and the certificate subject,
            // separated by " *** ".
            Assert.Matches("^ACS ACR38U 00 \\*\\*\\* [0-9A-F]{16} \\*\\*\\* CN=AHMET YILMAZ, SERIALNUMBER=12345678901, C=TR$", SCManagerx.GetTerminalsWithCertificates()[0]);
            Assert.Equal("AHMET YILMAZ", SCManagerx.getSlotAndCardTypesx().Single().cn);
            // A reader without a card gives an empty list rather than an exception.
            Ortam.BosOkuyucuIle(() => Assert.Empty(SCManagerx.GetTerminalCertificate("ACS ACR38U 02")));
        }

        [Fact]
        public void Dosya_yardimcilari_ve_base64()
        {
            // Write2File returns "1" on success; given a code and a message, it writes a one-line
            // sonucXML record with a time stamp.
            Assert.Equal("1", Helper.Write2File("sonuc.xml", "0", "Tamam"));
            Assert.Matches("^<sonucXML><sonucKod>0</sonucKod><sonucMesaj>Tamam</sonucMesaj><sonucZaman>.+</sonucZaman></sonucXML>$", File.ReadAllText("sonuc.xml").TrimEnd());
            Assert.Equal("1", Helper.Write2File("metin.txt", "çğü"));
            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes("metin.txt")), Helper.DosyadanBase64Oku("metin.txt"));
            Assert.Equal(File.ReadAllBytes("metin.txt"), Helper.DosyadanBase64ByteOku("metin.txt"));
            // A missing folder makes the write fail, which shows as a result other than "1".
            Assert.NotEqual("1", Helper.Write2File(Path.Combine("yok", "metin.txt"), "x"));

            Assert.Equal("çğü", Base64Helper.base64ToText(Base64Helper.Base64Encode("çğü")));
            Assert.Equal("AQID", Base64Helper.bytesToBase64(new byte[] { 1, 2, 3 }));
            // This variant returns the ASCII bytes of the same Base64 text.
            Assert.Equal(new byte[] { (byte)'A', (byte)'Q', (byte)'I', (byte)'D' }, Base64Helper.bytesToBase64bBytes(new byte[] { 1, 2, 3 }));
        }
    }
}
