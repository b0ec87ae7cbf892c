namespace tr.gov.tubitak.uekae.esya.api.cades.example.testconstants
{
    public class TestConstants
    {
        /// <summary>
        /// True: only qualified certificates (those with a QC statement) are offered for signing.
        /// </summary>
        public static bool getCheckQCStatement()
        {
            return true;
        }
    }
}
