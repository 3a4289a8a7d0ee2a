/*
 * Loads as a BepInEx plugin and, on Awake, applies this assembly's Harmony patches, then logs
 * success.
 */
using BepInEx;
using HarmonyLib;
using UnityEngine;

namespace CalreNex
{
    [BepInPlugin("veldanorarmor.russian", "CalreNex", "1.1.2")]
    public class VeldanorArmorLocalization : BaseUnityPlugin
    {
        private void Awake()
        {
            Harmony harmony = new Harmony("veldanorarmor.russian");
            // With no arguments, scans the calling assembly for patch classes.
            harmony.PatchAll();
            Logger.LogInfo("CalreNex loaded successfully.");
        }
    }
}
