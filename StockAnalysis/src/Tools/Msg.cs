using System;
using System.Windows;
using System.Windows.Media;

namespace StockAnalysis.Tools
{
    public class Msg
    {
        /// <summary>
        /// Indexed by (int)MsgType, so the enum order must match: blue, orange, red. Built when a
        /// colour is read, so Application.Current must exist by then.
        /// </summary>
        private static SolidColorBrush[] MsgColors => new SolidColorBrush[]
        {
            (SolidColorBrush)Application.Current.Resources["BlueColorBrush"],
            new SolidColorBrush(Colors.Orange),
            new SolidColorBrush(Colors.Red)
        };

        public Msg(MsgType type, string sourceName, string message)
        {
            Type = type;
            Message = message;
            SourceName = sourceName;
        }

        public static Action<Msg> Listener { get; set; }
        public string SourceName { get; private set; }
        public string Message { get; private set; }
        public MsgType Type { get; private set; }
        public SolidColorBrush MsgColor => MsgColors[(int)Type];

        public static void Send(Msg message)
        {
            // Listener must be set before any message is sent.
            Listener(message);
        }

        public void Send()
        {
            Listener(this);
        }
    }
}
