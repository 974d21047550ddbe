/*
 * Represents one buy or sell signal as a trade that stays open until it is closed once, either by
 * an opposite signal through Process or by Tick when a time, profit or loss limit is hit. Closing
 * records the close type, the profit in price and as a fraction, and the whole days held.
 * ResetTrade reopens the trade with the same entry.
 */
using System;

namespace StockAnalysis.Core
{
    public class Signal
    {
        public Signal(DateTime date, double price, bool buy)
        {
            Price = price;
            Date = date;
            Type = buy ? SignalType.Buy : SignalType.Sell;
        }
        /// <summary>
        /// Lets Tick create closing signals of the Frame, ProfitLimit and LossLimit types.
        /// </summary>
        private Signal(DateTime date, double price, SignalType type)
        {
            Price = price;
            Date = date;
            Type = type;
        }
        public SignalType Type { get; private set; }
        public DateTime Date { get; private set; }
        public double Price { get; private set; }
        public SignalType? CloseType { get; private set; }
        public double ProfitPc { get; private set; }
        public double Profit { get; private set; }
        public int TradeTime { get; private set; }
        public int GetDays()
        {
            // Takes the whole days of the OLE Automation date, so differences between two signals
            // give the trade length in days.
            return (int)Date.ToOADate();
        }
        public void Process(Signal signal)
        {
            // A trade closes only once, and later calls are ignored.
            if (CloseType != null)
            {
                return;
            }
            if (Type == signal.Type)
            {
                throw new ArgumentException("Nelze zpracovat stejným typem signálu", "signal");
            }
            TradeTime = signal.GetDays() - GetDays();
            CloseType = signal.Type;
            // A buy at 100 closed at 110 gives ProfitPc 0.10 and Profit 10. A sell at 100 closed
            // at 90 gives ProfitPc 100/90 - 1 ≈ 0.111 and Profit 10.
            if (Type == SignalType.Buy)
            {
                ProfitPc = signal.Price / Price - 1;
                Profit = signal.Price - Price;
            }
            else
            {
                ProfitPc = Price / signal.Price - 1;
                Profit = Price - signal.Price;
            }
        }
        public void Tick(Data data, int timeFrame, double profitLimitPc, double lossLimitPc)
        {
            if (CloseType != null)
            {
                return;
            }
            // Checks run in the order time frame, profit, then loss, and the first one that fires
            // closes the trade. A limit of 0 or less turns its check off.
            if (timeFrame > 0)
            {
                if (data.Date >= Date.AddDays(timeFrame))
                {
                    Process(new Signal(data.Date, data.Close, SignalType.Frame));
                    return;
                }
            }
            if (profitLimitPc > 0)
            {
                if (Type == SignalType.Buy)
                {
                    // Limits are fractions of the entry price, so 0.05 at an entry of 100 closes a
                    // buy at a close of 105 or above.
                    if (data.Close >= Price + (Price * profitLimitPc))
                    {
                        Process(new Signal(data.Date, data.Close, SignalType.ProfitLimit));
                        return;
                    }
                }
                else if (data.Close <= Price - (Price * profitLimitPc))
                {
                    Process(new Signal(data.Date, data.Close, SignalType.ProfitLimit));
                    return;
                }
            }
            if (lossLimitPc > 0)
            {
                if (Type == SignalType.Buy)
                {
                    if (data.Close <= Price - (Price * lossLimitPc))
                    {
                        Process(new Signal(data.Date, data.Close, SignalType.LossLimit));
                        return;
                    }
                }
                else if (data.Close >= Price + (Price * lossLimitPc))
                {
                    Process(new Signal(data.Date, data.Close, SignalType.LossLimit));
                }
            }
        }
        /// <summary>
        /// Keeps Type, Date and Price so the same entry can be run again with other limits.
        /// </summary>
        public void ResetTrade()
        {
            CloseType = null;
            ProfitPc = 0;
            Profit = 0;
            TradeTime = 0;
        }
    }
}
