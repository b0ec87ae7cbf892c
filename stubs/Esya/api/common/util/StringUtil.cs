// Stand-in for the signing SDK (see README): byte arrays as hex text.
using System;

namespace tr.gov.tubitak.uekae.esya.api.common.util
{
    public class StringUtil
    {
        public static string ToString(byte[] aBytes)
        {
            return BitConverter.ToString(aBytes).Replace("-", "");
        }
    }
}
