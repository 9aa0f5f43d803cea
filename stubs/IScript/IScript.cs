// Stand-in for the host program's script contract (namespace IScript): only the callbacks and the
// interface that src/TimeCruise.cs uses. The host that loads scripts and drives the camera is not here.
namespace IScript
{
    public delegate void CallFunctionCallback(string functionName, params object[] parameters);

    public delegate object CallParameterCallback(string parameterName);

    public delegate void StopCallback();

    public interface ICruiseAnalyzeScript
    {
        bool IsAnalyzing { get; set; }
        bool IsCruising { get; set; }
        CallFunctionCallback ScriptCallFucntion { set; }
        CallParameterCallback ScriptCallParameter { set; }
        StopCallback StopCallback { set; }
        bool IsStarted { get; }
        bool Start();
        bool Stop();
        bool SetValue(string key, object value);
        object GetValue(string key);
    }
}
