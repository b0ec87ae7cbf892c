// Stand-in for the signing SDK (see README): a document in a file.
using System.IO;

namespace tr.gov.tubitak.uekae.esya.api.xmlsignature.document
{
    public class FileDocument
    {
        public FileDocument(FileInfo aFile)
        {
            File = aFile;
        }

        internal FileInfo File { get; }
    }
}
