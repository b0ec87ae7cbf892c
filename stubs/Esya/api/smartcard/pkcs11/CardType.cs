// Stand-in for the signing SDK (see README): the card types; every card in kartlar/ is of the one type.
namespace tr.gov.tubitak.uekae.esya.api.smartcard.pkcs11
{
    public class CardType
    {
        public static readonly CardType AKIS = new CardType("AKIS");

        private readonly string mAd;

        private CardType(string aAd)
        {
            mAd = aAd;
        }

        public static CardType[] getCardTypes()
        {
            return new[] { AKIS };
        }

        public override string ToString()
        {
            return mAd;
        }
    }
}
