// Stand-in for BepInEx 6 (IL2CPP): the plug-in attributes, BasePlugin and its log source.
using System;
using System.Reflection;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID, Name, Version;

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInProcess : Attribute
    {
        public string ProcessName;

        public BepInProcess(string ProcessName) => this.ProcessName = ProcessName;
    }
}

namespace BepInEx.Unity.IL2CPP
{
    public abstract class BasePlugin
    {
        public ManualLogSource Log { get; }

        protected BasePlugin() => Log = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);

        public abstract void Load();
    }
}

namespace BepInEx.Unity.IL2CPP.Utils
{
    /// <summary>
    /// Empty in this stub, while BepInEx's class provides extension methods such as StartCoroutine
    /// for running IEnumerator coroutines on a MonoBehaviour.
    /// </summary>
    public static class MonoBehaviourExtensions { }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName { get; }

        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public void LogWarning(object data) => Console.WriteLine($"[Warning:{SourceName}] {data}");

        public void LogDebug(object data) => Console.WriteLine($"[Debug  :{SourceName}] {data}");
    }
}
