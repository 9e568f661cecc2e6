using System;

namespace ClientCore
{
    /// <summary>
    /// An action with an int argument for FrameSchedulerEx: onTriggerInt gets intVal when it fires.
    /// </summary>
    public class FrameTrigger
    {
        public int intVal;
        public Action<int> onTriggerInt;

        public void Trigger()
        {
            if (onTriggerInt != null)
            {
                onTriggerInt(intVal);
            }
        }
    }
}
