/*
 * A plain holder of nine string properties with no behavior; ResultType is text here, unlike
 * EllaToResult's enum ResultType.
 */
namespace WebSockets.Models
{
    /// <summary>
    /// What imzaDogrula reports of a verified XML signature.
    /// </summary>
    public class ProValidationResult
    {
        public string CheckResult { get; set; }

        public string Data { get; set; }

        public string ResultType { get; set; }

        public string SerialNumber { get; set; }

        public string SignatureMethod { get; set; }

        public string SignatureType { get; set; }

        public string SigningCertificate { get; set; }

        public string SigningTime { get; set; }

        public string ValidationResult { get; set; }
    }
}
