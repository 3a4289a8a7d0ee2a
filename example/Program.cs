// Does the host's part and no more: loads the plug-in as the loader does, then builds the
// game's ObjectDB from the prefab names on the command line, wakes it, and has it copy a fresh DB.
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using UnityEngine;

Type pluginType = Assembly.Load("CalreNex").GetTypes().First(type => type.GetCustomAttribute<BepInPlugin>() != null);
Wake(new GameObject { name = "BepInEx_Manager" }.AddComponent(pluginType));

ObjectDB db = MakeDB(args);
Wake(db);
Console.WriteLine("After ObjectDB.Awake:");
Print(db);

db.CopyOtherDB(MakeDB(args));
Console.WriteLine("After ObjectDB.CopyOtherDB:");
Print(db);

// The engine calls a component's private Awake when it wakes.
static void Wake(MonoBehaviour component) =>
    component.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(component, null);

static ObjectDB MakeDB(string[] prefabNames)
{
    var db = (ObjectDB)new GameObject { name = "_GameMain" }.AddComponent(typeof(ObjectDB));
    foreach (string prefabName in prefabNames)
    {
        var item = new GameObject { name = prefabName };
        var shared = ((ItemDrop)item.AddComponent(typeof(ItemDrop))).m_itemData.m_shared;
        shared.m_name = $"{prefabName} name";
        shared.m_description = $"{prefabName} description";
        shared.m_setStatusEffect = new StatusEffect { m_name = $"{prefabName} set", m_tooltip = $"{prefabName} set tooltip" };
        shared.m_equipStatusEffect = new StatusEffect { m_name = $"{prefabName} equip", m_tooltip = $"{prefabName} equip tooltip" };
        db.m_items.Add(item);
    }
    return db;
}

static void Print(ObjectDB db)
{
    foreach (GameObject item in db.m_items)
    {
        var shared = item.GetComponent<ItemDrop>().m_itemData.m_shared;
        Console.WriteLine($"  {item.name}: {shared.m_name} | {shared.m_description}");
        Console.WriteLine($"    set: {Effect(shared.m_setStatusEffect)}");
        Console.WriteLine($"    equip: {Effect(shared.m_equipStatusEffect)}");
    }
}

static string Effect(StatusEffect effect) => effect == null ? "none" : $"{effect.m_name} | {effect.m_tooltip}";
