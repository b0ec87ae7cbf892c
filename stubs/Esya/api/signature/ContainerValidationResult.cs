// Stand-in for the signing SDK (see README): the result of checking a container's signatures.
namespace tr.gov.tubitak.uekae.esya.api.signature
{
    public class ContainerValidationResult
    {
        private readonly ContainerValidationResultType mType;

        internal ContainerValidationResult(ContainerValidationResultType aType)
        {
            mType = aType;
        }

        public ContainerValidationResultType getResultType()
        {
            return mType;
        }
    }
}
