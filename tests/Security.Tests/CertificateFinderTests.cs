/*
 * Runs the card-listing executable as a separate process and checks the JSON reader list it writes
 * to a text file named after its first argument. It then calls the same program's PIN check and
 * first-card lookup directly. In the stub card setup, the second reader's card opens with a PIN
 * that differs from Ortam.Pin, and the PIN checks here rely on that.
 */
using System.Diagnostics;
using System.IO;
using Dongle;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Security.Tests
{
    public class CertificateFinderTests
    {
        private static int Calistir(string arguments, out JArray terminals)
        {
            // Reads Ortam.Listener only so that it has been created before the process starts.
            var _ = Ortam.Listener;
            Process process = Process.Start(new ProcessStartInfo("CertificateFinder.exe", arguments));
            process.WaitForExit();
            // The output file is the first argument plus .txt, so "file_y true" is read from
            // file_y.txt; the second word, true, selects the test mode checked below.
            terminals = JArray.Parse(File.ReadAllText(arguments.Split(' ')[0] + ".txt"));
            return process.ExitCode;
        }

        [Fact]
        public void Okuyucular_sertifikalariyla_yazilir()
        {
            Assert.Equal(0, Calistir("file_x", out JArray terminals));
            Assert.Equal(2, terminals.Count);
            Assert.Equal("ACS ACR38U 00", (string)terminals[0]["name"]);
            // The serial must be exactly 16 upper-case hex digits, that is eight bytes.
            Assert.Matches("^[0-9A-F]{16}$", (string)terminals[0]["serial"]);
            JToken sertifika = terminals[0]["certificates"][0];
            Assert.Equal("AHMET YILMAZ", (string)sertifika["cn"]);
            Assert.Equal("12345678901", (string)sertifika["serialnumber"]);
            Assert.Equal("CN=AHMET YILMAZ, SERIALNUMBER=12345678901, C=TR", (string)sertifika["info"]);
            Assert.NotEmpty((string)sertifika["certificateByte"]);
            Assert.NotNull((string)sertifika["NotAfter"]);
            Assert.Equal("AYSE KAYA", (string)terminals[1]["certificates"][0]["cn"]);
        }

        [Fact]
        public void Test_kipinde_ya_da_kartsiz_okuyucuda_sifir_disi_cikar()
        {
            // In test mode the exit code is non-zero, and the first reader is still listed but
            // with no certificates and an empty serial.
            Assert.NotEqual(0, Calistir("file_y true", out JArray terminals));
            Assert.Equal(2, terminals.Count);
            Assert.Empty(terminals[0]["certificates"]);
            Assert.Equal("", (string)terminals[0]["serial"]);

            Ortam.BosOkuyucuIle(() =>
            {
                // The assertions expect Ortam.BosOkuyucuIle to add a third reader without a card;
                // that reader alone makes the exit code non-zero, while the others still list
                // their certificates.
                Assert.NotEqual(0, Calistir("file_z", out JArray uc));
                Assert.Equal(3, uc.Count);
                Assert.NotEmpty(uc[1]["certificates"]);
                Assert.Empty(uc[2]["certificates"]);
            });
        }

        [Fact]
        public void CheckPin_ve_ilk_kartin_sertifikalari()
        {
            SCManager.form = new CertificateFinder.Form1();
            // Each card has its own PIN: 654321 opens the second reader's card and Ortam.Pin does
            // not.
            Assert.True(SCManager.CheckPin("ACS ACR38U 01", "654321"));
            Assert.False(SCManager.CheckPin("ACS ACR38U 01", Ortam.Pin));
            // Only the first card's holder comes back, as a single entry.
            Assert.Equal("AHMET YILMAZ", Assert.Single(SCManager.getSlotAndCardTypesx()).cn);
        }
    }
}
