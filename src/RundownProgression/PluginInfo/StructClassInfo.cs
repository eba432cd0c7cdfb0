/*
 * Defines the door-sync packet: dimension, layer and zone index that together pick one door.
 */
namespace RundownProgression.PluginInfo
{
    public static class StructClassInfo
    {
        public struct SecurityTokenStruct
        {
            public int DoorDimensionIndex;
            public int DoorLayer;
            public int DoorZoneIndex;
        }
    }
}
