// Stand-in for the card terminal maker's SDK (SSP1126.PcPos), which no registry serves. It
// contacts no terminal: its answers come from what it is given, and each is also raised
// through PosResultReceived.
using System;
using System.Net;

namespace SSP1126.PcPos.Infrastructure
{
    public enum MediaType { IpAddress, Lan }

    public enum AccountType { Deposit, CurrentAccount }

    public enum ResponseLanguage { Persian }

    public enum AsyncType { None, Synchronization }

    public enum ReportAction { ResultReport }

    public enum ReportFilterType { StarterCode }

    public enum TransactionType { Purchase }

    public class PosResult
    {
        public string ResponseCode { get; set; }

        public string ResponseDescription { get; set; }

        public string TraceNumber { get; set; }
    }
}

namespace SSP1126.PcPos.BaseClasses
{
    using SSP1126.PcPos.Infrastructure;

    public class PcPosFactory
    {
        private static readonly Random TraceNumbers = new Random();
        private IPAddress terminalAddress;

        public event EventHandler CardSwiped;

        public event EventHandler<PosResult> PosResultReceived;

        /// <summary>Keeps the terminal's address when it is a valid IP address written in full.</summary>
        public void SetLan(string address)
        {
            terminalAddress = IPAddress.TryParse(address, out var ip) && ip.ToString() == address ? ip : null;
        }

        public void Initialization(ResponseLanguage language, int Timeout, AsyncType Async)
        {
            // Without a device there is nothing to set up: answers are always in Persian and synchronous.
        }

        public PosResult ConnectionTest()
        {
            return terminalAddress == null
                ? Answer("91", "آدرس دستگاه کارتخوان معتبر نیست", null)
                : Answer("00", "ارتباط با دستگاه کارتخوان برقرار است", null);
        }

        public PosResult PcStarterPurchase(string amount, string payerId, string billId, string extra)
        {
            if (terminalAddress == null)
                return Answer("91", "آدرس دستگاه کارتخوان معتبر نیست", null);
            if (!double.TryParse(amount, out var value) || value <= 0)
                return Answer("13", "مبلغ نامعتبر است", null);
            CardSwiped?.Invoke(this, EventArgs.Empty);
            return Answer("00", "تراکنش با موفقیت انجام شد", TraceNumbers.Next(100000, 1000000).ToString());
        }

        private PosResult Answer(string code, string description, string traceNumber)
        {
            var result = new PosResult { ResponseCode = code, ResponseDescription = description, TraceNumber = traceNumber };
            PosResultReceived?.Invoke(this, result);
            return result;
        }
    }
}
