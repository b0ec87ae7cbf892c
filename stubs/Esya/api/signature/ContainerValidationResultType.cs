// Stand-in for the signing SDK (see README): the outcome of checking every signature of a container.
namespace tr.gov.tubitak.uekae.esya.api.signature
{
    public enum ContainerValidationResultType
    {
        ALL_VALID,
        CONTAINS_INVALID,
        NO_SIGNATURE
    }
}
