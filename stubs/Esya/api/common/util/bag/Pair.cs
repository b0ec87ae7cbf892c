// Stand-in for the signing SDK (see README): a pair of values.
namespace tr.gov.tubitak.uekae.esya.api.common.util.bag
{
    public class Pair<A, B>
    {
        private readonly A mObj1;
        private readonly B mObj2;

        public Pair(A aObj1, B aObj2)
        {
            mObj1 = aObj1;
            mObj2 = aObj2;
        }

        public A getmObj1() { return mObj1; }

        public B getmObj2() { return mObj2; }
    }
}
