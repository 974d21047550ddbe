/*
 * Provides a WebClient whose requests time out after a set number of milliseconds, plus a helper
 * that turns download failures into user messages according to their cause.
 */
namespace StockAnalysis.Helper
{
    using System;
    using System.Net;

    /// <summary>
    /// Represents WebClientEx for actual time
    /// </summary>
    public class WebClientEx : WebClient
    {
        private int _timeout;
        public WebClientEx(int timeout)
        {
            _timeout = timeout;
        }

        /// <summary>
        /// Applies the timeout to every request this client creates, so a synchronous download
        /// stops waiting after it. The CSV downloads pass Def.TimeOut, which is 8000 ms.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest lWebRequest = base.GetWebRequest(address);
            lWebRequest.Timeout = _timeout;
            return lWebRequest;
        }

        /// <summary>
        /// Sends statement with proper message type
        /// </summary>
        /// <param name="e"></param>
        /// <param name="sourceName"></param>
        public static void SendException(WebException e, string sourceName)
        {
            // A protocol error with a 404 response becomes an alert, and a protocol error with any
            // other response status sends no message. A timeout becomes an error, and every other
            // failure, including a protocol error with no response, becomes a connection error.
            if (e.Status == WebExceptionStatus.ProtocolError && e.Response != null)
            {
                HttpWebResponse resp = e.Response as HttpWebResponse;
                if (resp.StatusCode == HttpStatusCode.NotFound)
                {
                    new Msg(MsgType.ALERT, sourceName + " Data nejsou aktuálně dostupná, poskytovatel odmítl požadavek").Send();
                }
            }

            else if (e.Status == WebExceptionStatus.Timeout)
            {
                new Msg(MsgType.ERROR, sourceName + " Chyba připojení, vypršel časový limit pro zpracování žádosti").Send();
            }

            else new Msg(MsgType.ERROR, sourceName + " Chyba při přístupu k vzdáleném serveru, zkontrolujte připojení k internetu").Send();
        }

    }
}
