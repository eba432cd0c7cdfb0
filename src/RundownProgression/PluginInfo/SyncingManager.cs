/*
 * Handles the door-lock packet on receiving machines and makes the same DoorCanInteract change
 * that the master made. It resolves the zone from the packet's three indices. It returns early if
 * the floor, zone, gate, door or lock component is missing, so a packet that arrives before the
 * level is built is dropped, not retried.
 */
using ExtraSettings.PluginInfo;
using GTFO.API;
using Il2CppInterop.Runtime.InteropTypes;
using LevelGeneration;
using SNetwork;
using System;


namespace RundownProgression.PluginInfo
{
    public static class SyncingManager
    {
        

        public static void SyncDoorLock(ulong sender, StructClassInfo.SecurityTokenStruct Packet)
        {
            if (Builder.CurrentFloor == null)
                return;

            // These casts back to enums reverse the int casts made when the packet was built in
            // GS_InLevel_Enter.
            if (!Builder.CurrentFloor.TryGetZoneByLocalIndex((eDimensionIndex)Packet.DoorDimensionIndex, (LG_LayerType)Packet.DoorLayer, (GameData.eLocalZoneIndex)Packet.DoorZoneIndex, out LG_Zone Zone) || Zone == null)
                return;

            if (Zone.m_sourceGate == null || Zone.m_sourceGate.SpawnedDoor == null)
                return;

            // TryCast yields null for a door that is not a security door, which the next check
            // handles.
            LG_SecurityDoor TargetDoor = Zone.m_sourceGate.SpawnedDoor.TryCast<LG_SecurityDoor>();

            if (TargetDoor == null || TargetDoor.m_locks == null)
                return;

            // This is the same remove-then-add pair the master runs, so both sides subscribe a
            // handler that returns false.
            TargetDoor.m_locks.DoorCanInteract -= (Il2CppSystem.Func<bool>)((Func<bool>)(() => TargetDoor.InteractionAllowed));
            TargetDoor.m_locks.DoorCanInteract += (Il2CppSystem.Func<bool>)((Func<bool>)(() => false));

            PluginSetup.logSource.LogDebug("Removing Interaction on door");
        }
    }
}
