// Example host: stands in for the host program, which creates the script, wires its callback and
// starts it. The camera is a callback that prints each call it gets.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using IScript;
using PanTiltCruise;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var clock = Stopwatch.StartNew();
            ICruiseAnalyzeScript script = new TimeCruise();
            script.ScriptCallFucntion = (name, parameters) =>
                Console.WriteLine("{0,5:F1}s {1}({2})", clock.Elapsed.TotalSeconds, name, string.Join(", ", parameters));

            foreach (var setting in args.Skip(1))
            {
                if (!script.SetValue(setting, true))
                    Console.WriteLine("{0} is no setting", setting);
            }

            script.Start();
            Console.WriteLine("IsStarted: {0}", script.GetValue("IsStarted"));
            Thread.Sleep(int.Parse(args[0]) * 1000);
            script.Stop();
            Console.WriteLine("IsStarted: {0}", script.GetValue("IsStarted"));
        }
    }
}
