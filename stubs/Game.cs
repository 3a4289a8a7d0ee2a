// Stand-in for the game's own types: only what the plug-in and the example call. The game is a
// host program and is not rebuilt; ObjectDB's two methods do their plain work so that Harmony
// can patch them.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;

    public List<GameObject> m_items = new List<GameObject>();

    // Called by the engine when the component wakes: this DB becomes the game's instance.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        instance = this;
    }

    // Takes the other DB's items into this one.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyOtherDB(ObjectDB other)
    {
        m_items = new List<GameObject>(other.m_items);
    }
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    public class ItemData
    {
        public SharedData m_shared = new SharedData();

        public class SharedData
        {
            public string m_name;
            public string m_description;
            public StatusEffect m_setStatusEffect;
            public StatusEffect m_equipStatusEffect;
        }
    }
}

public class StatusEffect
{
    public string m_name;
    public string m_tooltip;
}
