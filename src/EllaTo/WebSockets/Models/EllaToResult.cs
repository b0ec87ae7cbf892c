using EllaTo;

namespace WebSockets.Models
{
    /// <summary>
    /// The answer to every WebSocket request, sent back as JSON.
    /// </summary>
    public class EllaToResult
    {
        public string RefId { get; set; }

        public string ResultData { get; set; }

        public string ResultMesaj { get; set; }

        public ImzaEnums.ResultStatus ResultType { get; set; }

        public object ResultObject { get; set; }
    }
}
