// Stand-in for the signing SDK (see README): the card readers are the subfolders of kartlar/ in the
// working folder, in name order; the slot number is a reader's position in that order.
using System;
using System.IO;
using System.Linq;
using tr.gov.tubitak.uekae.esya.api.common.util.bag;

namespace tr.gov.tubitak.uekae.esya.api.smartcard.pkcs11
{
    public class SmartOp
    {
        private static string kartKlasoru()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "kartlar");
        }

        public static string[] getCardTerminals()
        {
            if (!Directory.Exists(kartKlasoru()))
                return new string[0];
            return Directory.GetDirectories(kartKlasoru()).Select(Path.GetFileName).OrderBy(ad => ad, StringComparer.Ordinal).ToArray();
        }

        /// <summary>The card in the slot: its .pfx file, or null for a reader without a card.</summary>
        internal static string kartDosyasi(long aSlot)
        {
            string[] okuyucular = getCardTerminals();
            if (aSlot < 0 || aSlot >= okuyucular.Length)
                return null;
            return Directory.GetFiles(Path.Combine(kartKlasoru(), okuyucular[aSlot]), "*.pfx").OrderBy(ad => ad, StringComparer.Ordinal).FirstOrDefault();
        }

        public static Pair<long, CardType> getSlotAndCardType(string aTerminal)
        {
            long slot = findSlotNumber(CardType.AKIS, aTerminal);
            if (slot == -1)
                throw new InvalidOperationException("Kart bulunamadı: " + aTerminal);
            return new Pair<long, CardType>(slot, CardType.AKIS);
        }

        /// <summary>
        /// The first reader holding a card whose name starts with aTerminal (the empty name and
        /// null match every reader), as PKCS#11 slot descriptions are compared; -1 when none.
        /// </summary>
        public static long findSlotNumber(CardType aCardType, string aTerminal = null)
        {
            string[] okuyucular = getCardTerminals();
            for (long i = 0; i < okuyucular.Length; i++)
            {
                if (okuyucular[i].StartsWith(aTerminal ?? "", StringComparison.Ordinal) && kartDosyasi(i) != null)
                    return i;
            }
            return -1;
        }
    }
}
