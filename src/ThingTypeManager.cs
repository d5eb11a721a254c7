/*
 * Holds one process-wide registry, reached through Instance, that maps int ids to PacketThingType
 * objects. setType overwrites any earlier type for the same id, and getType logs a warning and
 * returns null for an id that was never set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ThingTypeManager
{
    private Dictionary<int, PacketThingType> types = new Dictionary<int, PacketThingType>();

    public ThingTypeManager()
    {
    }

    private static readonly ThingTypeManager _instance = new ThingTypeManager();

    public static ThingTypeManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public void setType(int id, PacketThingType type)
    {
        try
        {
            types[id] = type;
        }
        catch (Exception e)
        {
            Debug.LogError(id + " ThingTypeManager error add PacketThingType.\n" + e.Message);
        }
    }

    public PacketThingType getType(int id)
    {
        if (!types.ContainsKey(id))
        {
            Debug.LogWarning("ThingTypeManager.id=" + id);
            return null;
        }

        return types[id];
    }
}
