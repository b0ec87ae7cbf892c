/*
 * Holds two data shapes: SONUC, a result code and message read back from JSON, and
 * TerminalListesi, a reader's position and name.
 */
using WebSockets.Models;

namespace EllaTo
{
    namespace TALRITEC
    {
        public class SONUC
        {
            public string SONUC_KODU { get; set; }

            public string SONUC_MESAJI { get; set; }
        }
    }


    public struct TerminalListesi
    {
        public decimal index { get; set; }

        public string terminal_name { get; set; }
    }
}
