/*
 * Drives a pan-tilt head from a background thread by calling named script functions through a
 * callback. Start launches the loop only when no live thread exists. The loop runs while
 * IsAnalyzing or IsCruising is true, checking both at the top of each pass. An analysis pass asks
 * for horizontal and vertical readings a second apart, then runs the strategy; a cruise pass pans
 * right for two seconds and stops. SetValue can switch the flags by name, and Stop aborts the
 * thread and then sends a final stop.
 */
using System.Threading;
using System.Reflection;
using IScript;

namespace PanTiltCruise
{
    public class TimeCruise : ICruiseAnalyzeScript
    {
        private Thread threadCruiseAnalyze;

        /// <summary>
        /// Every device action goes through this callback. When it is null, each action method does
        /// nothing, but the loop still runs its sleeps.
        /// </summary>
        private CallFunctionCallback scriptCallFucntion;

        private CallParameterCallback scriptCallParameter;

        private StopCallback stopCallback;

        private bool isAnalyzing;
        public bool IsAnalyzing
        {
            get { return isAnalyzing; }
            set { isAnalyzing = value; }
        }

        private bool isCruising;

        public bool IsCruising
        {
            get { return isCruising; }
            set { isCruising = value; }
        }

        private void CruiseAnalyzeThread()
        {
            // If both flags are false when Start runs, the thread exits at once and IsStarted
            // becomes false again. Clearing both flags later ends the thread after the current
            // pass.
            while (IsAnalyzing || IsCruising)
            {

                if (IsAnalyzing)
                {
                    AsyncGetHorizon();
                    Thread.Sleep(1000);
                    AsyncGetVertical();
                    Thread.Sleep(1000);
                    AnalyzeStrategy();
                }

                if (IsCruising)
                {
                    PanRight();
                    Thread.Sleep(2000);
                    PTZStop();
                }

                // Each pass waits two more seconds, so a cruise-only pass takes about four seconds
                // and a pass doing both takes about six.
                Thread.Sleep(2000);
            }
        }


        private void AsyncGetHorizon()
        {
            if (scriptCallFucntion != null)
            {
                scriptCallFucntion("AsyncGetHorizon");
            }
        }

        private void AsyncGetVertical()
        {
            if (scriptCallFucntion != null)
            {
                scriptCallFucntion("AsyncGetVertical");
            }
        }

        private void AnalyzeStrategy()
        {
            if (scriptCallFucntion != null)
            {
                scriptCallFucntion("AnalyzeStrategy");
            }
        }

        private void PanRight()
        {
            if (scriptCallFucntion != null)
            {
                scriptCallFucntion("PanRight", (byte)3);
            }
        }

        private void PTZStop()
        {
            if (scriptCallFucntion != null)
            {
                scriptCallFucntion("PTZStop");
            }
        }

        public CallFunctionCallback ScriptCallFucntion
        {
            set
            {
                scriptCallFucntion = value;
            }
        }

        public CallParameterCallback ScriptCallParameter
        {
            set
            {
                scriptCallParameter = value;
            }
        }

        public StopCallback StopCallback
        {
            set
            {
                stopCallback = value;
            }
        }

        public bool IsStarted
        {
            get
            {
                return threadCruiseAnalyze != null && threadCruiseAnalyze.IsAlive;
            }
        }

        public bool Start()
        {
            if (!IsStarted)
            {
                threadCruiseAnalyze = new Thread(CruiseAnalyzeThread);
                threadCruiseAnalyze.Start();
            }
            return true;
        }

        public bool Stop()
        {
            if (IsStarted)
            {
                // The abort can land between PanRight and PTZStop, so PTZStop is sent after Join
                // to leave the head still.
                threadCruiseAnalyze.Abort();
                threadCruiseAnalyze.Join();
                PTZStop();
            }
            return true;
        }

        public bool SetValue(string key, object value)
        {
            // GetProperty matches public properties by exact, case-sensitive name, so any public
            // property of this class, such as IsCruising, can be set this way. An unknown key
            // returns false.
            var property = GetType().GetProperty(key);

            if (property != null)
            {
                property.SetValue(this, value, null);
                return true;
            }
            else return false;
        }

        public object GetValue(string key)
        {
            var property = GetType().GetProperty(key);

            if (property != null)
                return property.GetValue(this, null);
            else return null;
        }
    }
}
