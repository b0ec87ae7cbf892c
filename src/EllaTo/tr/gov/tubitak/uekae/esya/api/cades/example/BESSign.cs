namespace tr.gov.tubitak.uekae.esya.api.cades.example
{
    /// <summary>
    /// BES signing sample; imzala.SetVeri creates it but signs through eReceteImzalaByte.
    /// </summary>
    public class BESSign
    {
    }
}
