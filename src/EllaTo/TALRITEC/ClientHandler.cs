using System;
using EllaTo;
using Newtonsoft.Json;
using WebSocketSharp;
using WebSocketSharp.Server;
using WebSockets.Models;

namespace TALRITEC
{
    /// <summary>
    /// One WebSocket connection. Each text message is a JSON request: on "/" it goes to
    /// IslemGerceklestir, on "/pdf" to PdfIslemGerceklestir, with method and tc from the query
    /// string. The answer is the EllaToResult as JSON.
    /// </summary>
    public class ClientHandler : WebSocketBehavior
    {
        public bool Pdf { get; set; }

        protected override void OnMessage(MessageEventArgs e)
        {
            string method = Context.QueryString["method"];
            string tc = Context.QueryString["tc"] ?? "-1";
            EllaToResult result;
            try
            {
                result = Pdf ? EllaToHelper.PdfIslemGerceklestir(e.Data, method, tc) : EllaToHelper.IslemGerceklestir(e.Data, method, tc);
            }
            catch (Exception ex)
            {
                ClientListener.ListenerInstance.WriteBoardMessage("Hata: " + ex);
                result = new EllaToResult { ResultType = ImzaEnums.ResultStatus.Hatali, ResultMesaj = ex.Message };
            }
            Send(JsonConvert.SerializeObject(result));
        }
    }
}
