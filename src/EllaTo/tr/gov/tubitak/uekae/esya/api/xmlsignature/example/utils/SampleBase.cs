using System;

namespace tr.gov.tubitak.uekae.esya.api.xmlsignature.example.utils
{
    public class SampleBase
    {
        /// <summary>
        /// The program's folder; the build puts config/ there.
        /// </summary>
        public static readonly string ROOT_DIR = AppDomain.CurrentDomain.BaseDirectory;
    }
}
