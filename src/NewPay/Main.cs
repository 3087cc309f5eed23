/*
 * Keeps one cancellation source from Run to Stop. Run creates it and pushes it onto the caller's
 * stack, so the caller disposes it. Stop cancels it and clears it, so a second Stop does nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Serilog;

namespace Plugin.NewPay
{
    public static class Main
    {
        private static CancellationTokenSource run;

        public static void Run(Stack<IDisposable> subscriptions)
        {
            run = new CancellationTokenSource();
            subscriptions.Push(run);
            Log.Information("Main runs");
        }

        public static void Stop()
        {
            if (run == null)
                return;
            run.Cancel();
            run = null;
            Log.Information("Main stopped");
        }
    }
}
