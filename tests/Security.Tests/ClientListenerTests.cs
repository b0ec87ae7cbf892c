/*
 * Drives the shared listener window and its request handling: it inspects the window's controls,
 * clicks buttons through reflection and sends JSON requests over a WebSocket through Ortam,
 * reading the replies' ResultType, ResultData and ResultMesaj. DongleStatics.Terminals is static
 * state shared by every test, and most tests set it to null first so that they do not inherit a
 * list left by another test. The log pane text, read by Pano, is where the tests look for traces
 * of each certificate search and PIN check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using TALRITEC;
using TALRITEC.Models;
using Xunit;

namespace Security.Tests
{
    public class ClientListenerTests
    {
        private static string Pano()
        {
            // The listener has exactly one TextBox; Single throws if that ever changes.
            return Ortam.Listener.Controls.OfType<TextBox>().Single().Text;
        }

        private static void Tikla(Control form, string yazi)
        {
            Button button = form.Controls.OfType<Button>().Single(b => b.Text == yazi);
            // Calls the protected OnClick so that Click is raised even though the form was never
            // shown; PerformClick would do nothing there because a hidden button cannot be
            // selected.
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void Pencere_dongle_listesini_acar_ve_renklendirir()
        {
            DongleStatics.Terminals = null;
            // With no test count set, the listener starts at zero test runs.
            Assert.Equal(0, Ortam.Listener.getTestCount());
            Assert.Single(Ortam.Listener.Controls.OfType<NumericUpDown>());
            Assert.Contains("Dinleniyor: " + Ortam.Adres, Pano());

            Tikla(Ortam.Listener, "Dongle Listesi");
            DongleChooser chooser = Application.OpenForms.OfType<DongleChooser>().Single();
            TreeView tree = chooser.Controls.OfType<TreeView>().Single();
            // The root node holds one node per reader, two here, and under the second reader the
            // first child shows its certificate's subject.
            Assert.Equal(2, tree.Nodes[0].Nodes.Count);
            Assert.Equal("CN=AYSE KAYA, SERIALNUMBER=10987654321, C=TR", tree.Nodes[0].Nodes[1].Nodes[0].Text);
            // Green marks a list with certificates; the red case below uses a list whose only
            // reader has none.
            Assert.Equal(System.Drawing.Color.PaleGreen, tree.BackColor);
            chooser.Close();

            DongleStatics.Terminals = new List<Terminal> { new Terminal { name = "kartsız", certificates = new List<TerminalCertificate>() } };
            using (DongleChooser red = new DongleChooser())
            {
                TreeView agac = red.Controls.OfType<TreeView>().Single();
                Assert.Equal(System.Drawing.Color.PaleVioletRed, agac.BackColor);
                // The button re-runs the search: the log shows attempt 0 exiting with code 0, and
                // the tree is rebuilt with both readers and turns green.
                Tikla(red, "Sertifikaları Listele Alter");
                Assert.Contains("->Sertifika Aranıyor=0 -> Çıkış Kodu 0", Pano());
                Assert.Equal(2, agac.Nodes[0].Nodes.Count);
                Assert.Equal(System.Drawing.Color.PaleGreen, agac.BackColor);
            }
            // Cleared again so that the hand-made one-reader list does not leak into other tests.
            DongleStatics.Terminals = null;
        }

        [Fact]
        public void Get_sertifika_tc_ile_okuyucu_secer()
        {
            DongleStatics.Terminals = null;
            JObject hepsi = Ortam.Gonder("/?tc=-1", "{\"type\":\"get sertifika\",\"refId\":\"r1\"}");
            Assert.Equal(1, (int)hepsi["ResultType"]);
            // tc=-1 asks for every card: each holder name is preceded by a newline, which gives
            // two lines for the two readers.
            Assert.Equal(Environment.NewLine + "AHMET YILMAZ" + Environment.NewLine + "AYSE KAYA", (string)hepsi["ResultData"]);

            JObject biri = Ortam.Gonder("/?tc=10987654321", "{\"type\":\"get sertifika\",\"refId\":\"r1\"}");
            Assert.Equal("AYSE KAYA", (string)biri["ResultData"]);

            JObject yok = Ortam.Gonder("/?tc=00000000000", "{\"type\":\"get sertifika\",\"refId\":\"r1\"}");
            Assert.Equal(0, (int)yok["ResultType"]);
            // An unknown number gives ResultType 0 and the code -301 in ResultData rather than a
            // name.
            Assert.Equal("-301", (string)yok["ResultData"]);
        }

        [Fact]
        public void Bozuk_istek_hata_doner_baglanti_acik_kalir()
        {
            using (ClientWebSocket ws = Ortam.Baglan("/"))
            {
                JObject bozuk = Ortam.Gonder(ws, "{bozuk");
                Assert.Equal(0, (int)bozuk["ResultType"]);
                Assert.NotEmpty((string)bozuk["ResultMesaj"]);
                // A malformed request gets an error reply with a message, and the same socket
                // still serves the next request; a request without refId also succeeds.
                Assert.Equal(1, (int)Ortam.Gonder(ws, "{\"type\":\"get sertifika\"}")["ResultType"]);
            }
        }

        [Fact]
        public void Test_sayisi_kadar_deneme_true_ile_calisir()
        {
            NumericUpDown testCount = Ortam.Listener.Controls.OfType<NumericUpDown>().Single();
            int logs = Directory.GetFiles("logs").Length;
            // With a test count of 2 the search runs three times: attempts 0 and 1 pass true and
            // fail as in test mode, and attempt 2 runs normally and succeeds. So there is no
            // attempt 3, and three new log files appear.
            testCount.Value = 2;
            try
            {
                DongleStatics.Terminals = null;
                Assert.Equal(1, (int)Ortam.Gonder("/?tc=-1", "{\"type\":\"get sertifika\"}")["ResultType"]);
            }
            finally
            {
                // Restored in finally because every test shares the listener window.
                testCount.Value = 0;
            }
            string pano = Pano();
            Assert.Matches("Sertifika Aranıyor=0 -> CertificateFinder.exe \"file_[0-9a-f]{32} true\"", pano);
            Assert.Matches("Sertifika Aranıyor=1 -> CertificateFinder.exe \"file_[0-9a-f]{32} true\"", pano);
            Assert.Matches("Sertifika Aranıyor=2 -> CertificateFinder.exe \"file_[0-9a-f]{32}\"", pano);
            Assert.DoesNotContain("Sertifika Aranıyor=3", pano);
            Assert.Equal(logs + 3, Directory.GetFiles("logs").Length);
            // The final, real run leaves two readers with one certificate each.
            Assert.Equal(2, DongleStatics.Terminals.Count(t => t.certificates.Count == 1));
        }

        [Fact]
        public void Imzala_pin_hatasini_bildirir()
        {
            DongleStatics.Terminals = null;
            JObject yanlis = Ortam.Gonder("/?method=0&tc=12345678901", "{\"type\":\"imzala\",\"pin\":\"0000\",\"packageData\":\"abc\"}");
            Assert.Equal(0, (int)yanlis["ResultType"]);
            // The message is compared exactly, including its trailing characters.
            Assert.Equal("Girdiğiniz pin hatalı, lütfen kontrol ediniz.xx", (string)yanlis["ResultMesaj"]);

            JObject dogru = Ortam.Gonder("/?method=0&tc=12345678901", "{\"type\":\"imzala\",\"pin\":\"" + Ortam.Pin + "\",\"packageData\":\"abc\"}");
            // Even with the right PIN, ResultType is 0; the test checks only that the PIN check
            // passed and that the newest work folder keeps source.txt and has no .bat file left.
            Assert.Equal(0, (int)dogru["ResultType"]);
            Assert.Contains("Pin sonucuTrue", Pano());
            string klasor = Directory.GetDirectories(Path.Combine("C:", "melvera", "hastane", "temp", "ExeSign")).OrderBy(File.GetLastWriteTimeUtc).Last();
            Assert.True(File.Exists(Path.Combine(klasor, "source.txt")));
            Assert.Empty(Directory.GetFiles(klasor, "*.bat"));

            JObject tcsiz = Ortam.Gonder("/?method=0", "{\"type\":\"imzala\",\"pin\":\"0000\",\"packageData\":\"abc\"}");
            // Without tc and with two readers, no card is picked and the reply carries -301.
            Assert.Equal("-301", (string)tcsiz["ResultData"]);
            // With a single reader, the assertions expect a request without tc to reach the PIN
            // check instead.
            Ortam.TekOkuyucuIle(() => Assert.Equal("Girdiğiniz pin hatalı, lütfen kontrol ediniz.xx", (string)Ortam.Gonder("/?method=0", "{\"type\":\"imzala\",\"pin\":\"0000\",\"packageData\":\"abc\"}")["ResultMesaj"]));
        }
    }
}
