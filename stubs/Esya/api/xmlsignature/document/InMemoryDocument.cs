// Stand-in for the signing SDK (see README): a document to sign, held in memory.
namespace tr.gov.tubitak.uekae.esya.api.xmlsignature.document
{
    public class InMemoryDocument
    {
        public InMemoryDocument(byte[] aData, string aUri, string aMimeType, string aEncoding)
        {
            Data = aData;
        }

        internal byte[] Data { get; }
    }
}
