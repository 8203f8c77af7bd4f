/*
 * Runs the host's periodic class abilities and passives from one per-frame call, TickTimers, which
 * takes the current character list. Each ability has its own accumulator field, so abilities tick
 * independently. An accumulator grows by the frame's delta time, fires once when it reaches its
 * configured interval, and then resets to zero. When an ability fires, it loops over the
 * characters, picks those whose ledger class matches, usually skips dead ones, and applies status,
 * stamina or item changes through HostApi. The rest of the file holds the Saint, Pandora-immunity
 * and Miles curse helpers. The Saint fall snapshots, the Hamster cooldowns and the Miles curse
 * records are kept per ledger id.
 */
using System.Collections.Generic;
using BepInEx.Configuration;
using Peak.Afflictions;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Zorro.Core;

namespace RollOfTheScout
{
    public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
    {
        /// <summary>
        /// Called once per frame with the characters to process. All accumulator fields persist
        /// between calls, so skipping a call pauses every timer together.
        /// </summary>
        private void TickTimers(List<Character> characters)
        {
            // Delta time is read once, so every accumulator below advances by the same amount this
            // frame.
            float dt = Time.deltaTime;

            // This Explorer pass runs every frame, not on an interval. It needs a non-empty ledger
            // id before calling TryUnbroken.
            foreach (var character in characters)
            {
                if (_ledger.GetClass(character) != ClassType.Explorer) continue;
                string id = _ledger.IdOf(character);
                if (string.IsNullOrEmpty(id)) continue;
                TryUnbroken(character, id);
            }

            // 高代谢（Explorer）：按间隔对存活远征队员添加饥饿。
            _explorerHungerTimer += dt;
            // The floor of 1 second keeps a zero or tiny config value from firing every frame. For
            // example, a config of 0.2 still gives one hunger tick per second.
            float hungerIv = Mathf.Max(1f, ModConfig.Explorer.HungerIntervalSeconds.Value);
            // Firing resets the accumulator to zero and drops any overshoot. With a 5 s interval,
            // a frame that lands at 5.02 s starts the next cycle from 0, so intervals slip
            // slightly with frame time.
            if (_explorerHungerTimer >= hungerIv)
            {
                _explorerHungerTimer = 0f;
                float hungerPer = ModConfig.Explorer.HungerPerTick.Value;
                // The timer still resets when the amount is zero or negative, so this setting only
                // turns the effect off, not the cadence.
                if (hungerPer > 0f)
                {
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Explorer) continue;
                        if (IsDead(character)) continue;
                        HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Hunger, hungerPer);
                    }
                }
            }

            // 高代谢（Explorer）：按间隔给予加速。
            _explorerSprintTimer += dt;
            float sprintIv = Mathf.Max(1f, ModConfig.Explorer.SprintIntervalSeconds.Value);
            if (_explorerSprintTimer >= sprintIv)
            {
                _explorerSprintTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Explorer) continue;
                    if (IsDead(character)) continue;
                    // Only living Explorers receive the sprint. The arguments are passed through
                    // to GrantSprint unchanged.
                    GrantSprint(character, "高代谢", true, -1f);
                }
            }

            // 鼓舞（Leader）：按间隔领袖发起鼓舞。
            _inspireTimer += dt;
            float inspireIv = Mathf.Max(1f, ModConfig.Leader.InspireIntervalSeconds.Value);
            if (_inspireTimer >= inspireIv)
            {
                _inspireTimer = 0f;
                // Unlike the neighbouring blocks, this loop has no IsDead filter. Every Leader is
                // handed to DoInspire.
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Leader) continue;
                    DoInspire(character);
                }
            }

            // 鼓舞-令人困倦（Leader）：按间隔触发困倦效果。
            _inspireDrowsyTimer += dt;
            float inspireDrowsyIv = Mathf.Max(1f, ModConfig.Leader.InspireDrowsyIntervalSeconds.Value);
            if (_inspireDrowsyTimer >= inspireDrowsyIv)
            {
                _inspireDrowsyTimer = 0f;
                // Uses its own accumulator, separate from the inspire timer, so the drowsy effect
                // can run on a different cadence. Dead Leaders are not filtered here either.
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Leader) continue;
                    DoInspireDrowsy(character);
                }
            }

            // 物资空投（Logistician）：按间隔触发空投。
            _airdropTimer += dt;
            float airdropIv = Mathf.Max(1f, ModConfig.Logistician.AirdropIntervalSeconds.Value);
            if (_airdropTimer >= airdropIv)
            {
                _airdropTimer = 0f;
                // Every Logistician goes to DoAirdrop with no dead check in this loop.
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Logistician) continue;
                    DoAirdrop(character);
                }
            }

            // 减毒（Doctor）：按间隔执行减毒。
            _poisonTimer += dt;
            // The Doctor intervals are floored at 0.5 s, not the 1 s used by most other blocks.
            float poisonIv = Mathf.Max(0.5f, ModConfig.Doctor.PoisonReduceInterval.Value);
            if (_poisonTimer >= poisonIv)
            {
                _poisonTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Doctor) continue;
                    DoPoisonReduce(character);
                }
            }

            // 护理（Doctor）：按间隔执行护理。
            _nursingTimer += dt;
            // Has its own accumulator, so nursing and poison reduction can fire on different
            // frames even with equal intervals.
            float nursingIv = Mathf.Max(0.5f, ModConfig.Doctor.NursingInterval.Value);
            if (_nursingTimer >= nursingIv)
            {
                _nursingTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Doctor) continue;
                    DoNursing(character);
                }
            }

            // 打开潘多拉的魔盒（Pandora）：按间隔打开魔盒。
            _pandoraTimer += dt;
            // Only living Pandora characters open the box. Immunity of the targets is handled
            // through IsPandoraImmune and IsMilesPandoraImmune below.
            float pandoraIv = Mathf.Max(1f, ModConfig.Pandora.BoxIntervalSeconds.Value);
            if (_pandoraTimer >= pandoraIv)
            {
                _pandoraTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Pandora) continue;
                    if (IsDead(character)) continue;
                    DoPandora(character);
                }
            }

            // 固有诅咒（Pandora）：按间隔为存活的潘多拉自身叠加诅咒。
            _pandoraCurseTimer += dt;
            float curseIv = Mathf.Max(1f, ModConfig.Pandora.CurseIntervalSeconds.Value);
            if (_pandoraCurseTimer >= curseIv)
            {
                _pandoraCurseTimer = 0f;
                float curseAmt = ModConfig.Pandora.CurseAmount.Value;
                if (curseAmt > 0f)
                {
                    // n counts the Pandora characters actually cursed, so the log reflects living
                    // ones only. The log still prints when n is 0.
                    int n = 0;
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Pandora) continue;
                        if (IsDead(character)) continue;
                        HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Curse, curseAmt);
                        n++;
                    }
                    // Amounts are logged times 100. For example, a CurseAmount of 0.05 prints as
                    // 5.
                    Plugin.Log.LogInfo($"[RollOfTheScout] 潘多拉：为 {n} 名潘多拉之子自身叠加诅咒 {curseAmt * 100f:0.#} 点。");
                }
            }

            // 亡灵（Necromancer）—— 每 X 秒检测场上骷髅(Skeleton)玩家，为全部死灵发放 extraStamina。
            _necSkeletonStaminaTimer += dt;
            // No floor here: a zero or negative interval disables the effect instead of clamping.
            float skeletonStaminaIv = ModConfig.Necromancer.SkeletonStaminaIntervalSeconds.Value;
            if (skeletonStaminaIv <= 0f)
            {
                // While disabled, the accumulator is pinned at zero, so re-enabling waits a full
                // interval before the first grant.
                _necSkeletonStaminaTimer = 0f;
            }
            else if (_necSkeletonStaminaTimer >= skeletonStaminaIv)
            {
                _necSkeletonStaminaTimer = 0f;
                int sk = CountSkeletonPlayers(characters);
                float per = ModConfig.Necromancer.SkeletonStaminaPer.Value;
                if (sk > 0 && per != 0f)
                {
                    // The grant scales with the skeleton count. For example, with per 0.05 and 3
                    // skeleton players, total is 0.15, every living Necromancer gets 0.15, and the
                    // log shows +15.
                    float total = per * sk;
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Necromancer) continue;
                        if (IsDead(character)) continue;
                        HostApi.BoostExtraStamina(character, total);
                    }
                    Plugin.Log.LogInfo($"[RollOfTheScout] 亡灵：场上 {sk} 名骷髅玩家，为死灵法师各 +{total * 100f:0.#} 额外体力。");
                }
            }

            // 亡灵（Necromancer）—— 每 X 秒检测场上骷髅(Skeleton)玩家，为全部死灵调整自身诅咒。
            _necSkeletonCurseTimer += dt;
            float skeletonCurseIv = ModConfig.Necromancer.SkeletonCurseIntervalSeconds.Value;
            if (skeletonCurseIv <= 0f)
            {
                _necSkeletonCurseTimer = 0f;
            }
            else if (_necSkeletonCurseTimer >= skeletonCurseIv)
            {
                _necSkeletonCurseTimer = 0f;
                int sk = CountSkeletonPlayers(characters);
                // per may be negative, since only zero is rejected. A negative total lowers each
                // Necromancer's curse instead of raising it.
                float per = ModConfig.Necromancer.SkeletonCursePer.Value;
                if (sk > 0 && per != 0f)
                {
                    float total = per * sk;
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Necromancer) continue;
                        if (IsDead(character)) continue;
                        HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Curse, total);
                    }
                    // The three-part format prints an explicit + or − sign, or a bare 0 for zero.
                    Plugin.Log.LogInfo($"[RollOfTheScout] 亡灵：场上 {sk} 名骷髅玩家，为死灵法师各 {total * 100f:+0.#;-0.#;0} 诅咒。");
                }
            }

            // 亡灵（Necromancer）光环：按间隔触发。
            _necAuraTimer += dt;
            float auraIv = ModConfig.Necromancer.AuraIntervalSeconds.Value;
            // Disabled the same way as the skeleton timers: a non-positive interval keeps the
            // accumulator at zero.
            if (auraIv <= 0f)
            {
                _necAuraTimer = 0f;
            }
            else if (_necAuraTimer >= auraIv)
            {
                _necAuraTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Necromancer) continue;
                    if (IsDead(character)) continue;
                    DoNecromancerAura(character);
                }
            }

            // 亡灵（Necromancer）光环无敌：按间隔发放。
            _necAuraInvincibleTimer += dt;
            float auraInvincibleIv = ModConfig.Necromancer.AuraSkeletonInvincibleIntervalSeconds.Value;
            // This has its own interval, separate from the aura block above. The two can be tuned
            // or disabled independently.
            if (auraInvincibleIv <= 0f)
            {
                _necAuraInvincibleTimer = 0f;
            }
            else if (_necAuraInvincibleTimer >= auraInvincibleIv)
            {
                _necAuraInvincibleTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Necromancer) continue;
                    if (IsDead(character)) continue;
                    GrantNecromancerAuraInvincibility(character);
                }
            }

            // 蛮族（Savage）周期清除：按间隔降低中毒与孢子。
            _savageCleanseTimer += dt;
            float cleanseIv = Mathf.Max(1f, ModConfig.Savage.CleanseIntervalSeconds.Value);
            if (_savageCleanseTimer >= cleanseIv)
            {
                _savageCleanseTimer = 0f;
                float poison = ModConfig.Savage.CleansePoison.Value;
                float spores = ModConfig.Savage.CleanseSpores.Value;
                // The block runs if either amount is positive. The one that is not positive
                // contributes a zero delta below.
                if (poison > 0f || spores > 0f)
                {
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Savage) continue;
                        if (IsDead(character)) continue;
                        // Config values are positive amounts to remove, so they are negated. For
                        // example, poison 0.1 and spores 0 give deltas −0.1 and 0.
                        float poisonDelta = poison > 0f ? -poison : 0f;
                        float sporesDelta = spores > 0f ? -spores : 0f;
                        // Both changes go through one paired call per character, not two separate
                        // ApplyStatus calls.
                        HostApi.ApplyStatusPair(character,
                            CharacterAfflictions.STATUSTYPE.Poison, poisonDelta,
                            CharacterAfflictions.STATUSTYPE.Spores, sporesDelta);
                    }
                }
            }

            // 蛮族（Savage）香蕉馈赠：每 X 秒给背包塞 N 个香蕉。
            _savageBananaTimer += dt;
            float bananaIv = Mathf.Max(1f, ModConfig.Savage.BananaIntervalSeconds.Value);
            if (_savageBananaTimer >= bananaIv)
            {
                _savageBananaTimer = 0f;
                // A negative count is clamped to 0. That, or an empty item id, suppresses the
                // grant while the timer still resets.
                int bananaCount = Mathf.Max(0, ModConfig.Savage.BananaCount.Value);
                string bananaItem = ModConfig.Savage.BananaItem.Value;
                if (bananaCount > 0 && !string.IsNullOrEmpty(bananaItem))
                {
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Savage) continue;
                        if (IsDead(character)) continue;
                        GrantSavageBananas(character, bananaItem, bananaCount);
                    }
                }
            }

            // 享受（M）：按间隔检测，无任何「特定负面」状态 → 扣除额外体力
            _mDrainTimer += dt;
            float drainIv = ModConfig.M.CleanIntervalSeconds.Value;
            float drainDed = ModConfig.M.CleanDeduct.Value;
            // All three conditions sit in one test. If the interval or the deduction is not
            // positive, the accumulator keeps growing without firing.
            if (drainIv > 0f && drainDed > 0f && _mDrainTimer >= drainIv)
            {
                _mDrainTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.M) continue;
                    if (IsDead(character)) continue;
                    // Stamina is deducted only when none of the SufferTypes statuses is present.
                    // Having any one of them protects the character for this tick.
                    if (HasAnyStatus(character, SufferTypes)) continue;
                    HostApi.BoostExtraStamina(character, -drainDed);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 享受：{Nick(character)} 检测时无任何特定负面状态，额外体力-{drainDed * 100f:0.#}");
                }
            }

            // 耐受（M）：按间隔降低耐受类负面状态
            _mToleranceTimer += dt;
            float tolIv = ModConfig.M.ToleranceIntervalSeconds.Value;
            float tolRed = ModConfig.M.ToleranceReduce.Value;
            // Requires the enable flag plus a positive interval and amount. Otherwise nothing
            // fires and the accumulator is not reset.
            if (ModConfig.M.ToleranceEnabled.Value && tolIv > 0f && tolRed > 0f && _mToleranceTimer >= tolIv)
            {
                _mToleranceTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.M) continue;
                    if (IsDead(character)) continue;
                    // Every type in ToleranceTypes is reduced by the same amount on each tick.
                    foreach (var t in ToleranceTypes)
                    {
                        if (t == CharacterAfflictions.STATUSTYPE.Thorns)
                        {
                            // 荆棘走本地扣减路径
                            HostApi.TrySubtractStatusLocalOnly(character, t, tolRed);
                        }
                        else
                        {
                            // Non-Thorns types are lowered through ApplyStatus with a negated
                            // amount. A configured 0.1 becomes −0.1.
                            HostApi.ApplyStatus(character, t, -tolRed);
                        }
                    }
                    Plugin.Log.LogInfo($"[RollOfTheScout] 耐受：{Nick(character)} 特定负面状态-{tolRed * 100f:0.#}");
                }
            }

            // 同侪效力（Scout）：独行时成对施加伤口与饥饿；半径内有队员 / 盟友时分别降低伤口与饥饿。
            float groupR = Mathf.Max(0f, ModConfig.Scout.GroupRadius.Value);
            // These Scout accumulators are not advanced in this method. They are passed by ref
            // together with their intervals.
            FireScoutTierPair(characters, ref _scoutSoloTimer, ModConfig.Scout.SoloIntervalSeconds.Value,
                0, groupR, CharacterAfflictions.STATUSTYPE.Injury, ModConfig.Scout.SoloInjury.Value,
                CharacterAfflictions.STATUSTYPE.Hunger, ModConfig.Scout.SoloHunger.Value);
            // Reduction amounts are negated here, so positive config values lower injury or
            // hunger.
            FireScoutTierStatus(characters, ref _scoutPeerInjuryTimer, ModConfig.Scout.PeerInjuryIntervalSeconds.Value,
                1, groupR, CharacterAfflictions.STATUSTYPE.Injury, -ModConfig.Scout.PeerInjuryReduce.Value);
            FireScoutTierStatus(characters, ref _scoutPeerHungerTimer, ModConfig.Scout.PeerHungerIntervalSeconds.Value,
                1, groupR, CharacterAfflictions.STATUSTYPE.Hunger, -ModConfig.Scout.PeerHungerReduce.Value);
            FireScoutTierStatus(characters, ref _scoutAllyInjuryTimer, ModConfig.Scout.AllyInjuryIntervalSeconds.Value,
                2, groupR, CharacterAfflictions.STATUSTYPE.Injury, -ModConfig.Scout.AllyInjuryReduce.Value);
            FireScoutTierStatus(characters, ref _scoutAllyHungerTimer, ModConfig.Scout.AllyHungerIntervalSeconds.Value,
                2, groupR, CharacterAfflictions.STATUSTYPE.Hunger, -ModConfig.Scout.AllyHungerReduce.Value);
            // 狂热舞者：按间隔使自身后空翻
            _dancerDanceTimer += dt;
            float danceIv = ModConfig.Dancer.FrenzyIntervalSeconds.Value;
            // A zero interval disables the backflip. Only living Dancers flip.
            if (danceIv > 0f && _dancerDanceTimer >= danceIv)
            {
                _dancerDanceTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Dancer) continue;
                    if (IsDead(character)) continue;
                    ForceBackflip(character, "狂热舞者");
                }
            }

            // 喂喂喂（Daihao 被动）：正在讲话(VC/麦克风)按间隔+体力
            _daihaoVoiceTimer += dt;
            float voiceIv = ModConfig.Daihao.VoiceIntervalSeconds.Value;
            if (voiceIv > 0f && _daihaoVoiceTimer >= voiceIv)
            {
                _daihaoVoiceTimer = 0f;
                // The stamina amount is read only when the interval fires. A non-positive value
                // skips the grant but still resets the timer.
                float voiceStam = ModConfig.Daihao.VoiceStamina.Value;
                if (voiceStam > 0f)
                {
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Daihao) continue;
                        if (IsDead(character)) continue;
                        // Stamina goes only to Daihao characters that IsActuallySpeaking reports
                        // as talking at the moment the timer fires. Speech between ticks does not
                        // count.
                        if (!IsActuallySpeaking(character)) continue;
                        HostApi.BoostExtraStamina(character, voiceStam);
                        Plugin.Log.LogInfo($"[RollOfTheScout] 喂喂喂：{Nick(character)} 正在讲话，+{voiceStam * 100f:0.#} 额外体力。");
                    }
                }
            }

            // 脚滑（Daihao 被动）：按间隔脚滑后空翻
            _daihaoSlipTimer += dt;
            float slipIv = ModConfig.Daihao.SlipIntervalSeconds.Value;
            if (slipIv > 0f && _daihaoSlipTimer >= slipIv)
            {
                _daihaoSlipTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Daihao) continue;
                    if (IsDead(character)) continue;
                    ForceBackflip(character, "脚滑");
                }
            }

            // 生产（Daihao 被动）：按间隔给予物品
            _daihaoEggTimer += dt;
            float eggIv = ModConfig.Daihao.ProductionEggIntervalSeconds.Value;
            if (eggIv > 0f && _daihaoEggTimer >= eggIv)
            {
                _daihaoEggTimer = 0f;
                // The production item id is shared with the stamina block below. That block checks
                // the inventory for the same item that this one grants.
                string eggId = ModConfig.Daihao.ProductionItem.Value;
                if (!string.IsNullOrEmpty(eggId))
                {
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Daihao) continue;
                        if (IsDead(character)) continue;
                        GrantDaihaoEgg(character, eggId);
                    }
                }
            }

            // 生产体力部分（Daihao 被动）：物品栏中有指定物品时施加体力
            _daihaoEggStaminaTimer += dt;
            float eggStamIv = ModConfig.Daihao.ProductionStaminaIntervalSeconds.Value;
            if (eggStamIv > 0f && _daihaoEggStaminaTimer >= eggStamIv)
            {
                _daihaoEggStaminaTimer = 0f;
                float eggStam = ModConfig.Daihao.ProductionStamina.Value;
                // Read from the same ProductionItem setting as the egg grant, so the two blocks
                // stay in step.
                string eggId = ModConfig.Daihao.ProductionItem.Value;
                if (eggStam > 0f && !string.IsNullOrEmpty(eggId))
                {
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Daihao) continue;
                        if (IsDead(character)) continue;
                        // Characters without the item in their inventory get nothing this tick.
                        if (!HasItemInInventory(character, eggId)) continue;
                        HostApi.BoostExtraStamina(character, eggStam);
                        Plugin.Log.LogInfo($"[RollOfTheScout] 生产：{Nick(character)} 物品栏中有{eggId}，+{eggStam * 100f:0.#} 额外体力。");
                    }
                }
            }

            // 咱们全都是（Daihao 被动）：半径内每有一名其他同职业玩家，自身损伤按人数降低；不含自身。
            _daihaoAllSameTimer += dt;
            float allSameIv = ModConfig.Daihao.AllSameIntervalSeconds.Value;
            if (allSameIv > 0f && _daihaoAllSameTimer >= allSameIv)
            {
                _daihaoAllSameTimer = 0f;
                float allSamePer = ModConfig.Daihao.AllSameInjuryReduce.Value;
                float allSameRad = ModConfig.Daihao.AllSameRadius.Value;
                // Both the amount and the radius must be positive. A zero radius disables the
                // effect rather than counting only overlapping players.
                if (allSamePer > 0f && allSameRad > 0f)
                {
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Daihao) continue;
                        if (IsDead(character)) continue;
                        int count = CountOtherDaihaoInRadius(character, allSameRad);
                        if (count > 0)
                        {
                            // The reduction scales with nearby count. For example, per 0.05 with 2
                            // other Daihao in range removes 0.1 injury, logged as 10.
                            float amount = allSamePer * count;
                            HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Injury, -amount);
                            Plugin.Log.LogInfo($"[RollOfTheScout] 我们全都是：{Nick(character)} 半径 {allSameRad:0.#} 米内有 {count} 名其他待皓，" +
                                $"-{amount * 100f:0.#} 损伤。");
                        }
                    }
                }
            }

            // 圣人·教诲（Saint 被动）：每 TeachIntervalSeconds 秒光环内全员额外体力 + 困倦。
            _saintTeachTimer += dt;
            // Floored at 1 s like most blocks. The effect itself lives in DoSaintTeach.
            float teachIv = Mathf.Max(1f, ModConfig.Saint.TeachIntervalSeconds.Value);
            if (_saintTeachTimer >= teachIv)
            {
                _saintTeachTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Saint) continue;
                    if (IsDead(character)) continue;
                    DoSaintTeach(character);
                }
            }

            // 圣人·完美主义（Saint 被动）：每 PerfectionIntervalSeconds 秒调整额外体力。
            _saintPerfectionTimer += dt;
            float perfectIv = Mathf.Max(1f, ModConfig.Saint.PerfectionIntervalSeconds.Value);
            if (_saintPerfectionTimer >= perfectIv)
            {
                _saintPerfectionTimer = 0f;
                float stam = ModConfig.Saint.PerfectionStamina.Value;
                // A non-zero amount of either sign is applied, so a negative PerfectionStamina
                // drains instead of boosting.
                if (stam != 0f)
                {
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Saint) continue;
                        if (IsDead(character)) continue;
                        HostApi.BoostExtraStamina(character, stam);
                        Plugin.Log.LogInfo($"[RollOfTheScout] 完美主义：{Nick(character)} 额外体力+{stam * 100f:0.#}");
                    }
                }
            }

            // 圣人·本应得到……（Saint 被动）：每 FallIntervalSeconds 秒检测损伤是否
            // 上升，有则再次追加损伤。
            _saintFallTimer += dt;
            // A non-positive interval disables polling. The snapshots in _saintFallSnapshot then
            // stop updating until it is re-enabled.
            float fallIv = ModConfig.Saint.FallIntervalSeconds.Value;
            if (fallIv > 0f && _saintFallTimer >= fallIv)
            {
                _saintFallTimer = 0f;
                PollSaintFall(characters);
            }

            // MasterChef 被动：按间隔发放灶台
            _chefStoveTimer += dt;
            float chefIv = ModConfig.MasterChef.StoveIntervalSeconds.Value;
            if (chefIv > 0f && _chefStoveTimer >= chefIv)
            {
                _chefStoveTimer = 0f;
                // The count is floored at 1, so a zero or negative config still grants one stove
                // per interval. Grants are issued one at a time in the loop.
                int count = Mathf.Max(1, ModConfig.MasterChef.StoveCountPerInterval.Value);
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.MasterChef) continue;
                    if (IsDead(character)) continue;
                    for (int i = 0; i < count; i++)
                        GrantStove(character, "自带厨具");
                }
            }

            // 暖室（MasterChef 被动）：持有灶台 → 闷热
            _chefHeatTimer += dt;
            float heatIv = ModConfig.MasterChef.HandWarmerIntervalSeconds.Value;
            if (heatIv > 0f && _chefHeatTimer >= heatIv)
            {
                _chefHeatTimer = 0f;
                // The heat amount is read per firing. Only MasterChefs that IsHoldingStove reports
                // as holding a stove gain Hot.
                float amount = ModConfig.MasterChef.HandWarmerHot.Value;
                if (amount > 0f)
                {
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.MasterChef) continue;
                        if (IsDead(character)) continue;
                        if (!IsHoldingStove(character)) continue;
                        HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Hot, amount);
                    }
                }
            }

            // Cook：每 N 秒给灶
            _cookStoveTimer += dt;
            float cookStoveIv = ModConfig.Cook.StoveIntervalSeconds.Value;
            if (cookStoveIv > 0f && _cookStoveTimer >= cookStoveIv)
            {
                _cookStoveTimer = 0f;
                // Uses the same stove-grant path as MasterChef but with Cook's own interval, count
                // floor of 1 and label.
                int count = Mathf.Max(1, ModConfig.Cook.StoveCountPerInterval.Value);
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Cook) continue;
                    if (IsDead(character)) continue;
                    for (int i = 0; i < count; i++)
                        GrantStove(character, "后勤保障");
                }
            }

            // 后勤保障（Cook）：半径内有后勤玩家且物品栏有空位 → 发放随机食物
            _cookFoodTimer += dt;
            float cookFoodIv = ModConfig.Cook.FoodIntervalSeconds.Value;
            if (cookFoodIv > 0f && _cookFoodTimer >= cookFoodIv)
            {
                _cookFoodTimer = 0f;
                // The radius is passed through unvalidated to HasLogisticianNearby.
                float supR = ModConfig.Cook.SupportRadius.Value;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Cook) continue;
                    if (IsDead(character)) continue;
                    if (!HasLogisticianNearby(character, supR)) continue;
                    // The empty-slot check comes before a food is picked. A full character is
                    // logged and skipped without consuming a random pick.
                    if (!HostApi.HasEmptyItemSlot(character))
                    {
                        Plugin.Log.LogInfo($"[RollOfTheScout] 后勤保障：{Nick(character)} 的 3 个物品栏已满，本次不发放食物。");
                        continue;
                    }
                    string food = PickRandomFood();
                    // The grant is logged only if a food id was picked and the give call
                    // succeeded. The out slot value is discarded.
                    if (!string.IsNullOrEmpty(food) && HostApi.GiveItemToInventorySlots(character, food, out _))
                        Plugin.Log.LogInfo($"[RollOfTheScout] 后勤保障：{Nick(character)} 物品栏获得随机食物 {food}。");
                }
            }

            // 厨房压力（Cook）：周围饥饿玩家 → 困倦
            _cookStressTimer += dt;
            float cookStressIv = ModConfig.Cook.StressIntervalSeconds.Value;
            if (cookStressIv > 0f && _cookStressTimer >= cookStressIv)
            {
                _cookStressTimer = 0f;
                float drowsy = ModConfig.Cook.StressDrowsyPerTick.Value;
                float stressR = ModConfig.Cook.StressRadius.Value;
                // The radius and hunger threshold are passed through as configured. Only the
                // drowsy amount is validated.
                float hungryThr = ModConfig.Cook.StressHungerThreshold.Value;
                if (drowsy > 0f)
                {
                    foreach (var character in characters)
                    {
                        if (_ledger.GetClass(character) != ClassType.Cook) continue;
                        if (IsDead(character)) continue;
                        if (!HasHungryPlayerNearby(character, stressR, hungryThr)) continue;
                        HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Drowsy, drowsy);
                    }
                }
            }

            // 我全都要（Hamster）：负重达到阈值 → 每人按冷却最多一次加速
            // Hamster sprint has no shared timer. Each character has its own cooldown, stored by
            // id until Time.time passes it, and the cooldown is the interval floored at 1 second.
            float hamsterSprintIv = ModConfig.Hamster.SprintIntervalSeconds.Value;
            if (hamsterSprintIv > 0f)
            {
                float thr = ModConfig.Hamster.WeightThreshold.Value;
                // The cooldown uses the same interval floored at 1 s. For example, a config of 0.5
                // gives one sprint per second per character.
                float hamsterSprintCd = Mathf.Max(1f, hamsterSprintIv);
                float now = Time.time;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Hamster) continue;
                    if (IsDead(character)) continue;
                    float w = HostApi.GetStatus(character, CharacterAfflictions.STATUSTYPE.Weight);
                    // The small allowance lets weight just under the threshold pass. With
                    // threshold 0.5, weight 0.49 gives 0.5025 and qualifies, while 0.48 gives
                    // 0.4925 and does not.
                    if (w + 0.0125f < thr) continue;
                    string hsId = _ledger.IdOf(character);
                    if (string.IsNullOrEmpty(hsId)) continue;
                    // A missing entry means the character has never sprinted, so they qualify at
                    // once. An expired time also qualifies.
                    if (_hamsterSprintGuardUntil.TryGetValue(hsId, out float until) && now < until) continue;
                    // Skipping on an active FasterBoi affliction happens before the cooldown is
                    // written. That character is checked again on the next frame.
                    if (HasAffliction(character, Affliction.AfflictionType.FasterBoi)) continue;
                    // The cooldown is stored before the grant, so the next allowed time is fixed
                    // at this frame's Time.time plus the cooldown.
                    _hamsterSprintGuardUntil[hsId] = now + hamsterSprintCd;
                    GrantSprint(character, "我全都要", true, ModConfig.Hamster.SprintDrowsyClearAmount.Value);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 我全都要：{Nick(character)} 负重 {w * 100f:0.#} ≥ {thr * 100f:0.#}，续发一次加速。");
                }
            }

            // 我全都要（Hamster）：负重达到阈值 → 按间隔给予额外体力
            _hamsterExtraTimer += dt;
            float hamsterExtraIv = ModConfig.Hamster.ExtraStaminaIntervalSeconds.Value;
            if (hamsterExtraIv > 0f && _hamsterExtraTimer >= hamsterExtraIv)
            {
                _hamsterExtraTimer = 0f;
                float thr = ModConfig.Hamster.WeightThreshold.Value;
                float ext = ModConfig.Hamster.ExtraStamina.Value;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Hamster) continue;
                    if (IsDead(character)) continue;
                    if (ext == 0f) continue;
                    float w = HostApi.GetStatus(character, CharacterAfflictions.STATUSTYPE.Weight);
                    // Uses the same weight allowance as the sprint check, so the two Hamster
                    // effects agree on who qualifies.
                    if (w + 0.0125f < thr) continue;
                    HostApi.BoostExtraStamina(character, ext);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 我全都要：{Nick(character)} 负重 {w * 100f:0.#} ≥ {thr * 100f:0.#}，额外体力+{ext * 100f:0.#}。");
                }
            }

            // 消防员（Firefighter）：按间隔执行暖肩。
            _firefighterHealTimer += dt;
            float warmIv = ModConfig.Firefighter.WarmIntervalSeconds.Value;
            if (warmIv > 0f && _firefighterHealTimer >= warmIv)
            {
                _firefighterHealTimer = 0f;
                foreach (var character in characters)
                {
                    if (_ledger.GetClass(character) != ClassType.Firefighter) continue;
                    if (IsDead(character)) continue;
                    // Any healing or warming logic lives in DoFirefighterWarmShoulder. This block
                    // only supplies the cadence and filters out dead Firefighters.
                    DoFirefighterWarmShoulder(character);
                }
            }

            // These per-frame handlers run on every call after all interval blocks, in this fixed
            // order. Each receives the same character list.
            PollDownedTransitions(characters);

            TickRescue(characters);

            TickLoneWolf(characters);

            TickGunnerCannon(characters);

            TickBand(characters);

            TickAstronaut(characters);

            TickLangwang(characters);

            TickProgrammer(characters);
        }

        /// <summary>「教诲」：半径内全员额外体力 + 困倦。</summary>
        private void DoSaintTeach(Character saint)
        {
            // The values are read on each call, so config edits take effect on the next teach
            // tick.
            float stam = ModConfig.Saint.TeachStamina.Value;
            float drw = ModConfig.Saint.TeachDrowsy.Value;
            // With both values zero there is nothing to apply, so the radius query is skipped.
            if (stam == 0f && drw == 0f) return;
            float r = Mathf.Max(0f, ModConfig.Saint.TeachRadius.Value);
            // The radius is clamped to at least 0 before the query. Everything in range around the
            // saint's Center is returned, including the saint, who is filtered out below.
            var targets = HostApi.GetCharactersInRadius(saint.Center, r);
            int n = 0;
            foreach (var t in targets)
            {
                // The saint never teaches themselves. Null entries from the query are ignored.
                if (t == null || t == saint) continue;
                if (IsDead(t)) continue;
                if (stam != 0f) HostApi.BoostExtraStamina(t, stam);
                if (drw != 0f) HostApi.ApplyStatus(t, CharacterAfflictions.STATUSTYPE.Drowsy, drw);
                // n counts only living targets that were actually processed, and it decides
                // whether the log line is written.
                n++;
            }
            if (n > 0)
                Plugin.Log.LogInfo($"[RollOfTheScout] 教诲：{Nick(saint)} 对半径 {r:0.#} 米内的 {n} 名玩家 " +
                    $"额外体力+{stam * 100f:0.#}、困倦+{drw * 100f:0.#}");
        }

        /// <summary>
        /// 「本应得到……」（Saint 被动）：以损伤的前后快照检测，损伤上升时追加损伤。
        /// </summary>
        private void PollSaintFall(List<Character> characters)
        {
            // A zero amount returns before any snapshot work, so stored snapshots are left as they
            // were.
            float amount = ModConfig.Saint.FallInjury.Value;
            if (amount == 0f) return;
            foreach (var character in characters)
            {
                if (_ledger.GetClass(character) != ClassType.Saint) continue;
                string id = _ledger.IdOf(character);
                if (string.IsNullOrEmpty(id)) continue;
                // Injury is read every poll, even for dead characters, so the baseline stays
                // current.
                float hurt = HostApi.GetStatus(character, CharacterAfflictions.STATUSTYPE.Injury);
                if (IsDead(character))
                {
                    // Dead Saints only refresh the baseline. Injury gained while dead never
                    // triggers the extra damage.
                    _saintFallSnapshot[id] = hurt;
                    continue;
                }
                // The first poll for an id only records a baseline. No comparison is possible yet.
                if (!_saintFallSnapshot.TryGetValue(id, out float prev))
                {
                    _saintFallSnapshot[id] = hurt;
                    continue;
                }
                // A rise larger than StatusPresenceEpsilon counts as newly taken injury. Tiny
                // float jitter does not.
                if (hurt - prev > StatusPresenceEpsilon)
                {
                    HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Injury, amount);
                    // The snapshot includes the added injury, so the next poll does not mistake it
                    // for a new rise. For example, prev 0.2, hurt 0.3 and amount 0.1 store 0.4,
                    // and hurt 0.95 with amount 0.1 stores 1.
                    _saintFallSnapshot[id] = UnityEngine.Mathf.Min(hurt + amount, 1f);
                    Plugin.Log.LogInfo($"[RollOfTheScout] 跌落神坛：{Nick(character)} 受到损伤（{prev * 100f:0.#} → {hurt * 100f:0.#}），" +
                        $"追加损伤+{amount * 100f:0.#}");
                }
                else
                {
                    // When there is no rise, or injury went down, the baseline simply follows the
                    // current value.
                    _saintFallSnapshot[id] = hurt;
                }
            }
        }

        private bool IsTranscendent(Character character)
        {
            // The config flag is checked first, so when it is off no Saint counts as transcendent.
            if (!ModConfig.Saint.TranscendentEnabled.Value) return false;
            if (character == null) return false;
            return _ledger.GetClass(character) == ClassType.Saint;
        }

        /// <summary>挑战者在配置开启时免疫潘多拉魔盒。</summary>
        private bool IsPandoraImmune(Character character)
        {
            if (character == null) return false;
            // Only Challengers can be immune, and only while the config flag is on. Other classes,
            // and null, return false.
            if (_ledger.GetClass(character) != ClassType.Challenger) return false;
            return ModConfig.Challenger.TopPlayerPandoraImmune.Value;
        }

        private bool IsMilesPandoraImmune(Character character)
        {
            // The same pattern as IsPandoraImmune, but for MilesSoul with its own config flag.
            if (character == null) return false;
            if (_ledger.GetClass(character) != ClassType.MilesSoul) return false;
            return ModConfig.MilesSoul.PandoraImmune.Value;
        }

        /// <summary>
        /// Returns true for any current biome other than Shore. A missing MapHandler instance or
        /// any exception gives false.
        /// </summary>
        public static bool MilesPastBeach()
        {
            try
            {
                var c = Zorro.Core.Singleton<MapHandler>.Instance;
                if (c == null) return false;
                return c.GetCurrentBiome() != Biome.BiomeType.Shore;
            }
            catch { return false; }
        }

        private static bool MilesNoCurseLevel()
        {
            // An active VoidBiome returns true at once. An exception from that check is swallowed
            // and the biome test runs instead.
            try { if (Peak.VoidBiome.VoidBiomeActive) return true; } catch { }
            try
            {
                var m = Zorro.Core.Singleton<MapHandler>.Instance;
                // Returns true only when the current biome equals enum value 5. A null handler or
                // an exception yields false.
                return m != null && m.GetCurrentBiome() == (Biome.BiomeType)5;
            }
            catch { return false; }
        }

        private void RecordMilesCurse(Character character, float value)
        {
            if (character == null) return;
            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id)) return;
            // The stored value is clamped to the 0–1 range. Characters without a ledger id are not
            // recorded.
            _milesCurseRecord[id] = UnityEngine.Mathf.Clamp01(value);
        }
        private void RecordMilesCurse(Character character)
        {
            if (character == null) return;
            // Records the character's current Curse status as read through HostApi.
            RecordMilesCurse(character, HostApi.GetStatus(character, CharacterAfflictions.STATUSTYPE.Curse));
        }

        private void ReduceMilesCurse(Character character, float amount, string reason)
        {
            if (character == null || amount <= 0f) return;
            // The curse is lowered on the character before the id lookup, so it still changes when
            // the character has no ledger id. Only the bookkeeping is skipped then.
            HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Curse, -amount);
            string id = _ledger.IdOf(character);
            if (string.IsNullOrEmpty(id)) return;
            // The record drops by the same amount, floored at 0. For example, 0.3 minus 0.5 stores
            // 0. An id with no record is set to 0.
            if (_milesCurseRecord.TryGetValue(id, out float cur)) _milesCurseRecord[id] = UnityEngine.Mathf.Max(0f, cur - amount);
            else _milesCurseRecord[id] = 0f;
            // A missing entry leaves prevAllow at 0, so the new allow time becomes now plus 3.
            _milesCurseAllowUntil.TryGetValue(id, out float prevAllow);
            // The allow window is only ever extended, never shortened. A previous value of now+5
            // is kept, while now+1 becomes now+3.
            _milesCurseAllowUntil[id] = UnityEngine.Mathf.Max(prevAllow, UnityEngine.Time.time + 3f);
            Plugin.Log.LogInfo($"[RollOfTheScout] {reason}：{Nick(character)} 诅咒-{amount * 100f:0.#}（自身职业效果，保护基准同步下调）。");
        }
    }
}
