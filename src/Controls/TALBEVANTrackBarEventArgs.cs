/*
 * Carries an old and a new integer value to event handlers; both are fixed once the object is
 * constructed.
 */
using System;

namespace BelreTo.Controls
{
    public class TALBEVANTrackBarEventArgs : EventArgs
    {
        public TALBEVANTrackBarEventArgs(int oldValue, int newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public int OldValue { get; private set; }
        public int NewValue { get; private set; }
    }
}
