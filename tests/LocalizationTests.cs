/*
 * Tests a localization plug-in through the stubbed engine. The static constructor loads the
 * plug-in once by waking its component while console output is captured. The tests then check that
 * a postfix is attached to ObjectDB.Awake and ObjectDB.CopyOtherDB, and drive those methods with
 * hand-built items whose texts all start as "plain". Any field that keeps "plain" was left
 * untouched by the translation.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using UnityEngine;
using Xunit;

// ObjectDB.instance is static and Harmony's patches are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalreNex.Tests
{
    public class LocalizationTests
    {
        /// <summary>
        /// Holds everything written to the console while the plug-in loaded.
        /// </summary>
        private static readonly string LoadLog;

        // The plug-in is loaded once, before any test, as the loader does; what it logged is kept.
        static LocalizationTests()
        {
            // Console output is redirected, so the plug-in's load message lands in this writer.
            // The finally block puts the console back even if Awake throws, so later output is not
            // swallowed.
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try { Wake(new GameObject().AddComponent(typeof(VeldanorArmorLocalization))); }
            finally { Console.SetOut(console); }
            LoadLog = log.ToString();
        }

        // The engine calls a component's private Awake.
        private static void Wake(MonoBehaviour component) =>
            component.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(component, null);

        /// <summary>
        /// Name and tooltip start as "plain", so an assertion can tell whether a field was
        /// rewritten.
        /// </summary>
        private static StatusEffect Effect() => new StatusEffect { m_name = "plain", m_tooltip = "plain" };

        /// <summary>
        /// Passing null for set or equip models an item that lacks that status effect.
        /// </summary>
        private static GameObject Item(string name, StatusEffect set, StatusEffect equip)
        {
            var item = new GameObject { name = name };
            var shared = ((ItemDrop)item.AddComponent(typeof(ItemDrop))).m_itemData.m_shared;
            // The chained assignment sets both the name and the description to "plain".
            shared.m_name = shared.m_description = "plain";
            shared.m_setStatusEffect = set;
            shared.m_equipStatusEffect = equip;
            return item;
        }

        private static ItemDrop.ItemData.SharedData Shared(GameObject item) => item.GetComponent<ItemDrop>().m_itemData.m_shared;

        /// <summary>
        /// The returned DB is not woken, so its Awake postfix runs only if a test calls Wake on it.
        /// </summary>
        private static ObjectDB NewDB(params GameObject[] items)
        {
            var db = (ObjectDB)new GameObject().AddComponent(typeof(ObjectDB));
            db.m_items.AddRange(items);
            return db;
        }

        // The game's instance copies a DB holding these items.
        private static void CopyIntoInstance(params GameObject[] items)
        {
            // The target is woken on an empty list, so only the CopyOtherDB call reaches the given
            // items.
            ObjectDB instance = NewDB();
            Wake(instance);
            instance.CopyOtherDB(NewDB(items));
        }

        [Fact]
        public void Load_LogsAndAttachesThePostfixToBothObjectDBMethods()
        {
            Assert.Contains("[Info   :CalreNex] CalreNex loaded successfully.", LoadLog);
            MethodInfo postfix = typeof(UniversalLocalizationPatch).GetMethod(nameof(UniversalLocalizationPatch.RunLocalization));
            // Each postfix is matched by its MethodInfo against RunLocalization. Both methods must
            // carry it.
            foreach (string method in new[] { "Awake", "CopyOtherDB" })
                Assert.Contains(Harmony.GetPatchInfo(AccessTools.Method(typeof(ObjectDB), method)).Postfixes, patch => patch.PatchMethod == postfix);
        }

        [Fact]
        public void Awake_TranslatesListedItems()
        {
            GameObject chest = Item("trollchest", Effect(), null);
            Wake(NewDB(chest));
            Assert.Equal("Доспех охотника на троллей", Shared(chest).m_name);
        }

        [Fact]
        public void CopyOtherDB_TranslatesListedItemsAndLeavesTheRest()
        {
            // The mixed-case name with a "(Clone)" suffix must still resolve to the trollchest
            // entry. Its equip effect must stay "plain".
            GameObject clone = Item("TrollChest(Clone)", Effect(), Effect());
            GameObject unlisted = Item("unknownthing", Effect(), Effect());
            GameObject withoutSetName = Item("chiefchest", Effect(), null);
            GameObject withoutSetEffect = Item("trolllegs", null, null);
            GameObject withoutDesc = Item("ss_cape_bear", null, null);
            // A null entry and a GameObject without ItemDrop sit among the items and must be
            // passed over without breaking the run.
            CopyIntoInstance(clone, null, new GameObject { name = "trollhelm" }, unlisted, withoutSetName, withoutSetEffect, withoutDesc);

            var shared = Shared(clone);
            // The expected set-effect name keeps its leading space, and the comparison is exact.
            Assert.Equal(("Доспех охотника на троллей", " Охотник на троллей", "Чем больше шкаф - тем громче падает...", "plain"),
                (shared.m_name, shared.m_setStatusEffect.m_name, shared.m_setStatusEffect.m_tooltip, shared.m_equipStatusEffect.m_name));
            // Only the start of the description is checked.
            Assert.StartsWith("Тяжёлый бронзовый доспех", shared.m_description);
            Assert.Equal(("plain", "plain", "plain"), (Shared(unlisted).m_name, Shared(unlisted).m_setStatusEffect.m_name, Shared(unlisted).m_equipStatusEffect.m_name));
            // This item gets a name but no set tooltip. The tooltip stays "plain".
            Assert.Equal(("Нагрудник вождя", "plain"), (Shared(withoutSetName).m_name, Shared(withoutSetName).m_setStatusEffect.m_tooltip));
            // A missing set effect still leaves the name to be translated.
            Assert.Equal("Поножи охотника на троллей", Shared(withoutSetEffect).m_name);
            Assert.Equal(("Плащ из шкуры медведя", "plain"), (Shared(withoutDesc).m_name, Shared(withoutDesc).m_description));
        }

        [Fact]
        public void CopyOtherDB_WithoutAnInstance_ChangesNothing()
        {
            // With the static instance cleared, the test expects the postfix to leave the item as
            // it was.
            ObjectDB.instance = null;
            GameObject chest = Item("trollchest", Effect(), null);
            NewDB().CopyOtherDB(NewDB(chest));
            Assert.Equal("plain", Shared(chest).m_name);
        }

        [Theory]
        [InlineData("samuraichest", "Крылья")]
        [InlineData("chiefhelmboar", "Вождь - Кабан")]
        [InlineData("chiefhelmdeer", "Вождь - Олень")]
        [InlineData("trollhelm", "Нордстром")]
        public void BonusBranches_RenameTheEquipEffectOnlyWhenThereIsOne(string prefab, string equipName)
        {
            GameObject equipped = Item(prefab, Effect(), Effect());
            GameObject unequipped = Item(prefab, Effect(), null);
            CopyIntoInstance(equipped, unequipped);
            // When the equip effect exists it is renamed, and when it is null it must stay null
            // rather than be created.
            Assert.Equal(equipName, Shared(equipped).m_equipStatusEffect.m_name);
            Assert.Null(Shared(unequipped).m_equipStatusEffect);
        }

        [Theory]
        [InlineData("neckhelm", "neckchest", "necklegs")]
        [InlineData("ss_lightwraithhelm", "ss_lightwraith", "ss_lightwraith_legs", "ss_cape_lightwraith")]
        public void SetPiecesSharingOneEffect_LeaveOneTooltipWhicheverComesLast(params string[] pieces)
        {
            // Each piece takes a turn as the last one copied, with all pieces sharing one
            // StatusEffect. The tooltip left at the end of each run is collected, so three pieces
            // give three tooltips. Select is lazy, so the runs happen when Distinct enumerates
            // them.
            var tooltips = pieces.Select(last =>
            {
                StatusEffect set = Effect();
                CopyIntoInstance(pieces.Where(piece => piece != last).Append(last).Select(piece => Item(piece, set, null)).ToArray());
                return set.m_tooltip;
            });
            // One distinct value means the final tooltip does not depend on which piece is
            // processed last.
            Assert.Single(tooltips.Distinct());
        }

        [Fact]
        public void Sven_WritesItsSetTextsAndClearsItsEquipEffect()
        {
            GameObject sven = Item("sven", Effect(), Effect());
            // Without a set effect, the equip effect must still be cleared.
            GameObject svenWithoutSet = Item("sven", null, Effect());
            CopyIntoInstance(sven, svenWithoutSet);
            Assert.Equal(" Благоволение Драконьей Королевы", Shared(sven).m_setStatusEffect.m_name);
            Assert.Equal("Горные ветра незримо направляют ваши стрелы в цель.", Shared(sven).m_setStatusEffect.m_tooltip);
            Assert.Null(Shared(sven).m_equipStatusEffect);
            Assert.Null(Shared(svenWithoutSet).m_equipStatusEffect);
        }
    }
}
