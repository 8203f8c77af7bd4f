/*
 * Host-side support for a player copying one effect from another class. PickProgrammerCopyEffect
 * draws an effect name from ProgrammerCopyEffectPool, and ApplyProgrammerCopyEffect grants it
 * either once or through the timer path, chosen by the record's Interval. Whatever is handed out
 * is written into the shared ProgrammerCopy record: item names, objects dropped at the player's
 * feet, an equipped backpack, status and stamina deltas, and the petrify level before the grant.
 * CleanupProgrammerCopy reads that record to reverse the grant. The give helpers find the record
 * through GetActiveProgrammerCopy, so it must already be in _programmerCopies under the player's
 * id before a grant runs, or dropped items and equipped backpacks go untracked.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using Photon.Pun;
using Photon.Realtime;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RollOfTheScout
{
    // ============================================================
    // 主控（主机权威）：程序员「开挂·复制」——按来源职业复制一项效果、
    // 登记发放内容以便撤销、决定续发间隔。
    // ============================================================
    public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
    {
        /// <summary>
        /// Reverses each grant written in the record, using each field as the undo instruction.
        /// Items are removed by name, dropped objects are destroyed over the network, and status
        /// and stamina changes are applied again with the opposite sign. Petrify is set back to the
        /// saved level. Sprint and infinite stamina cannot be removed, so for those only the log
        /// text differs.
        /// </summary>
        private void CleanupProgrammerCopy(ProgrammerCopy rec, string reason)
        {
            // A missing record means nothing was granted, so there is nothing to undo.
            if (rec == null)
                return;

            Character target = rec.Target;
            // Without a live target or its network view, none of the removal calls can run, so the
            // record is left as it is.
            if (target == null || target.photonView == null)
                return;

            // Items that went into inventory slots are tracked only by prefab name, and removal
            // works by that name.
            if (!string.IsNullOrEmpty(rec.Item1))
                HostApi.RemoveItemsFromInventorySlots(target, rec.Item1);
            if (!string.IsNullOrEmpty(rec.Item2))
                HostApi.RemoveItemsFromInventorySlots(target, rec.Item2);

            if (rec.GroundItems != null)
            {
                // These are the copies that spawned at the player's feet because the inventory was
                // full. Null entries are skipped because the object may already be gone, for
                // example picked up or destroyed.
                foreach (GameObject go in rec.GroundItems)
                {
                    if (go != null)
                        PhotonNetwork.Destroy(go);
                }
                // Clearing the list stops a second cleanup from destroying the same objects again.
                rec.GroundItems.Clear();
            }

            // This flag is set only when the copy equipped a backpack into an empty backpack slot,
            // so a backpack the player already wore is kept.
            if (rec.RemoveBackpack)
                HostApi.RemoveBackpack(target);
            // The negated amount undoes the grant. For example, Leader's curse of +X is removed
            // with -X, and Scout's -0.02 injury is returned as +0.02.
            if (rec.Status1.HasValue)
                HostApi.ApplyStatus(target, rec.Status1.Value, -rec.Status1Amount);
            if (rec.Status2.HasValue)
                HostApi.ApplyStatus(target, rec.Status2.Value, -rec.Status2Amount);
            // Zero means no stamina was granted, so the call is skipped.
            if (rec.StaminaUndo != 0f)
                HostApi.BoostExtraStamina(target, -rec.StaminaUndo);
            // A negative PetrifyRestore means no petrify level was saved. Zero or more is the
            // exact level read before the grant, and it is restored as an absolute value.
            if (rec.PetrifyRestore >= 0)
                HostApi.SetPetrify(target, rec.PetrifyRestore);

            Plugin.Log.LogInfo("[RollOfTheScout] 开挂·复制清理（" + reason + "）：" + Nick(target)
                + " 撤销【" + ClassLedger.Describe(rec.SourceClass) + "·" + rec.Effect + "】"
                + (rec.StopRefreshOnly ? "（加速 / 无限体力无法远端移除，已停止续发）" : "。"));
        }

        /// <summary>
        /// True as soon as any listed status is above zero. An empty list gives false.
        /// </summary>
        private bool HasAnyNegativeStatus(Character p, List<CharacterAfflictions.STATUSTYPE> types)
        {
            foreach (CharacterAfflictions.STATUSTYPE type in types)
            {
                if (HostApi.GetStatus(p, type) > 0f)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True if the inventory holds at least one of the three configured insect items.
        /// </summary>
        private bool HasProgrammerInsect(Character p)
        {
            return CountItemInInventory(p, ModConfig.Programmer.BugTickItem.Value) > 0
                || CountItemInInventory(p, ModConfig.Programmer.BugScorpionItem.Value) > 0
                || CountItemInInventory(p, ModConfig.Programmer.BugWormItem.Value) > 0;
        }

        /// <summary>
        /// A class can be copied only if its pool has at least one effect name. Classes that fall
        /// to the default branch of the pool switch have no pool and give false.
        /// </summary>
        private static bool HasObtainableProgrammerCopyEffect(ClassType cls)
        {
            string[] pool = ProgrammerCopyEffectPool(cls);
            return pool != null && pool.Length != 0;
        }

        /// <summary>
        /// Parses the configured list of status names and caches the result. It parses again only
        /// when the raw string changes or the cache is empty, so a config that yields no valid
        /// types is parsed on every call. The cached list itself is returned, so any change a
        /// caller makes to it changes the cache.
        /// </summary>
        private List<CharacterAfflictions.STATUSTYPE> GetProgrammerStatusTypes()
        {
            string raw = ModConfig.Programmer.CheatCleanTypes.Value;
            if (raw == _programmerStatusTypesRaw && _programmerStatusTypes.Count > 0)
                return _programmerStatusTypes;

            _programmerStatusTypesRaw = raw;
            _programmerStatusTypes.Clear();
            // Enum.TryParse also accepts numeric strings, so IsDefined is needed to reject numbers
            // that name no member. The Contains check drops duplicates, so "Cold,Cold" gives a
            // single entry.
            foreach (string name in WeightedPicker.ParseList(raw))
            {
                if (Enum.TryParse(name, out CharacterAfflictions.STATUSTYPE type)
                    && Enum.IsDefined(typeof(CharacterAfflictions.STATUSTYPE), type)
                    && !_programmerStatusTypes.Contains(type))
                {
                    _programmerStatusTypes.Add(type);
                }
            }
            return _programmerStatusTypes;
        }

        /// <summary>
        /// Lists the effect names that can be copied from each class. The names are compared as
        /// exact strings in ApplyProgrammerCopyEffect and ProgrammerCopyTimerInterval, so any
        /// rename must be made in all three places.
        /// </summary>
        private static string[] ProgrammerCopyEffectPool(ClassType cls)
        {
            switch (cls)
            {
                case ClassType.Explorer: return new[] { "开路", "高代谢" };
                case ClassType.Leader: return new[] { "号召" };
                case ClassType.Logistician: return new[] { "备战充分" };
                case ClassType.Doctor: return new[] { "护理学", "毒理学" };
                case ClassType.Assassin: return new[] { "刺杀" };
                case ClassType.Cook: return new[] { "后勤保障" };
                case ClassType.M: return new[] { "享受", "耐受" };
                case ClassType.Savage: return new[] { "不拿拿", "自然韧性" };
                case ClassType.Scout: return new[] { "集体" };
                case ClassType.StandardBearer: return new[] { "执旗" };
                case ClassType.Daihao: return new[] { "生产", "我们全都是" };
                case ClassType.Saint: return new[] { "辟谷养生", "完美主义" };
                case ClassType.Mage: return new[] { "魔法卷轴" };
                case ClassType.Challenger: return new[] { "顶级玩家" };
                case ClassType.MasterChef: return new[] { "自带厨具", "破坏大师" };
                case ClassType.Hamster: return new[] { "我全都要" };
                case ClassType.Firefighter: return new[] { "火线救援" };
                case ClassType.Narcissist: return new[] { "化妆盒" };
                case ClassType.Gunner: return new[] { "开炮" };
                case ClassType.Band: return new[] { "乐器" };
                case ClassType.MilesSoul: return new[] { "封印解放" };
                case ClassType.Qu: return new[] { "好多区", "区块链" };
                case ClassType.Astronaut: return new[] { "NASA", "轻飘飘" };
                case ClassType.Langwang: return new[] { "精品大果" };
                // No pool: HasObtainableProgrammerCopyEffect returns false and
                // PickProgrammerCopyEffect returns null.
                default: return null;
            }
        }

        private static string PickProgrammerCopyEffect(ClassType cls)
        {
            string[] pool = ProgrammerCopyEffectPool(cls);
            if (pool == null || pool.Length == 0)
                return null;
            // The integer Random.Range excludes its upper bound, so every entry has an equal
            // chance. A two-entry pool gives index 0 or 1.
            return pool[UnityEngine.Random.Range(0, pool.Length)];
        }

        /// <summary>
        /// Performs the grant and fills in the undo fields of the record as it goes. Each field is
        /// set before or together with the change it describes, so cleanup can reverse whatever was
        /// applied.
        /// </summary>
        private void ApplyProgrammerCopyEffect(Character p, ProgrammerCopy rec)
        {
            // Effects with a positive interval go down the timer path. The names of the items the
            // timer may hand out are registered first, so cleanup can remove them by name. The
            // first tick then runs at once rather than after the first interval passes.
            if (rec.Interval > 0f)
            {
                RegisterProgrammerCopyTimerItem(rec);
                ProgrammerCopyTimerTick(p, rec);
                return;
            }

            switch (rec.SourceClass)
            {
                case ClassType.Explorer:
                    rec.Item1 = ItemNames.ClimbingSpike;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·开路");
                    return;
                case ClassType.Leader:
                    rec.Status1 = CharacterAfflictions.STATUSTYPE.Curse;
                    rec.Status1Amount = ModConfig.Leader.InitCurseAmount.Value;
                    rec.StaminaUndo = ModConfig.Leader.InitExtraStamina.Value;
                    // The current petrify level is saved before the change, and cleanup restores
                    // exactly that level.
                    rec.PetrifyRestore = HostApi.GetPetrify(p);
                    HostApi.ApplyStatus(p, rec.Status1.Value, rec.Status1Amount);
                    // The config amount is scaled to the 0-100 petrify range and clamped. For
                    // example, a current level of 30 with InitPetrifyAmount 0.25 gives 30 + 25 =
                    // 55, and a current level of 90 with 0.25 is capped at 100.
                    HostApi.SetPetrify(p, Mathf.Clamp(rec.PetrifyRestore + Mathf.RoundToInt(ModConfig.Leader.InitPetrifyAmount.Value * 100f), 0, 100));
                    HostApi.BoostExtraStamina(p, rec.StaminaUndo);
                    return;
                case ClassType.Logistician:
                    // Random.value < 0.5 gives a backpack or a jetpack, each about half the time.
                    rec.Item1 = UnityEngine.Random.value < 0.5f ? ItemNames.Backpack : ItemNames.Jetpack;
                    GiveProgrammerCopyBackpack(p, rec.Item1, "开挂·备战充分");
                    return;
                case ClassType.Doctor:
                    rec.Status1 = CharacterAfflictions.STATUSTYPE.Injury;
                    // A fixed reduction of 0.05. Cleanup adds back the full 0.05 no matter how
                    // much injury there was.
                    rec.Status1Amount = -0.05f;
                    HostApi.ApplyStatus(p, rec.Status1.Value, rec.Status1Amount);
                    return;
                case ClassType.Assassin:
                    rec.Item1 = ItemNames.RitualDagger;
                    rec.Item2 = ItemNames.Blowgun;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·刺杀");
                    GiveProgrammerCopyItem(p, rec.Item2, "开挂·刺杀");
                    return;
                case ClassType.Pandora:
                    rec.Item1 = ItemNames.PandorasBox;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·潘多拉");
                    return;
                case ClassType.Necromancer:
                    rec.Item1 = ItemNames.BookOfBones;
                    rec.Status1 = CharacterAfflictions.STATUSTYPE.Curse;
                    rec.Status1Amount = ModConfig.Necromancer.InitCurseAmount.Value;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·骸骨");
                    HostApi.ApplyStatus(p, rec.Status1.Value, rec.Status1Amount);
                    return;
                case ClassType.M:
                    rec.StaminaUndo = 0.05f;
                    HostApi.BoostExtraStamina(p, rec.StaminaUndo);
                    return;
                case ClassType.Savage:
                    rec.Item1 = ItemNames.BerrynanaPink;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·不拿拿");
                    return;
                case ClassType.Scout:
                    // Each amount is what the grant can take before the status clamps at zero,
                    // so cleanup gives back only what was taken.
                    rec.Status1 = CharacterAfflictions.STATUSTYPE.Injury;
                    rec.Status1Amount = -Mathf.Min(0.025f, HostApi.GetStatus(p, rec.Status1.Value));
                    rec.Status2 = CharacterAfflictions.STATUSTYPE.Hunger;
                    rec.Status2Amount = -Mathf.Min(0.025f, HostApi.GetStatus(p, rec.Status2.Value));
                    HostApi.ApplyStatusPair(p, rec.Status1.Value, rec.Status1Amount, rec.Status2.Value, rec.Status2Amount);
                    return;
                case ClassType.StandardBearer:
                    rec.Item1 = ItemNames.CheckpointFlag;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·执旗");
                    return;
                case ClassType.Dancer:
                    rec.StaminaUndo = 0.05f;
                    HostApi.BoostExtraStamina(p, rec.StaminaUndo);
                    return;
                case ClassType.Daihao:
                    rec.Item1 = ItemNames.NestEgg;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·生产");
                    return;
                case ClassType.Saint:
                    rec.Status1 = CharacterAfflictions.STATUSTYPE.Hunger;
                    // The reduction is capped at the current hunger. With hunger at 0.3, the
                    // amount is -0.3, and cleanup later adds back only 0.3.
                    rec.Status1Amount = -Mathf.Min(1f, HostApi.GetStatus(p, rec.Status1.Value));
                    HostApi.ApplyStatus(p, rec.Status1.Value, rec.Status1Amount);
                    return;
                case ClassType.Mage:
                    rec.Item1 = ItemNames.GuidebookScroll;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·魔法卷轴");
                    return;
                case ClassType.Challenger:
                    // Only the "顶级玩家" effect gives items. Any other effect name for this class
                    // applies curse and petrify the same way as the Leader branch.
                    if (rec.Effect == "顶级玩家")
                    {
                        rec.Item1 = ItemNames.GoldenHook;
                        rec.Item2 = ItemNames.Glider;
                        GiveProgrammerCopyItem(p, rec.Item1, "开挂·顶级玩家");
                        GiveProgrammerCopyItem(p, rec.Item2, "开挂·顶级玩家");
                        return;
                    }
                    rec.Status1 = CharacterAfflictions.STATUSTYPE.Curse;
                    rec.Status1Amount = ModConfig.Challenger.InitCurseAmount.Value;
                    rec.PetrifyRestore = HostApi.GetPetrify(p);
                    HostApi.ApplyStatus(p, rec.Status1.Value, rec.Status1Amount);
                    HostApi.SetPetrify(p, Mathf.Clamp(rec.PetrifyRestore + Mathf.RoundToInt(ModConfig.Challenger.InitPetrifyAmount.Value * 100f), 0, 100));
                    return;
                case ClassType.MasterChef:
                    rec.Item1 = ItemNames.PortableStove;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·自带厨具");
                    return;
                case ClassType.Cook:
                    rec.Item1 = ItemNames.PortableStove;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·后勤保障");
                    return;
                case ClassType.Pacifist:
                    rec.Status1 = CharacterAfflictions.STATUSTYPE.Curse;
                    rec.Status1Amount = ModConfig.Pacifist.InitCurseAmount.Value;
                    HostApi.ApplyStatus(p, rec.Status1.Value, rec.Status1Amount);
                    return;
                case ClassType.Hamster:
                    rec.Item1 = ItemNames.Backpack;
                    // Item1 names the backpack even when it is equipped. Cleanup then tries to
                    // remove it from the inventory slots, and RemoveBackpack handles the equipped
                    // case.
                    GiveProgrammerCopyBackpack(p, ItemNames.Backpack, "开挂·我全都要");
                    return;
                case ClassType.Firefighter:
                    // Sprint cannot be taken back, so no undo field is set. The flag only changes
                    // the cleanup log message.
                    rec.StopRefreshOnly = true;
                    GrantSprint(p, "开挂·火线救援", true, -1f);
                    return;
                case ClassType.Narcissist:
                    rec.Item1 = ItemNames.Sunscreen;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·化妆盒");
                    return;
                case ClassType.LoneWolf:
                    rec.StaminaUndo = 0.05f;
                    HostApi.BoostExtraStamina(p, rec.StaminaUndo);
                    return;
                case ClassType.Gunner:
                    rec.Item1 = ItemNames.ScoutCannonItem;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·开炮");
                    return;
                case ClassType.Band:
                    rec.Item1 = ItemNames.Bugle;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·乐器");
                    return;
                case ClassType.MilesSoul:
                    rec.StopRefreshOnly = true;
                    GrantInfiniteStamina(p, "开挂·封印解放");
                    return;
                case ClassType.Qu:
                    rec.Item1 = ItemNames.EarlyWorm;
                    GiveProgrammerCopyItem(p, rec.Item1, "开挂·好多区");
                    return;
                case ClassType.Astronaut:
                    rec.Status1 = CharacterAfflictions.STATUSTYPE.Hot;
                    rec.Status1Amount = -0.05f;
                    rec.Status2 = CharacterAfflictions.STATUSTYPE.Cold;
                    rec.Status2Amount = -0.05f;
                    HostApi.ApplyStatusPair(p, rec.Status1.Value, rec.Status1Amount, rec.Status2.Value, rec.Status2Amount);
                    return;
                case ClassType.Langwang:
                {
                    var berries = new List<WeightedItem>
                    {
                        new WeightedItem(ModConfig.Langwang.GreenBerryItem.Value, ModConfig.Langwang.GreenBerryWeight.Value),
                        new WeightedItem(ModConfig.Langwang.YellowBerryItem.Value, ModConfig.Langwang.YellowBerryWeight.Value),
                    };
                    // Blank prefab names are removed so the weighted pick can only return a
                    // configured berry.
                    berries.RemoveAll(item => string.IsNullOrWhiteSpace(item.PrefabName));
                    string prefab = WeightedPicker.Pick(berries);
                    // If the pick returns nothing, nothing is granted and Item1 stays unset.
                    if (string.IsNullOrEmpty(prefab))
                        return;
                    rec.Item1 = prefab;
                    GiveProgrammerCopyItem(p, prefab, "开挂·精品大果");
                    return;
                }
                // Copying this class, or any class with no case here, grants nothing.
                case ClassType.Programmer:
                default:
                    return;
            }
        }

        /// <summary>
        /// Tries an inventory slot first and, if that fails, spawns the item at the player's feet.
        /// Only the spawned object is added to the record's GroundItems. Items placed in slots are
        /// removed later by the name the caller stored in Item1 or Item2.
        /// </summary>
        private void GiveProgrammerCopyItem(Character p, string prefabName, string reason)
        {
            if (string.IsNullOrEmpty(prefabName))
                return;

            if (HostApi.GiveItemToInventorySlots(p, prefabName, out ItemSlot _))
            {
                Plugin.Log.LogInfo("[RollOfTheScout] " + reason + "：" + Nick(p) + " 获得 1 个 " + prefabName + "（放入空物品栏）。");
                return;
            }

            GameObject dropped = HostApi.SpawnItemAtFeet(p, prefabName);
            // When both the slot and the spawn fail, only a warning is logged and nothing is
            // recorded.
            if (dropped == null)
            {
                Plugin.Log.LogWarning("[RollOfTheScout] " + reason + "：" + Nick(p) + " 物品栏已满且脚下生成失败，" + prefabName + " 未能发放。");
                return;
            }

            // The copy record is stored under the player's id before the grant runs, so this
            // lookup finds it and the dropped object is tracked for cleanup.
            ProgrammerCopy rec = GetActiveProgrammerCopy(p);
            if (rec != null)
            {
                // The list is created on first use, because records with no dropped items may
                // leave it null.
                if (rec.GroundItems == null)
                    rec.GroundItems = new List<GameObject>();
                rec.GroundItems.Add(dropped);
            }
            Plugin.Log.LogInfo("[RollOfTheScout] " + reason + "：" + Nick(p) + " 物品栏已满，" + prefabName + " 已在脚下生成。");
        }

        /// <summary>
        /// Never replaces a backpack the player already wears. In that case the backpack is handed
        /// out as a normal item, and it goes into a slot or to the ground like any other copied
        /// item.
        /// </summary>
        private void GiveProgrammerCopyBackpack(Character p, string backpackPrefab, string reason)
        {
            if (string.IsNullOrEmpty(backpackPrefab))
                return;

            if (HostApi.HasBackpack(p))
            {
                Plugin.Log.LogInfo("[RollOfTheScout] " + reason + "：" + Nick(p) + " 已装备背包 → " + backpackPrefab + " 按普通物品发放（不放入 / 不覆盖已装备背包）。");
                GiveProgrammerCopyItem(p, backpackPrefab, reason);
                return;
            }

            // RemoveBackpack is set only after the equip succeeds, so cleanup never strips a
            // backpack this copy did not put on. If the equip fails, nothing is recorded.
            if (HostApi.EquipBackpack(p, backpackPrefab, null))
            {
                ProgrammerCopy rec = GetActiveProgrammerCopy(p);
                if (rec != null)
                    rec.RemoveBackpack = true;
                Plugin.Log.LogInfo("[RollOfTheScout] " + reason + "：" + Nick(p) + " 未装备背包 → 已装备 1 个 " + backpackPrefab + "（空背包）。");
                return;
            }

            Plugin.Log.LogWarning("[RollOfTheScout] " + reason + "：" + Nick(p) + " 装备 " + backpackPrefab + " 失败（背包槽未就绪）。");
        }

        /// <summary>
        /// Looks up the player's current copy record by ledger id. Returns null for a null player,
        /// an empty id, or when no record is stored.
        /// </summary>
        private ProgrammerCopy GetActiveProgrammerCopy(Character p)
        {
            if (p == null)
                return null;
            string id = _ledger.IdOf(p);
            if (string.IsNullOrEmpty(id))
                return null;
            _programmerCopies.TryGetValue(id, out ProgrammerCopy rec);
            return rec;
        }

        /// <summary>
        /// Gives the refresh interval for a class and effect name. Zero means the effect has no
        /// interval. For Pandora, Dancer, LoneWolf, Gunner, Cook, Mage and Langwang the value is
        /// the same whatever the effect name.
        /// </summary>
        private static float ProgrammerCopyTimerInterval(ClassType cls, string effect)
        {
            switch (cls)
            {
                case ClassType.Explorer:
                    return effect == "高代谢" ? 40f : 0f;
                case ClassType.Leader:
                    return effect == "号召" ? 180f : 0f;
                case ClassType.Doctor:
                    if (effect == "护理学") return 8f;
                    if (effect == "毒理学") return 3f;
                    return 0f;
                case ClassType.Pandora:
                    return 5f;
                case ClassType.Necromancer:
                    return effect == "亡灵" ? 5f : 0f;
                case ClassType.M:
                    return effect == "耐受" ? 10f : 0f;
                case ClassType.Savage:
                    if (effect == "自然韧性") return 5f;
                    if (effect == "不拿拿") return 60f;
                    return 0f;
                case ClassType.Dancer:
                    return 60f;
                case ClassType.Daihao:
                    if (effect == "脚滑") return 150f;
                    if (effect == "我们全都是") return 30f;
                    if (effect == "生产") return 60f;
                    return 0f;
                case ClassType.Saint:
                    if (effect == "教诲") return 10f;
                    if (effect == "完美主义") return 60f;
                    return 0f;
                case ClassType.MasterChef:
                    if (effect == "手暖炉") return 1f;
                    if (effect == "破坏大师") return 60f;
                    return 0f;
                case ClassType.Qu:
                    if (effect == "区块链") return 7f;
                    if (effect == "好多区") return 60f;
                    return 0f;
                case ClassType.Astronaut:
                    if (effect == "NASA") return 5f;
                    if (effect == "轻飘飘") return 120f;
                    return 0f;
                case ClassType.LoneWolf:
                    return 15f;
                case ClassType.Gunner:
                    return 120f;
                case ClassType.Cook:
                    return 180f;
                case ClassType.Mage:
                    return 180f;
                case ClassType.Langwang:
                    return 100f;
                default:
                    return 0f;
            }
        }

        /// <summary>
        /// Records in advance which items a timed effect will hand out, so cleanup can remove them
        /// by name even though the ticks do the actual giving. Classes not listed here leave both
        /// item fields unchanged.
        /// </summary>
        private void RegisterProgrammerCopyTimerItem(ProgrammerCopy rec)
        {
            switch (rec.SourceClass)
            {
                case ClassType.Savage:
                    rec.Item1 = ItemNames.BerrynanaPink;
                    return;
                case ClassType.Daihao:
                    rec.Item1 = ItemNames.NestEgg;
                    return;
                case ClassType.Mage:
                    rec.Item1 = ItemNames.GuidebookScroll;
                    return;
                case ClassType.Cook:
                    rec.Item1 = ItemNames.PortableStove;
                    return;
                case ClassType.Gunner:
                    rec.Item1 = ItemNames.ScoutCannonItem;
                    return;
                case ClassType.Langwang:
                    // Both configured berry items are registered because each tick may hand out
                    // either one, and cleanup must catch both.
                    rec.Item1 = ModConfig.Langwang.GreenBerryItem.Value;
                    rec.Item2 = ModConfig.Langwang.YellowBerryItem.Value;
                    return;
            }
        }
    }
}
