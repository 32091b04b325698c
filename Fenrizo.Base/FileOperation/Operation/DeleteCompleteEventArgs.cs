/*
 * Tells DeleteComplete handlers whether the run ended through cancellation; the flag is fixed when
 * the object is built.
 */
using System;

namespace Fenrizo.Base.FileOperation.Operation
{
    public class DeleteCompleteEventArgs:EventArgs
    {
        private bool _Cancelled = false;

        public DeleteCompleteEventArgs(bool Cancelled)
        {
            _Cancelled = Cancelled;
        }

        public bool Cancelled
        {
            get { return _Cancelled; }
        }
    }
}
