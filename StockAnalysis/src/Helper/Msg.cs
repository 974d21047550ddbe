/*
 * Represents a status message with a severity, sent to one registered listener. The severity
 * chooses the brush used to show the message.
 */
namespace StockAnalysis.Helper
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    public class Msg
    {
        /// <summary>
        /// Indexed by the numeric MsgType value: 0 gets the application's blue brush, 1 orange and
        /// 2 red. The resource is read when the class is first used, so Application.Current must
        /// exist by then.
        /// </summary>
        private static readonly SolidColorBrush[] brushes =
        {
            Application.Current.Resources["BlueColorBrush"] as SolidColorBrush,
            new SolidColorBrush(Colors.Orange),
            new SolidColorBrush(Colors.Red)
        };

        private static Action<Msg> msgListener;

        public SolidColorBrush GetBrush
        {
            get { return brushes[(int)Type]; }
        }

        public MsgType Type { get; private set; }
        public string Text { get; private set; }

        public Msg(MsgType type, string text)
        {
            Type = type;
            Text = text;
        }

        /// <summary>
        /// Sends notification to message listener
        /// </summary>
        public void Send()
        {
            msgListener(this);
        }

        public static void RegisterListener(Action<Msg> listener)
        {
            // Replaces any earlier listener, so only one receives messages. A listener must be
            // registered before Send is called.
            msgListener = listener;
        }

    }

}
