/*
 * WebClient whose requests use a timeout given in seconds, plus a helper that turns a WebException
 * into a user-facing message for the named data source.
 */
using System;
using System.Net;

namespace StockAnalysis.Tools
{
    public class WebClientEx : WebClient
    {
        public WebClientEx(int timeout = 300)
        {
            Timout = timeout;
        }

        public int Timout { get; private set; }

        public static Msg CreateMessage(WebException e, string sourceName)
        {
            // Only an HTTP 404 becomes an alert; other protocol errors fall through to the generic
            // error below.
            if (e.Status == WebExceptionStatus.ProtocolError && e.Response != null)
            {
                HttpStatusCode status = ((HttpWebResponse) e.Response).StatusCode;
                if (status == HttpStatusCode.NotFound)
                {
                    return new Msg(MsgType.Alert, sourceName, "Data nejsou aktuálně dostupná, poskytovatel odmítl požadavek");
                }
            }
            switch (e.Status)
            {
                // A timeout gets its own error message; every other status falls through to the
                // connection error.
                case WebExceptionStatus.Timeout:
                    return new Msg(MsgType.Error, sourceName, "Chyba připojení, vypršel časový limit pro zpracování žádosti");
            }
            return new Msg(MsgType.Error, sourceName, "Chyba při přístupu k serveru, problém s připojením k internetu");
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest wr = base.GetWebRequest(address);
            if (wr != null)
            {
                // Converts seconds to milliseconds, so the default 300 becomes 300000 ms. A null
                // request is returned unchanged.
                wr.Timeout = Timout * 1000;
            }
            return wr;
        }
    }
}
