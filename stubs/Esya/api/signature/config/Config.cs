// Stand-in for the signing SDK (see README): container settings; the stand-in calls no time-stamp
// server, so it keeps none of them.
namespace tr.gov.tubitak.uekae.esya.api.signature.config
{
    public class Config
    {
        public void setTimestampConfig(TimestampConfig aTimestampConfig)
        {
        }
    }
}
