/*
 * Stop raises StopMonitor when AbortMonitor is called, and each MoveAbort subscribes in its
 * constructor and forwards that event to its form's MonitorStop, so only a MoveAbort built before
 * the call reacts.
 */
using System;

namespace EIPBuilder.EIP
{
    public class StopMonitorEventArgs : EventArgs
    {
    }
    public class Stop
    {
        public event Action<object, StopMonitorEventArgs> StopMonitor;

        public void AbortMonitor()
        {
            // With no subscribers, AbortMonitor does nothing.
            if (this.StopMonitor != null)
            {
                this.StopMonitor(this, new StopMonitorEventArgs());
            }
        }
    }

    public class MoveAbort
    {
        private Stop stop;
        private DataExchForm form;
        public MoveAbort(Stop stop, DataExchForm form)
        {
            // Stop keeps this handler, so each MoveAbort built on one Stop adds another
            // MonitorStop call.
            stop.StopMonitor += this.MonitorAbort;
            this.stop = stop;
            this.form = form;
        }

        public void MonitorAbort(object sender, StopMonitorEventArgs e)
        {
            this.form.MonitorStop();
        }
    }
}
