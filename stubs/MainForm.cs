// Stand-in for the card terminal maker's sample form (SSP1126.Pc2Pos.Desktop.Tester.MainForm),
// whose handlers receive the terminal's events: each writes what it got to the trace.
using System;
using System.Diagnostics;
using SSP1126.PcPos.Infrastructure;

namespace SSP1126.Pc2Pos.Desktop.Tester
{
    public class MainForm
    {
        public void _PosClient_CardSwiped(object sender, EventArgs e)
        {
            Trace.WriteLine("Card swiped");
        }

        public void _PosClient_PosResultReceived(object sender, PosResult e)
        {
            Trace.WriteLine($"Terminal answered {e.ResponseCode}: {e.ResponseDescription}");
        }

        public void PurchaseResultReceived(PosResult result)
        {
            Trace.WriteLine($"Purchase {result.ResponseCode}: {result.ResponseDescription}, trace number {result.TraceNumber}");
        }
    }
}
