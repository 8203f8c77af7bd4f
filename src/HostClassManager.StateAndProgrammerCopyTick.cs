/*
 * Declares the manager's keyed state collections, its nested record types and its static status
 * tables, and runs one timed step of a programmer copy record. ProgrammerCopyTimerTick reads a
 * record's SourceClass and, for several classes, its exact Effect text, then applies that class's
 * periodic action. The action goes either to the character alone or to characters found within a
 * fixed radius, through HostApi status, stamina and item calls, and a log line reports how many
 * were hit. ProgrammerCopyRefreshKind maps three class and effect pairs to a refresh kind, and
 * ProgrammerCopyRefreshCadence turns a kind into a period in seconds. AdjustProgrammerOverflow
 * rewrites a positive extra stamina gain for a Programmer so the result wraps around a configured
 * limit instead of passing it.
 */
using System.Collections.Generic;
using BepInEx.Configuration;
using ExitGames.Client.Photon;
using HarmonyLib;
using Photon.Pun;
using Photon.Realtime;
using Peak.Afflictions;
using UnityEngine;

namespace RollOfTheScout
{
    public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
    {
        /// <summary>
        /// _ledger supplies the GetClass lookups that the Daihao and Qu counts and the Programmer
        /// overflow test rely on, so all three read the same class assignments.
        /// </summary>
        private readonly ClassLedger _ledger = new ClassLedger();
        private readonly Dictionary<string, bool> _wasDead = new Dictionary<string, bool>();
        private readonly HashSet<string> _unbrokenUsed = new HashSet<string>();
        private readonly HashSet<string> _unbrokenSkipLogged = new HashSet<string>();
        private readonly Dictionary<string, int> _reclassUsed = new Dictionary<string, int>();
        private readonly Dictionary<string, float> _reclassGuardUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _memeGuardUntil = new Dictionary<string, float>();
        private readonly HashSet<string> _memeItems = new HashSet<string>();
        private readonly Dictionary<string, float> _savageEatGuardUntil = new Dictionary<string, float>();
        /// <summary>
        /// Static, unlike the surrounding collections, so its contents are shared by every
        /// HostClassManager instance rather than belonging to one.
        /// </summary>
        private static readonly HashSet<string> _savageEatBlacklist = new HashSet<string>();
        private readonly HashSet<string> _moraleTargets = new HashSet<string>();
        private readonly Dictionary<string, float> _moraleCurseBefore = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _moralePetrifyBefore = new Dictionary<string, int>();
        private readonly Dictionary<string, SprintWatch> _sprintWatches = new Dictionary<string, SprintWatch>();
        private readonly Dictionary<string, StaminaDrowsyWatch> _staminaDrowsyWatches = new Dictionary<string, StaminaDrowsyWatch>();
        private readonly Dictionary<string, float> _deathCurse = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _deathPetrify = new Dictionary<string, int>();
        private readonly Dictionary<string, float> _empathyCooldownUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, float[]> _sufferSnapshot = new Dictionary<string, float[]>();
        private readonly Dictionary<string, float> _saintFallSnapshot = new Dictionary<string, float>();
        private readonly Dictionary<string, PetrifyRestore> _petrifyRestores = new Dictionary<string, PetrifyRestore>();
        private readonly Dictionary<string, InitialCurseGrant> _initialCurse = new Dictionary<string, InitialCurseGrant>();
        private readonly List<FlagBearerPending> _flagPending = new List<FlagBearerPending>();
        /// <summary>
        /// Preallocated for 16 entries so the list does not have to grow until more than 16
        /// characters are added.
        /// </summary>
        private readonly List<Character> _activeCharacters = new List<Character>(16);
        private readonly List<MagePending> _magePending = new List<MagePending>();
        private readonly List<MageContinuous> _mageContinuous = new List<MageContinuous>();
        private readonly Dictionary<string, int> _chefCookCount = new Dictionary<string, int>();
        private readonly Dictionary<string, float> _chefBreakerUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _pacifistKickCooldownUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _hamsterSprintGuardUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> _wasDowned = new Dictionary<string, bool>();
        private readonly Dictionary<string, bool> _wasSkeleton = new Dictionary<string, bool>();
        private readonly Dictionary<string, RescueTask> _rescuePending = new Dictionary<string, RescueTask>();
        private readonly Dictionary<string, string> _rescueAwaitCarry = new Dictionary<string, string>();
        private readonly Dictionary<string, float> _rescueCooldownUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _dutyCooldownUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _narcissistSunscreenGuardUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _narcissistStatusCooldownUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _gunnerInjurySnapshot = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _bandBlowCount = new Dictionary<string, int>();
        private readonly Dictionary<string, float> _bandBlowCooldownUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _bandRadiusBonus = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _bandTransferStreak = new Dictionary<string, int>();
        private readonly HashSet<string> _bandTransferItems = new HashSet<string>();
        private readonly Dictionary<string, float> _milesCurseRecord = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _milesCurseAllowUntil = new Dictionary<string, float>();
        private readonly HashSet<string> _milesGemPicked = new HashSet<string>();
        private readonly Dictionary<string, int> _milesGemUseCount = new Dictionary<string, int>();
        private readonly Dictionary<string, float> _milesUseGuardUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _milesPetrifySnapshot = new Dictionary<string, int>();
        private readonly Dictionary<string, float> _milesRemoteUseCooldownUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, MilesPetrifyReduce> _milesPetrifyReduce = new Dictionary<string, MilesPetrifyReduce>();
        private readonly Dictionary<string, float> _milesRuleZeroCooldownUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> _milesWasDowned = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> _milesZeroPetrifyTarget = new Dictionary<string, int>();
        private readonly Dictionary<string, float> _milesZeroPetrifyUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _milesZeroPetrifyNextSend = new Dictionary<string, float>();
        /// <summary>
        /// Each value pairs an int with a float; KeyValuePair is a struct, so changing either half
        /// means storing a whole new pair under the key.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<int, float>> _milesPreUsePetrify = new Dictionary<string, KeyValuePair<int, float>>();
        private readonly Dictionary<string, MilesFeedIntent> _milesFeedIntent = new Dictionary<string, MilesFeedIntent>();
        private readonly HashSet<string> _quDecomposerItems = new HashSet<string>();
        private readonly Dictionary<string, int> _quDecomposedCount = new Dictionary<string, int>();
        private readonly Dictionary<string, float> _quClimbDrainTimer = new Dictionary<string, float>();
        private readonly HashSet<string> _astronautInitialBalloons = new HashSet<string>();
        private readonly Dictionary<string, float[]> _nasaBonusSnapshot = new Dictionary<string, float[]>();
        private readonly Dictionary<string, float> _astronautEatGuardUntil = new Dictionary<string, float>();
        private readonly HashSet<string> _flyBlacklist = new HashSet<string>();
        private readonly HashSet<string> _fibrosisBlacklist = new HashSet<string>();
        private readonly HashSet<string> _cookStressBlacklist = new HashSet<string>();
        private readonly HashSet<string> _spaceFoodBlacklist = new HashSet<string>();
        private readonly HashSet<string> _transcendentBlockchainLogged = new HashSet<string>();
        private readonly Dictionary<string, float> _langwangLastBerryAt = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _langwangBerryStreak = new Dictionary<string, int>();
        private readonly Dictionary<string, float> _langwangEatGuardUntil = new Dictionary<string, float>();
        private readonly HashSet<string> _langwangBerryItems = new HashSet<string>();
        /// <summary>
        /// A List rather than a fixed array, so the set of status types it holds can change at run
        /// time.
        /// </summary>
        private readonly List<CharacterAfflictions.STATUSTYPE> _programmerStatusTypes = new List<CharacterAfflictions.STATUSTYPE>();
        /// <summary>
        /// Holds one ProgrammerCopy per string key; storing a second record under the same key
        /// replaces the first.
        /// </summary>
        private readonly Dictionary<string, ProgrammerCopy> _programmerCopies = new Dictionary<string, ProgrammerCopy>();
        private readonly HashSet<string> _avatarApplied = new HashSet<string>();
        private readonly Dictionary<string, AvatarSnapshot> _avatarOriginals = new Dictionary<string, AvatarSnapshot>();
        private readonly Dictionary<string, float> _avatarMonitorUntil = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _avatarNextCheck = new Dictionary<string, float>();
        private readonly Dictionary<string, float> _dancerYouthCooldownUntil = new Dictionary<string, float>();
        /// <summary>
        /// Nine status types; the last two are raw numeric casts rather than named members, so they
        /// depend on the numeric layout of STATUSTYPE and not on a member name.
        /// </summary>
        private static readonly CharacterAfflictions.STATUSTYPE[] SufferTypes =
        {
            CharacterAfflictions.STATUSTYPE.Injury,
            CharacterAfflictions.STATUSTYPE.Poison,
            CharacterAfflictions.STATUSTYPE.Spores,
            CharacterAfflictions.STATUSTYPE.Thorns,
            CharacterAfflictions.STATUSTYPE.Hot,
            CharacterAfflictions.STATUSTYPE.Cold,
            CharacterAfflictions.STATUSTYPE.Web,
            (CharacterAfflictions.STATUSTYPE)12,
            (CharacterAfflictions.STATUSTYPE)14
        };
        /// <summary>
        /// Repeats the first six SufferTypes entries in the same order, leaving out Web and the two
        /// cast values.
        /// </summary>
        private static readonly CharacterAfflictions.STATUSTYPE[] ToleranceTypes =
        {
            CharacterAfflictions.STATUSTYPE.Injury,
            CharacterAfflictions.STATUSTYPE.Poison,
            CharacterAfflictions.STATUSTYPE.Spores,
            CharacterAfflictions.STATUSTYPE.Thorns,
            CharacterAfflictions.STATUSTYPE.Hot,
            CharacterAfflictions.STATUSTYPE.Cold
        };
        /// <summary>
        /// Three types, one of them the same raw cast 14 that SufferTypes also uses.
        /// </summary>
        private static readonly CharacterAfflictions.STATUSTYPE[] NasaBonusTypes =
        {
            CharacterAfflictions.STATUSTYPE.Web,
            (CharacterAfflictions.STATUSTYPE)14,
            CharacterAfflictions.STATUSTYPE.Curse
        };
        /// <summary>
        /// Static set of the four amulet item names; HashSet gives constant-time Contains checks by
        /// name.
        /// </summary>
        private static readonly HashSet<string> MilesGemItems = new HashSet<string>
        {
            ItemNames.AmuletHealing,
            ItemNames.AmuletSuperJump,
            ItemNames.AmuletClone,
            ItemNames.AmuletInfiniteStamina
        };
        /// <summary>
        /// Nine indices in ascending order with gaps, so only some index positions are listed.
        /// </summary>
        private static readonly int[] MageCurableIndices = { 0, 1, 2, 3, 6, 8, 10, 11, 14 };
        private readonly HashSet<string> _observedEmotes = new HashSet<string>();
        private float _lastNewLevelTime = -999f;
        private readonly HashSet<string> _levelGranted = new HashSet<string>();
        private readonly Dictionary<string, int> _levelGrantAttempts = new Dictionary<string, int>();
        private readonly HashSet<string> _initialApplied = new HashSet<string>();
        private readonly HashSet<string> _initialStatusDone = new HashSet<string>();
        private readonly HashSet<string> _joinSouls = new HashSet<string>();
        private readonly Dictionary<string, float> _joinSoulAliveSince = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _initialAttempts = new Dictionary<string, int>();
        private readonly Dictionary<string, List<string>> _initialGrantPlan = new Dictionary<string, List<string>>();
        private readonly List<string> _toasts = new List<string>();
        private readonly List<float> _toastExpiries = new List<float>();
        /// <summary>
        /// Holds KeyCode.Tab until something assigns a parsed key.
        /// </summary>
        private KeyCode _classListKeyParsed = KeyCode.Tab;
        /// <summary>
        /// This list keeps insertion order and allows repeated pairs, while the two int-keyed maps
        /// below hold at most one value per key.
        /// </summary>
        private readonly List<KeyValuePair<int, int>> _remoteClasses = new List<KeyValuePair<int, int>>();
        private readonly Dictionary<int, int> _remoteClassMap = new Dictionary<int, int>();
        private readonly Dictionary<int, string> _remoteClassNames = new Dictionary<int, string>();

        /// <summary>
        /// WaitStamina is the zero value, so a new StaminaDrowsyWatch starts in that phase unless
        /// Phase is assigned.
        /// </summary>
        private enum StaminaDrowsyPhase
        {
            WaitStamina,
            WaitStaminaEnd,
            WaitDrowsyAppear,
            WaitDrowsyEnd
        }

        /// <summary>
        /// A class rather than a struct, so an instance held in _initialCurse can be updated in
        /// place without being stored again.
        /// </summary>
        private sealed class InitialCurseGrant
        {
            public float Target;
            public float NextCheck;
            public float Deadline;
            public int Retries;
        }

        /// <summary>
        /// Reason defaults to a fixed label, so code that creates a restore without setting Reason
        /// gets that label.
        /// </summary>
        private sealed class PetrifyRestore
        {
            public int Target;
            public float NextCheck;
            public float Deadline;
            public int Applied;
            public string Reason = "复活继承";
        }

        /// <summary>
        /// Defaults to the FasterBoi affliction and its matching label; a watch for a different
        /// affliction keeps these defaults unless both AfflictionType and EffectLabel are set.
        /// </summary>
        private sealed class SprintWatch
        {
            public Character Character;
            public Affliction.AfflictionType AfflictionType = Affliction.AfflictionType.FasterBoi;
            public string EffectLabel = "加速";
            public string Reason;
            public bool Seen;
            public float Elapsed;
            public float ClearDrowsyAmount;
        }

        /// <summary>
        /// Holds two separate timers, Elapsed and PhaseElapsed, next to the current Phase; both
        /// floats start at 0.
        /// </summary>
        private sealed class StaminaDrowsyWatch
        {
            public Character Character;
            public string Reason;
            public float Elapsed;
            public float PhaseElapsed;
            public StaminaDrowsyPhase Phase;
        }

        /// <summary>
        /// Kept in the _flagPending list rather than a keyed map, so several pending entries for
        /// the same planter can exist side by side.
        /// </summary>
        private sealed class FlagBearerPending
        {
            public Character Planter;
            public float ApplyAt;
        }

        /// <summary>
        /// Keeps two customization values, Data and Applied, next to the Photon player, so both can
        /// be held at once.
        /// </summary>
        private sealed class AvatarSnapshot
        {
            public Photon.Realtime.Player Player;
            public CharacterCustomizationData Data;
            public CharacterCustomizationData Applied;
        }

        /// <summary>
        /// Stored per key in _milesPetrifyReduce, so at most one pending reduction exists per key
        /// at a time.
        /// </summary>
        private sealed class MilesPetrifyReduce
        {
            public int Amount;
            public float FireAt;
        }

        /// <summary>
        /// Public, unlike the other nested types; Unknown is the zero value and therefore the
        /// default of an unassigned field of this type.
        /// </summary>
        public enum MilesGemUsage
        {
            Unknown,
            SelfUse,
            FeedNormal,
            FeedDowned
        }

        private sealed class MilesFeedIntent
        {
            public bool Downed;
            public string Gem;
            public float Until;
        }

        /// <summary>
        /// Used is a reference field, so it stays null unless the code creating the record assigns
        /// a list.
        /// </summary>
        private sealed class MagePending
        {
            public Character Mage;
            public float ApplyAt;
            public bool Skeleton;
            public List<string> Used;
        }

        /// <summary>
        /// Kind is a string, so the continuous effect type is told apart by text rather than by an
        /// enum value.
        /// </summary>
        private sealed class MageContinuous
        {
            public Character Mage;
            public string Kind;
            public float EndAt;
            public float NextTickAt;
            public float Interval;
            public float Radius;
            public bool IncludeSelf;
            public float Amount;
            public string Item;
        }

        /// <summary>
        /// A struct, so a value read from _rescuePending is a copy and has to be written back
        /// before changes take effect.
        /// </summary>
        private struct RescueTask
        {
            public string TargetId;
            public float FireAt;
        }

        /// <summary>
        /// SourceClass together with Effect selects the branch that ProgrammerCopyTimerTick runs
        /// for this record.
        /// </summary>
        private sealed class ProgrammerCopy
        {
            public ClassType SourceClass;
            /// <summary>
            /// 被抄职业的效果名，用于区分职业内的不同效果分支。
            /// </summary>
            public string Effect;
            public Character Target;
            public string Item1;
            public string Item2;
            /// <summary>
            /// A list reference that stays null until one is assigned.
            /// </summary>
            public List<GameObject> GroundItems;
            public bool RemoveBackpack;
            /// <summary>
            /// Nullable, so a record can carry no status at all, which a plain enum could not tell
            /// apart from its zero member.
            /// </summary>
            public CharacterAfflictions.STATUSTYPE? Status1;
            public float Status1Amount;
            public CharacterAfflictions.STATUSTYPE? Status2;
            public float Status2Amount;
            public float StaminaUndo;
            public bool StopRefreshOnly;
            public float Interval;
            public float NextTickAt;
            public float RefreshUntil = -1f;
            public int PetrifyRestore = -1;
            public string RefreshKind;
            public float NextReapplyAt;
        }

        /// <summary>
        /// Runs one tick for character p, with the case chosen by rec.SourceClass. Area cases query
        /// HostApi.GetCharactersInRadius around p.Center, skip null and dead entries, and count the
        /// rest for the log. Where an effect name is tested, only an exact match takes the named
        /// branch and any other text takes the else path.
        /// </summary>
        private void ProgrammerCopyTimerTick(Character p, ProgrammerCopy rec)
        {
            switch (rec.SourceClass)
            {
                case ClassType.Explorer:
                    // Explorer grants a sprint on every tick whatever the Effect is; the -1
                    // argument is passed to GrantSprint unchanged.
                    GrantSprint(p, "开挂·高代谢", true, -1f);
                    break;
                case ClassType.Leader:
                    {
                        // Leader has no mate == p check, so p is also affected if the radius query
                        // returns p itself.
                        int hit = 0;
                        foreach (Character mate in HostApi.GetCharactersInRadius(p.Center, 30f))
                        {
                            if (mate == null || IsDead(mate))
                            {
                                continue;
                            }
                            // Each living character in 30 m gets +0.25 extra stamina and loses
                            // 0.05 injury and 0.1 hunger in one paired call.
                            HostApi.BoostExtraStamina(mate, 0.25f);
                            HostApi.ApplyStatusPair(mate,
                                CharacterAfflictions.STATUSTYPE.Injury, -0.05f,
                                CharacterAfflictions.STATUSTYPE.Hunger, -0.1f);
                            hit++;
                        }
                        Plugin.Log.LogInfo(string.Format(
                            "[RollOfTheScout] 开挂·号召：{0} 对半径 {1:0.#} 米内 {2} 名玩家 +额外体力 / −饥饿 / −损伤。",
                            Nick(p), 30f, hit));
                        break;
                    }
                case ClassType.Doctor:
                    {
                        // Only the exact Effect text "毒理学" takes the two-status branch; any other
                        // Effect lowers injury alone.
                        bool toxic = rec.Effect == "毒理学";
                        int hit = 0;
                        // A 5 m radius, again with no check that excludes p.
                        foreach (Character mate in HostApi.GetCharactersInRadius(p.Center, 5f))
                        {
                            if (mate == null || IsDead(mate))
                            {
                                continue;
                            }
                            if (toxic)
                            {
                                HostApi.ApplyStatusPair(mate,
                                    CharacterAfflictions.STATUSTYPE.Injury, -StatusIncrement,
                                    CharacterAfflictions.STATUSTYPE.Poison, -StatusIncrement);
                            }
                            else
                            {
                                HostApi.ApplyStatus(mate, CharacterAfflictions.STATUSTYPE.Injury, -StatusIncrement);
                            }
                            hit++;
                        }
                        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 开挂·{0}：{1} 为半径 {2:0.#} 米内 {3} 名玩家削减负面状态。",
                            rec.Effect, Nick(p), 5f, hit));
                        break;
                    }
                case ClassType.Pandora:
                    {
                        int hit = 0;
                        foreach (Character mate in HostApi.GetCharactersInRadius(p.Center, 5f))
                        {
                            // Pandora skips p and anyone for whom any of the four transcendence or
                            // immunity checks is true, so only other eligible players receive the
                            // box.
                            if (mate == null || mate == p || IsDead(mate) || IsTranscendent(mate) || IsPandoraImmune(mate) || IsMilesPandoraImmune(mate))
                            {
                                continue;
                            }
                            GrantPandoraBox(mate);
                            hit++;
                        }
                        Plugin.Log.LogInfo(string.Format(
                            "[RollOfTheScout] 开挂·潘多拉：{0} 对半径 {1:0.#} 米内 {2} 名其他玩家施加潘多拉魔盒。",
                            Nick(p), 5f, hit));
                        break;
                    }
                case ClassType.Necromancer:
                    {
                        int hit = 0;
                        foreach (Character mate in HostApi.GetCharactersInRadius(p.Center, 15f))
                        {
                            if (mate == null || mate == p || IsDead(mate))
                            {
                                continue;
                            }
                            // Skeletons in range gain extra stamina while other living characters
                            // gain poison, both by StatusIncrement; a character with null data
                            // counts as not a skeleton and so gets poison.
                            if (mate.data != null && mate.data.isSkeleton)
                            {
                                HostApi.BoostExtraStamina(mate, StatusIncrement);
                            }
                            else
                            {
                                HostApi.ApplyStatus(mate, CharacterAfflictions.STATUSTYPE.Poison, StatusIncrement);
                            }
                            hit++;
                        }
                        Plugin.Log.LogInfo(string.Format(
                            "[RollOfTheScout] 开挂·亡灵：{0} 光环影响半径 {1:0.#} 米内 {2} 名玩家。",
                            Nick(p), 15f, hit));
                        break;
                    }
                case ClassType.M:
                    // M affects only p, lowering five statuses by 0.05 each through two paired
                    // calls and one single call.
                    HostApi.ApplyStatusPair(p,
                        CharacterAfflictions.STATUSTYPE.Injury, -0.05f,
                        CharacterAfflictions.STATUSTYPE.Poison, -0.05f);
                    HostApi.ApplyStatusPair(p,
                        CharacterAfflictions.STATUSTYPE.Spores, -0.05f,
                        CharacterAfflictions.STATUSTYPE.Hot, -0.05f);
                    HostApi.ApplyStatus(p, CharacterAfflictions.STATUSTYPE.Cold, -0.05f);
                    // Return ends the method just as break would, since nothing follows the
                    // switch.
                    return;
                case ClassType.Savage:
                    // The exact text "自然韧性" lowers p's poison and spores by StatusIncrement each.
                    if (rec.Effect == "自然韧性")
                    {
                        HostApi.ApplyStatusPair(p,
                            CharacterAfflictions.STATUSTYPE.Poison, -StatusIncrement,
                            CharacterAfflictions.STATUSTYPE.Spores, -StatusIncrement);
                    }
                    else
                    {
                        // Any other Savage effect hands p one pink Berrynana item per tick.
                        GiveProgrammerCopyItem(p, ItemNames.BerrynanaPink, "开挂·不拿拿");
                    }
                    break;
                case ClassType.Dancer:
                    ForceBackflip(p, "开挂·狂热舞者");
                    break;
                case ClassType.Daihao:
                    {
                        // Two Effect values finish early with a single action each; any other
                        // Effect continues to the link count below.
                        if (rec.Effect == "脚滑")
                        {
                            ForceBackflip(p, "开挂·脚滑");
                            break;
                        }
                        if (rec.Effect == "生产")
                        {
                            GiveProgrammerCopyItem(p, ItemNames.NestEgg, "开挂·生产");
                            break;
                        }
                        // Counts other living Daihao within 50 m; p is excluded, so a Daihao with
                        // no others in range gets nothing and no log line. Example: two others in
                        // range lower p's injury by 2 × StatusIncrement, and the log shows that
                        // amount times 100.
                        int linked = 0;
                        foreach (Character brother in HostApi.GetCharactersInRadius(p.Center, 50f))
                        {
                            if (brother == null || brother == p || IsDead(brother) || _ledger.GetClass(brother) != ClassType.Daihao)
                            {
                                continue;
                            }
                            linked++;
                        }
                        if (linked > 0)
                        {
                            HostApi.ApplyStatus(p, CharacterAfflictions.STATUSTYPE.Injury, -StatusIncrement * linked);
                            Plugin.Log.LogInfo(string.Format(
                                "[RollOfTheScout] 开挂·我们全都是：{0} 半径 {1:0.#} 米内有 {2} 名待皓，损伤-{3:0.#}",
                                Nick(p), 50f, linked, StatusIncrement * linked * 100f));
                        }
                        break;
                    }
                case ClassType.Saint:
                    // The exact text "完美主义" gives p a full 1 extra stamina; any other Saint effect
                    // buffs the others in range instead.
                    if (rec.Effect == "完美主义")
                    {
                        HostApi.BoostExtraStamina(p, 1f);
                    }
                    else
                    {
                        int hit = 0;
                        // Others within 10 m, excluding p, gain StatusIncrement extra stamina and
                        // also gain 0.1 drowsiness.
                        foreach (Character mate in HostApi.GetCharactersInRadius(p.Center, 10f))
                        {
                            if (mate == null || mate == p || IsDead(mate))
                            {
                                continue;
                            }
                            HostApi.BoostExtraStamina(mate, StatusIncrement);
                            HostApi.ApplyStatus(mate, CharacterAfflictions.STATUSTYPE.Drowsy, 0.1f);
                            hit++;
                        }
                        Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 开挂·教诲：{0} 对半径 {1:0.#} 米内 {2} 名玩家 +额外体力 / +困倦。",
                            Nick(p), 10f, hit));
                    }
                    break;
                case ClassType.MasterChef:
                    // The exact text "手暖炉" raises p's Hot status by StatusIncrement; any other
                    // MasterChef effect gives p 0.1 extra stamina.
                    if (rec.Effect == "手暖炉")
                    {
                        HostApi.ApplyStatus(p, CharacterAfflictions.STATUSTYPE.Hot, StatusIncrement);
                    }
                    else
                    {
                        HostApi.BoostExtraStamina(p, 0.1f);
                    }
                    break;
                case ClassType.Qu:
                    {
                        if (rec.Effect == "区块链")
                        {
                            // The "区块链" effect lowers p's spores by a full 1 and skips the stack
                            // logic.
                            HostApi.ApplyStatus(p, CharacterAfflictions.STATUSTYPE.Spores, -1f);
                            break;
                        }
                        // Stacks add EarlyWorm items in p's inventory to other living Qu within 30
                        // m, capped at 4. Example: 3 worms and 2 Qu give min(4, 5) = 4, lowering
                        // hunger and raising extra stamina by 4 × StatusIncrement each; 0 worms
                        // and 0 Qu skip both the effect and the log.
                        int worm = CountItemInInventory(p, ItemNames.EarlyWorm);
                        int brothers = 0;
                        foreach (Character brother in HostApi.GetCharactersInRadius(p.Center, 30f))
                        {
                            if (brother == null || brother == p || IsDead(brother) || _ledger.GetClass(brother) != ClassType.Qu)
                            {
                                continue;
                            }
                            brothers++;
                        }
                        int stack = Mathf.Min(4, worm + brothers);
                        if (stack <= 0)
                        {
                            break;
                        }
                        HostApi.ApplyStatus(p, CharacterAfflictions.STATUSTYPE.Hunger, -StatusIncrement * stack);
                        HostApi.BoostExtraStamina(p, StatusIncrement * stack);
                        Plugin.Log.LogInfo(string.Format(
                            "[RollOfTheScout] 开挂·好多区：{0} 层数 {1}（虫儿 {2} + 附近区 {3}），饥饿-{4:0.#}、额外体力+{5:0.#}",
                            Nick(p), stack, worm, brothers,
                            StatusIncrement * stack * 100f,
                            StatusIncrement * stack * 100f));
                        break;
                    }
                case ClassType.Astronaut:
                    // The exact text "NASA" lowers p's Hot and Cold by 0.05 each; any other
                    // Astronaut effect ties two balloons to p.
                    if (rec.Effect == "NASA")
                    {
                        HostApi.ApplyStatusPair(p,
                            CharacterAfflictions.STATUSTYPE.Hot, -0.05f,
                            CharacterAfflictions.STATUSTYPE.Cold, -0.05f);
                    }
                    else
                    {
                        TieBalloons(p, 2, "开挂·轻飘飘");
                    }
                    break;
                case ClassType.LoneWolf:
                    // Another player within 15 m adds 0.1 drowsiness, while no one in range grants
                    // 0.05 extra stamina, so exactly one of the two applies each tick.
                    if (HasOtherPlayerWithin(p, 15f))
                    {
                        HostApi.ApplyStatus(p, CharacterAfflictions.STATUSTYPE.Drowsy, 0.1f);
                    }
                    else
                    {
                        HostApi.BoostExtraStamina(p, 0.05f);
                    }
                    break;
                case ClassType.Gunner:
                    // Gunner, Cook and Mage each hand p one fixed item per tick through
                    // GiveProgrammerCopyItem.
                    GiveProgrammerCopyItem(p, ItemNames.ScoutCannonItem, "开挂·开炮");
                    break;
                case ClassType.Cook:
                    GiveProgrammerCopyItem(p, ItemNames.PortableStove, "开挂·后勤保障");
                    break;
                case ClassType.Mage:
                    GiveProgrammerCopyItem(p, ItemNames.GuidebookScroll, "开挂·魔法卷轴");
                    break;
                case ClassType.Langwang:
                    {
                        // Builds the weighted berry pool from the two configured name and weight
                        // pairs on each tick, so config changes show up on the next tick.
                        List<WeightedItem> berries = new List<WeightedItem>
                        {
                            new WeightedItem(ModConfig.Langwang.GreenBerryItem.Value, ModConfig.Langwang.GreenBerryWeight.Value),
                            new WeightedItem(ModConfig.Langwang.YellowBerryItem.Value, ModConfig.Langwang.YellowBerryWeight.Value)
                        };
                        // Entries with a blank configured name are dropped before picking; if Pick
                        // then returns a null or empty name, no item is given.
                        berries.RemoveAll(w => string.IsNullOrWhiteSpace(w.PrefabName));
                        string prefab = WeightedPicker.Pick(berries);
                        if (!string.IsNullOrEmpty(prefab))
                        {
                            GiveProgrammerCopyItem(p, prefab, "开挂·精品大果");
                        }
                        break;
                    }
                // These classes have no timed action here, so a tick for them does nothing.
                case ClassType.Logistician:
                case ClassType.Assassin:
                case ClassType.Scout:
                case ClassType.StandardBearer:
                case ClassType.Challenger:
                case ClassType.Pacifist:
                case ClassType.Hamster:
                case ClassType.Firefighter:
                case ClassType.Narcissist:
                case ClassType.Band:
                case ClassType.MilesSoul:
                    break;
            }
        }

        // Firefighter火线救援 → Sprint；Miles封印解放 → Infinite；
        // Programmer·熬夜 → Sprint。其余职业返回 null（不刷新）。
        private static string ProgrammerCopyRefreshKind(ClassType cls, string effect)
        {
            // Uses exact ordinal string equality on effect, so a different class with the same
            // effect text still gets null.
            if (cls == ClassType.Firefighter && effect == "火线救援") return "Sprint";
            if (cls == ClassType.MilesSoul && effect == "封印解放") return "Infinite";
            if (cls == ClassType.Programmer && effect == "熬夜") return "Sprint";
            return null;
        }

        private static float ProgrammerCopyRefreshCadence(string kind)
        {
            // Sprint refreshes every 9 seconds; Infinite, null or any other kind falls back to 20
            // seconds.
            return kind == "Sprint" ? 9f : 20f;
        }

        /// <summary>
        /// Programmer 额外体力溢出：加法后超过上限（OverflowLimit）时按上限取模回绕，
        /// 返回使额外体力落到回绕值所需的增量。
        /// </summary>
        private float AdjustProgrammerOverflow(Character target, float amount)
        {
            // A null target or a zero or negative amount passes through unchanged, so losses are
            // never wrapped.
            if (target == null || amount <= 0f)
            {
                return amount;
            }
            // With overflow disabled in config, every gain is returned as is.
            if (!ModConfig.Programmer.OverflowEnabled.Value)
            {
                return amount;
            }
            // Only characters the ledger lists as Programmer wrap; all others keep the raw amount.
            if (_ledger.GetClass(target) != ClassType.Programmer)
            {
                return amount;
            }
            // The config value is read as a percentage and divided by 100, so a setting of 150
            // gives a limit of 1.5; a zero or negative limit turns the wrap off.
            float limit = ModConfig.Programmer.OverflowLimit.Value / 100f;
            if (limit <= 0f)
            {
                return amount;
            }
            // A null data object counts as zero current extra stamina.
            float current = target.data != null ? target.data.extraStamina : 0f;
            float total = current + amount;
            // A total at or below the limit is not changed, so a gain that lands exactly on the
            // limit is kept whole.
            if (total <= limit)
            {
                return amount;
            }
            // Mathf.Repeat gives total modulo limit, and subtracting current turns that into the
            // delta to add. Example: limit 1.5, current 1.2 and amount 0.5 give total 1.7, Repeat
            // 0.2 and a result of -1.0, so adding it leaves extra stamina at 0.2; the returned
            // value can therefore be negative.
            return Mathf.Repeat(total, limit) - current;
        }
    }
}
