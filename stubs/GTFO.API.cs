// Stand-in for GTFO-API's NetworkAPI: one process plays every player, so an event goes to every handler of its name.
using System;
using System.Collections.Generic;
using SNetwork;

namespace GTFO.API
{
    public static class NetworkAPI
    {
        private static readonly Dictionary<string, List<Delegate>> handlers = new();

        public static void RegisterEvent<T>(string eventName, Action<ulong, T> onReceive) where T : struct
        {
            if (!handlers.TryGetValue(eventName, out var list))
                handlers[eventName] = list = new List<Delegate>();
            list.Add(onReceive);
        }

        public static void InvokeEvent<T>(string eventName, T payload) where T : struct
        {
            if (handlers.TryGetValue(eventName, out var list))
                foreach (Action<ulong, T> handler in list)
                    handler(SNet.LocalPlayer.Lookup, payload);
        }
    }
}
