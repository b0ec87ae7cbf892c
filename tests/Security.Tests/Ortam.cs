using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using TALRITEC;
using Xunit;

// The tests share the card folder, the agent's window and the static state of the signing classes.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// The agent as its start leaves it: logs/ in the working folder and the window listening on a
    /// test port. The working folder is the test output folder, which holds the run folder's files.
    /// </summary>
    public static class Ortam
    {
        public const string Adres = "ws://127.0.0.1:18181";

        public const string Pin = "123456";

        private static readonly Lazy<ClientListener> listener = new Lazy<ClientListener>(() =>
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Directory.CreateDirectory("logs");
            return new ClientListener(Adres);
        });

        public static ClientListener Listener => listener.Value;

        public static ClientWebSocket Baglan(string yol)
        {
            var _ = Listener;
            ClientWebSocket ws = new ClientWebSocket();
            ws.ConnectAsync(new Uri(Adres + yol), CancellationToken.None).Wait();
            return ws;
        }

        public static JObject Gonder(ClientWebSocket ws, string istek)
        {
            ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(istek)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            MemoryStream cevap = new MemoryStream();
            byte[] tampon = new byte[65536];
            WebSocketReceiveResult sonuc;
            do
            {
                sonuc = ws.ReceiveAsync(new ArraySegment<byte>(tampon), CancellationToken.None).Result;
                cevap.Write(tampon, 0, sonuc.Count);
            } while (!sonuc.EndOfMessage);
            return JObject.Parse(Encoding.UTF8.GetString(cevap.ToArray()));
        }

        public static JObject Gonder(string yol, string istek)
        {
            using (ClientWebSocket ws = Baglan(yol))
                return Gonder(ws, istek);
        }

        /// <summary>Runs the body with an extra reader folder that holds no card.</summary>
        public static void BosOkuyucuIle(Action govde)
        {
            string bos = Path.Combine("kartlar", "ACS ACR38U 02");
            Directory.CreateDirectory(bos);
            try
            {
                govde();
            }
            finally
            {
                Directory.Delete(bos);
            }
        }

        /// <summary>Runs the body with the second reader taken out and no terminal list cached.</summary>
        public static void TekOkuyucuIle(Action govde)
        {
            string ikinci = Path.Combine("kartlar", "ACS ACR38U 01");
            Directory.Move(ikinci, "ACS ACR38U 01");
            DongleStatics.Terminals = null;
            try
            {
                govde();
            }
            finally
            {
                Directory.Move("ACS ACR38U 01", ikinci);
                DongleStatics.Terminals = null;
            }
        }
    }
}
