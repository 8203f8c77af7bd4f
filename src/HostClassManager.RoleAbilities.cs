/*
 * Runs the host-side effects of each class ability: detecting dance emotes, forcing emotes on
 * other players over Photon RPCs, temporarily overriding and later restoring a player's saved
 * appearance, timed and area buffs or debuffs on characters within a radius, picking airdrop
 * items, and queuing toast messages plus reading the class-list key. Most effects look up
 * characters through HostApi, take each one's class or id from _ledger, and skip dead,
 * transcendent or otherwise immune characters before applying a status or feeding an item. The
 * avatar methods share four collections keyed by ledger id, and RevertAvatar is the only place
 * that clears all four together. Toasts use two parallel lists that must stay index-aligned.
 */
using System;
using System.Collections.Generic;
using Photon.Realtime;
using Photon.Pun;
using Zorro.Core;
using UnityEngine;

namespace RollOfTheScout
{
    public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
    {
        /// <summary>判定一个播放的「表情」是不是“跳舞”。优先按配置名单（忽略大小写），
        /// 子串匹配作兜底。</summary>
        private static bool IsDanceEmote(string emoteName)
        {
            // A null or empty name returns false before the configured list is parsed, so the
            // substring fallback never sees it.
            if (string.IsNullOrEmpty(emoteName)) return false;
            // The config string is parsed again on every call, so an edited list takes effect on
            // the next emote without a restart.
            foreach (string n in WeightedPicker.ParseList(ModConfig.Dancer.DanceEmoteNames.Value))
            {
                if (string.Equals(n, emoteName, StringComparison.OrdinalIgnoreCase)) return true;
            }
            // This fallback accepts names that are not in the list, such as any name containing
            // "DANCE" in any letter case; a name matching neither check is not a dance.
            return emoteName.IndexOf("dance", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static string FirstDanceEmoteName()
        {
            // Only the first configured entry is used for forced dances; an empty list yields
            // null, which ForceDance treats as "not configured".
            var list = WeightedPicker.ParseList(ModConfig.Dancer.DanceEmoteNames.Value);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>把一次观测到的表情名写进日志（每个名只记一次），方便安装方查看并
        /// 据此修改配置，确保“跳舞表情”被正确识别。</summary>
        private void LogObservedEmote(Character dancer, string emoteName, bool isDance)
        {
            // HashSet.Add returns false for a name that is already in _observedEmotes, so each
            // distinct emote name is logged at most once.
            if (!_observedEmotes.Add(emoteName)) return;
            Plugin.Log.LogInfo("[RollOfTheScout] 舞王·观测到表情「" + emoteName + "」（" + Nick(dancer) + " 播放，"
                + (isDance ? "已判定为跳舞" : "非跳舞")
                + "）。若跳舞判定有误，请据此修改配置「舞王-跳舞动作名」。");
        }

        /// <summary>舞王 跳舞后：给半径内的舞王玩家（含跳舞的舞王本人）额外体力，
        /// 每名玩家各 +stamina。舞王已跳舞 cooldown 秒内，能力不再触发。</summary>
        private void ApplyDanceYouth(Character dancer)
        {
            float stamina = ModConfig.Dancer.YouthStamina.Value;
            // Zero or negative stamina turns the ability off before any scan, and no cooldown is
            // recorded.
            if (stamina <= 0f) return;

            // A negative radius is clamped to 0, which leaves only characters at the dancer's
            // exact centre, in practice the dancer alone.
            float radius = Mathf.Max(0f, ModConfig.Dancer.YouthRadius.Value);
            var targets = new List<Character>();
            foreach (Character c in HostApi.GetActiveCharacters())
            {
                if (c == null || c.photonView == null) continue;
                // Only Dancer-class characters qualify; characters of other classes standing next
                // to the dancer get nothing.
                if (_ledger.GetClass(c) != ClassType.Dancer) continue;
                if (Vector3.Distance(c.Center, dancer.Center) > radius) continue;
                targets.Add(c);
            }
            // Returning here, before the cooldown stamp, means a dance with no Dancer in range
            // uses up no cooldown.
            if (targets.Count == 0) return;

            // 冷却：按舞王自身（按身份）记时，避免密集触发。
            float cooldown = Mathf.Max(0f, ModConfig.Dancer.YouthCooldownSeconds.Value);
            // The cooldown is keyed by ledger id, not by the Character object; an empty id skips
            // the cooldown entirely, so such a dancer triggers on every dance.
            string dancerId = _ledger.IdOf(dancer);
            if (!string.IsNullOrEmpty(dancerId))
            {
                float until;
                // Example with a 10 s cooldown: a dance at t=100 stores 110, a dance at 105 is
                // rejected here, and a dance at 111 fires and stores 121. Rejected dances never
                // push the window later, because the store comes after this check.
                if (_dancerYouthCooldownUntil.TryGetValue(dancerId, out until)
                    && Time.time < until)
                {
                    return; // 本舞王仍在冷却中：本次能力无效。
                }
                _dancerYouthCooldownUntil[dancerId] = Time.time + cooldown;
            }

            // The Contains check prevents a double boost when the dancer was already collected as
            // a Dancer in range, and it still adds the dancer when only other Dancers were found.
            if (!targets.Contains(dancer)) targets.Add(dancer);
            foreach (Character c in targets)
                HostApi.BoostExtraStamina(c, stamina);
            // Stamina is multiplied by 100 only for display; a configured 0.25 is logged as +25.
            Plugin.Log.LogInfo($"[RollOfTheScout] 舞动青春：{Nick(dancer)} 跳舞，半径 {radius:0.#} 米内 {targets.Count} 名玩家"
                + $"（含跳舞玩家本人）各 +{stamina * 100f:0.#} 额外体力。");
        }

        /// <summary>舞王「跳舞」能力第二式：全场欢呼。舞王 cheerRadius 半径内的其他活着的角色
        /// 被强制跳舞（超然物外的玩家免疫）。</summary>
        private void ForceNearbyPlayersToDance(Character dancer)
        {
            float radius = Mathf.Max(0f, ModConfig.Dancer.CheerRadius.Value);
            int count = 0;
            foreach (Character c in HostApi.GetCharactersInRadius(dancer.Center, radius))
            {
                // The dancer itself and dead characters are skipped, so the dancer is never forced
                // to dance by its own cheer.
                if (c == null || c == dancer || IsDead(c)) continue;
                if (IsTranscendent(c))
                {
                    Plugin.Log.LogInfo($"[RollOfTheScout] 超然物外：{Nick(c)} 免疫全场欢呼的强制跟跳。");
                    continue;
                }
                // The count rises only when ForceDance succeeds. With no dance name configured,
                // every target fails with a warning and the total stays 0.
                if (ForceDance(c, "全场欢呼")) count++;
            }
            Plugin.Log.LogInfo($"[RollOfTheScout] 全场欢呼：{Nick(dancer)} 跳舞，半径 {radius:0.#} 米内 {count} 名其他玩家被强制跳舞。");
        }

        /// <summary>强制某个玩家跳舞：取「跳舞动作名」配置中的第一项，
        /// 先打断目标的攀爬，再通过 RPC 让所有客户端播放该动作。</summary>
        private bool ForceDance(Character target, string reason)
        {
            if (target == null || target.photonView == null) return false;
            // The name is resolved for each target, so a cheer that reaches several players reads
            // the config once per player.
            string danceName = FirstDanceEmoteName();
            if (string.IsNullOrEmpty(danceName))
            {
                Plugin.Log.LogWarning("[RollOfTheScout] " + reason + "：未配置「舞王-跳舞动作名」，无法强制跳舞。");
                return false;
            }

            // 先打断攀爬。
            bool interrupted = InterruptClimbing(target);

            // The climb has to be stopped first, or the emote RPC can arrive while the target is
            // still attached to a wall, rope or vine. Sent to RpcTarget.All so every client,
            // including this host, plays the same emote; while it runs, OnEmotePlayed does not
            // force others in turn, so two Dancers in range do not force each other without end.
            _forcingDance = true;
            // The finally clears _forcingDance even if the RPC call throws. A flag left set would
            // keep OnEmotePlayed from forcing anyone afterwards.
            try { target.photonView.RPC("RPCA_PlayRemove", RpcTarget.All, danceName, true); }
            finally { _forcingDance = false; }

            Plugin.Log.LogInfo("[RollOfTheScout] " + reason + "：强制 " + Nick(target) + " 跳舞（" + danceName + "）"
                + (interrupted ? "，已先打断攀爬" : "") + "。");
            return true;
        }

        /// <summary>
        /// Works like ForceDance but plays a fixed emote name, so it needs no config. It returns
        /// true whenever the target has a photonView.
        /// </summary>
        private bool ForceBackflip(Character target, string reason)
        {
            if (target == null || target.photonView == null) return false;

            bool interrupted = InterruptClimbing(target);
            target.photonView.RPC("RPCA_PlayRemove", RpcTarget.All, "A_Scout_Emote_BackFlip", true);
            Plugin.Log.LogInfo("[RollOfTheScout] " + reason + "：强制 " + Nick(target) + " 后空翻（A_Scout_Emote_BackFlip）"
                + (interrupted ? "，已先打断攀爬" : "") + "。");
            return true;
        }
        private static bool IsActuallySpeaking(Character character)
        {
            if (character == null) return false;
            AnimatedMouth mouth = character.GetComponent<AnimatedMouth>();
            // This is false for a null character or for one without an AnimatedMouth component;
            // otherwise it reports the component's isSpeaking flag.
            return mouth != null && mouth.isSpeaking;
        }
        /// <summary>化身：对待皓职业的玩家，用配置的装扮 id 覆盖其存档装扮
        /// （id 小于 0 表示该部件不修改）。在 AvatarMonitorSeconds 内每秒复查一次，
        /// 装扮被覆盖时重新套用；玩家不再是待皓时还原其原始装扮。仅房主执行。</summary>
        private void ApplyDaihaoAvatar(List<Character> characters)
        {
            // Only the master client changes persistent player data; other clients return at once.
            if (!PhotonNetwork.IsMasterClient) return;
            var persist = GameHandler.GetService<PersistentPlayerDataService>();
            if (persist == null) return;

            bool enabled = ModConfig.Daihao.AvatarEnabled.Value;
            int skin = ModConfig.Daihao.AvatarSkin.Value;
            int eyes = ModConfig.Daihao.AvatarEyes.Value;
            int mouth = ModConfig.Daihao.AvatarMouth.Value;
            int accessory = ModConfig.Daihao.AvatarAccessory.Value;
            int outfit = ModConfig.Daihao.AvatarOutfit.Value;
            int hat = ModConfig.Daihao.AvatarHat.Value;
            int sash = ModConfig.Daihao.AvatarSash.Value;
            int medal = ModConfig.Daihao.AvatarMedal.Value;
            float monitor = ModConfig.Daihao.AvatarMonitorSeconds.Value;
            // any is true when at least one part has an id of 0 or more. With every part negative,
            // or with the feature disabled, the Daihao branch is skipped and the else-branch
            // reverts anyone who was already overridden, so turning the option off restores
            // players.
            bool any = skin >= 0 || eyes >= 0 || mouth >= 0 || accessory >= 0
                       || outfit >= 0 || hat >= 0 || sash >= 0 || medal >= 0;

            // 每名玩家按身份独立维护。
            foreach (var ch in characters)
            {
                // The owning Photon player is needed to read and write persistent data, so
                // characters without an owner are skipped.
                if (ch == null || ch.photonView == null || ch.photonView.Owner == null) continue;
                string id = _ledger.IdOf(ch);
                if (string.IsNullOrEmpty(id)) continue;

                if (enabled && any
                   && _ledger.GetClass(ch) == ClassType.Daihao)
                {
                    var player = ch.photonView.Owner;
                    var data = persist.GetPlayerData(player);
                    // Missing player data skips this player for this pass, without taking a
                    // snapshot.
                    if (data == null) continue;
                    // An empty customization object is created so that the snapshot and the
                    // overrides always have an object to read and write.
                    if (data.customizationData == null) data.customizationData = new CharacterCustomizationData();
                    var cur = data.customizationData;
                    // An id that is not yet in _avatarApplied restarts its monitor window. The
                    // original look is saved only if no snapshot exists, so it is never
                    // overwritten by an already overridden look.
                    if (!_avatarApplied.Contains(id))
                    {
                        // 首次套用：保存该玩家原始装扮，并开始监控期。
                        if (!_avatarOriginals.ContainsKey(id))
                            _avatarOriginals[id] = new AvatarSnapshot
                            {
                                Player = player,
                                Data = CloneCustomization(cur)
                            };
                        // unscaledTime is used so that pausing or changing the time scale does not
                        // stretch the monitor window.
                        _avatarMonitorUntil[id] = Time.unscaledTime + Mathf.Max(0f, monitor);
                    }

                    // A snapshot always exists here: it is created above the first time, and it is
                    // removed only together with _avatarApplied in RevertAvatar.
                    var snapshot = _avatarOriginals[id];
                    var expected = snapshot.Applied;
                    // The target look is built once for each snapshot, from the original clone
                    // with the configured ids laid over it, and then reused; later edits to the
                    // ids reach it only after a revert creates a new snapshot.
                    if (expected == null)
                    {
                        expected = CloneCustomization(cur) ?? new CharacterCustomizationData();
                        if (skin >= 0) expected.currentSkin = skin;
                        if (eyes >= 0) expected.currentEyes = eyes;
                        if (mouth >= 0) expected.currentMouth = mouth;
                        if (accessory >= 0) expected.currentAccessory = accessory;
                        if (outfit >= 0) expected.currentOutfit = outfit;
                        if (hat >= 0) expected.currentHat = hat;
                        if (sash >= 0) expected.currentSash = sash;
                        if (medal >= 0) expected.currentMedal = medal;
                        // The cached target goes through CorrectValues just as the live data does
                        // when it is written further down, so the two can be compared field by
                        // field.
                        expected.CorrectValues();
                        snapshot.Applied = expected;
                    }

                    float nextCheck;
                    // Throttles each id to one check per second; at 60 frames per second about 59
                    // of 60 calls stop here.
                    if (_avatarNextCheck.TryGetValue(id, out nextCheck)
                        && Time.unscaledTime < nextCheck)
                        continue;
                    _avatarNextCheck[id] = Time.unscaledTime + 1f;

                    float until;
                    // Once the window has passed, the id is only marked as applied and the data is
                    // left alone. With a 30 s window, any change a client makes after 30 s stays
                    // in place.
                    if (!_avatarMonitorUntil.TryGetValue(id, out until)
                        || Time.unscaledTime > until)
                    {
                        _avatarApplied.Add(id);
                        continue;
                    }
                    // A match counts only the parts whose configured id is 0 or more, so nothing
                    // needs to be written.
                    if (AvatarMatches(cur, expected, skin, eyes, mouth, accessory, outfit,
                                      hat, sash, medal))
                    {
                        _avatarApplied.Add(id);
                        continue;
                    }

                    // 只要监控仍未到期，装扮被覆盖时就重新套用。
                    bool initial = !_avatarApplied.Contains(id);
                    // Only configured parts are written; every part with a negative id keeps the
                    // player's current choice.
                    if (skin >= 0) cur.currentSkin = expected.currentSkin;
                    if (eyes >= 0) cur.currentEyes = expected.currentEyes;
                    if (mouth >= 0) cur.currentMouth = expected.currentMouth;
                    if (accessory >= 0) cur.currentAccessory = expected.currentAccessory;
                    if (outfit >= 0) cur.currentOutfit = expected.currentOutfit;
                    if (hat >= 0) cur.currentHat = expected.currentHat;
                    if (sash >= 0) cur.currentSash = expected.currentSash;
                    if (medal >= 0) cur.currentMedal = expected.currentMedal;
                    cur.CorrectValues();
                    // Writing back through the service is what passes the changed look on;
                    // changing cur alone would not be stored.
                    persist.SetPlayerData(player, data);
                    _avatarApplied.Add(id);
                    Plugin.Log.LogInfo("[RollOfTheScout] 化身：" + Nick(ch) + " " + (initial ? "装扮已套用为" : "装扮被客户端自身同步覆盖，已重新套用为")
                        + $" 皮肤{cur.currentSkin} 眼睛{cur.currentEyes} 嘴巴{cur.currentMouth} "
                        + $"饰品{cur.currentAccessory} 服装{cur.currentOutfit} 帽子{cur.currentHat} "
                        + $"腰带{cur.currentSash} 奖章{cur.currentMedal}。");
                }
                else if (_avatarOriginals.ContainsKey(id))
                {
                    // 已不是待皓 → 该玩家装扮还原为原始款式。
                    RevertAvatar(id, ch.photonView.Owner, Nick(ch), persist);
                }
            }
        }

        /// <summary>还原某个目标的装扮：将其存档装扮恢复为首次套用前保存的
        /// 原始款式，并清除该目标的化身状态。</summary>
        private void RevertAvatar(string id, Photon.Realtime.Player player, string who, PersistentPlayerDataService service)
        {
            AvatarSnapshot snapshot;
            // Without a snapshot there is nothing to restore, so a second revert for the same id
            // returns here.
            if (!_avatarOriginals.TryGetValue(id, out snapshot)) return;
            try
            {
                if (player != null && service != null && snapshot != null && snapshot.Data != null)
                {
                    var playerData = service.GetPlayerData(player);
                    if (playerData != null)
                    {
                        // The saved clone object itself becomes the live data. The snapshot is
                        // discarded right below, so nothing else holds that clone.
                        playerData.customizationData = snapshot.Data; // 恢复为原始款式的备份
                        service.SetPlayerData(player, playerData);
                        Plugin.Log.LogInfo("[RollOfTheScout] 化身：" + who + " 已不是待皓，装扮已还原为原始款式。");
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed restore is only logged. The cleanup below still runs, so the id starts
                // fresh next time.
                Plugin.Log.LogWarning("[RollOfTheScout] 化身：还原 " + who + " 装扮失败：" + ex.Message);
            }
            // All four collections are cleared together, so if this player becomes Daihao again, a
            // new original is captured from whatever look they have then.
            _avatarOriginals.Remove(id);
            _avatarApplied.Remove(id);
            _avatarMonitorUntil.Remove(id);
            _avatarNextCheck.Remove(id);
        }

        // ---------------- 化身：工具 ----------------
        private static CharacterCustomizationData CloneCustomization(CharacterCustomizationData src)
        {
            // Null in gives null out. Otherwise a new object carries the eight appearance parts,
            // so later edits to the live data leave the copy unchanged.
            if (src == null) return null;
            return new CharacterCustomizationData
            {
                currentSkin = src.currentSkin,
                currentAccessory = src.currentAccessory,
                currentEyes = src.currentEyes,
                currentMouth = src.currentMouth,
                currentOutfit = src.currentOutfit,
                currentHat = src.currentHat,
                currentSash = src.currentSash,
                currentMedal = src.currentMedal
            };
        }

        private static bool AvatarMatches(CharacterCustomizationData cur,
                                          CharacterCustomizationData exp,
                                          int skin, int eyes, int mouth, int accessory,
                                          int outfit, int hat, int sash, int medal)
        {
            // A null on either side counts as a mismatch, which makes the caller re-apply the
            // look.
            if (cur == null || exp == null) return false;
            // A negative configured id skips that part. For example, with only hat set, the result
            // depends on the hat alone.
            if (skin >= 0 && cur.currentSkin != exp.currentSkin) return false;
            if (eyes >= 0 && cur.currentEyes != exp.currentEyes) return false;
            if (mouth >= 0 && cur.currentMouth != exp.currentMouth) return false;
            if (accessory >= 0 && cur.currentAccessory != exp.currentAccessory) return false;
            if (outfit >= 0 && cur.currentOutfit != exp.currentOutfit) return false;
            if (hat >= 0 && cur.currentHat != exp.currentHat) return false;
            if (sash >= 0 && cur.currentSash != exp.currentSash) return false;
            if (medal >= 0 && cur.currentMedal != exp.currentMedal) return false;
            return true;
        }

        /// <summary>换局时把所有已套用化身的玩家装扮还原，
        /// 避免装扮留到其他局。仅在房间内执行。</summary>
        private void RevertAllAvatars()
        {
            // With no saved originals there is nothing to revert, so the service lookup is
            // skipped.
            if (_avatarOriginals.Count == 0) return;
            if (!PhotonNetwork.InRoom) return;
            var persist = GameHandler.GetService<PersistentPlayerDataService>();
            if (persist == null) return;
            // The loop works on a copy because RevertAvatar removes entries from _avatarOriginals,
            // and enumerating the dictionary while it changes would throw.
            foreach (var kv in new List<KeyValuePair<string, AvatarSnapshot>>(_avatarOriginals))
            {
                var snapshot = kv.Value;
                // When the owning player is unknown, the ledger id stands in for the nickname in
                // the log.
                string who = snapshot != null && snapshot.Player != null
                             ? snapshot.Player.NickName : kv.Key;
                RevertAvatar(kv.Key, snapshot != null ? snapshot.Player : null, who, persist);
            }
        }

        /// <summary>打断目标的攀爬（岩壁 / 绳索 / 藤蔓），通过 RPC 让所有客户端停止攀爬；
        /// 返回是否打断了任何一种攀爬。</summary>
        private static bool InterruptClimbing(Character target)
        {
            // Without character data the climbing flags cannot be read, so this counts as "nothing
            // interrupted".
            if (target == null || target.photonView == null || target.data == null) return false;
            bool any = false;
            try
            {
                // 岩壁攀爬。
                if (target.data.isClimbing)
                {
                    target.photonView.RPC("StopClimbingRpc", RpcTarget.All, 0f);
                    any = true;
                }
                // 绳索攀爬。
                if (target.data.isRopeClimbing)
                {
                    target.photonView.RPC("StopRopeClimbingRpc", RpcTarget.All, false);
                    any = true;
                }
                // 藤蔓攀爬。
                if (target.data.isVineClimbing)
                {
                    target.photonView.RPC("StopVineClimbingRpc", RpcTarget.All, false);
                    any = true;
                }
            }
            catch (Exception ex) { Plugin.Log.LogWarning("[RollOfTheScout] 打断攀爬时异常：" + ex.Message); }
            return any;
        }

        // ---------------- 战士：同伴分级 ----------------

        /// <summary>计算战士当前的同伴分级，只统计半径内活着的其他角色：
        ///  - 0 = 半径内没有其他角色
        ///  - 1 = 只有非战士 / 非领袖的角色
        ///  - 2 = 有战士或领袖</summary>
        private int ScoutCompanyTier(Character scout, float radius)
        {
            if (scout == null) return 0;
            // The radius is passed as given, with no clamp.
            var chars = HostApi.GetCharactersInRadius(scout.Center, radius);
            bool foundGroup = false;
            foreach (var c in chars)
            {
                if (c == null || c == scout) continue;
                if (IsDead(c)) continue; // 仅活着的玩家参与统计
                var cls = _ledger.GetClass(c);
                // The first living Scout or Leader returns 2 at once; any other living companion
                // only sets the flag. A Doctor plus a Leader gives 2, a lone Doctor gives 1, and
                // no one or only dead characters give 0.
                if (cls == ClassType.Scout || cls == ClassType.Leader) return 2;
                foundGroup = true;
            }
            return foundGroup ? 1 : 0;
        }

        /// <summary>按同伴分级，定时对符合分级的战士施加单项状态。</summary>
        private void FireScoutTierStatus(List<Character> characters, ref float timer, float interval,
                                         int tier, float radius, CharacterAfflictions.STATUSTYPE type, float amount)
        {
            // A non-positive interval or a zero amount disables this effect, and the caller's
            // timer is then not advanced.
            if (interval <= 0f || amount == 0f) return;
            // The timer is the caller's field, passed by ref. With a 5 s interval at 60 frames per
            // second it fires after about 300 frames, and the reset to 0 discards any overshoot.
            timer += Time.deltaTime;
            if (timer < interval) return;
            timer = 0f;
            foreach (var ch in characters)
            {
                if (_ledger.GetClass(ch) != ClassType.Scout) continue;
                if (IsDead(ch)) continue; // 死亡玩家不触发战士光环
                // The tier is worked out separately for each Scout, and the status is applied only
                // on an exact tier match.
                if (ScoutCompanyTier(ch, radius) == tier) HostApi.ApplyStatus(ch, type, amount);
            }
        }

        /// <summary>按同伴分级，定时对符合分级的战士成对施加两项状态。</summary>
        private void FireScoutTierPair(List<Character> characters, ref float timer, float interval,
                                       int tier, float radius,
                                       CharacterAfflictions.STATUSTYPE typeA, float amountA,
                                       CharacterAfflictions.STATUSTYPE typeB, float amountB)
        {
            // The pair is skipped only when both amounts are zero; one zero amount still passes
            // through with the other.
            if (interval <= 0f || (amountA == 0f && amountB == 0f)) return;
            timer += Time.deltaTime;
            if (timer < interval) return;
            timer = 0f;
            foreach (var ch in characters)
            {
                if (_ledger.GetClass(ch) != ClassType.Scout) continue;
                if (IsDead(ch)) continue; // 死亡玩家不触发战士光环
                if (ScoutCompanyTier(ch, radius) == tier)
                    HostApi.ApplyStatusPair(ch, typeA, amountA, typeB, amountB);
            }
        }
        /// <summary>统计半径内除自身外其他活着的待皓玩家数。</summary>
        private int CountOtherDaihaoInRadius(Character daihao, float radius)
        {
            int count = 0;
            foreach (var c in HostApi.GetCharactersInRadius(daihao.Center, radius))
            {
                // The count leaves out the caller, non-Daihao characters and dead Daihao; with no
                // other Daihao in range it is 0.
                if (c == null || c == daihao) continue;
                if (_ledger.GetClass(c) != ClassType.Daihao) continue;
                if (IsDead(c)) continue;
                count++;
            }
            return count;
        }

        /// <summary>潘多拉：向半径内（按配置可含自身）每名活着且未免疫的玩家
        /// 施加一个潘多拉魔盒，效果由游戏原本的物品效果结算。</summary>
        private void DoPandora(Character pandora)
        {
            // The radius is used without a clamp, unlike the Dancer radii.
            float radius = ModConfig.Pandora.BoxRadius.Value;
            bool includeSelf = ModConfig.Pandora.BoxIncludeSelf.Value;
            var chars = HostApi.GetCharactersInRadius(pandora.Center, radius);
            int count = 0;
            foreach (var c in chars)
            {
                if (c == null) continue;
                // With BoxIncludeSelf off, the Pandora character is skipped; with it on, the
                // Pandora character can receive a box like anyone else.
                if (!includeSelf && c == pandora) continue;
                if (IsDead(c)) continue; // 已死亡的玩家不再获得潘多拉魔盒

                // 超然物外的玩家免疫潘多拉魔盒。
                if (IsTranscendent(c))
                {
                    Plugin.Log.LogInfo($"[RollOfTheScout] 超然物外：{Nick(c)} 免疫潘多拉魔盒。");
                    continue;
                }
                // 顶级玩家也免疫潘多拉魔盒。
                if (IsPandoraImmune(c))
                {
                    Plugin.Log.LogInfo($"[RollOfTheScout] 顶级玩家：{Nick(c)} 免疫潘多拉魔盒。");
                    continue;
                }
                // 受诅残魂也免疫潘多拉魔盒。
                if (IsMilesPandoraImmune(c))
                {
                    Plugin.Log.LogInfo($"[RollOfTheScout] 受诅残魂：{Nick(c)} 免疫潘多拉魔盒。");
                    continue;
                }

                // count counts only boxes that were attempted; a box that fails to spawn inside
                // GrantPandoraBox is still counted.
                GrantPandoraBox(c);
                count++;
            }

            string who = includeSelf ? "含自身" : "不含自己";
            Plugin.Log.LogInfo($"[RollOfTheScout] 潘多拉：{Nick(pandora)} 对半径 {radius:0.#} 米内的 {count} 名玩家施加了潘多拉魔盒（{who}）。");
        }

        /// <summary>生成一个「潘多拉魔盒」(PandorasBox) 物品并喂给角色，
        /// 由游戏结算其效果；生成的物品随后被销毁。</summary>
        private void GrantPandoraBox(Character character)
        {
            var go = HostApi.SpawnTransientItem(ItemNames.PandorasBox);
            // A failed spawn leaves the character untouched and logs a warning.
            if (go == null) { Plugin.Log.LogWarning("[RollOfTheScout] 潘多拉：生成潘多拉魔盒失败，" + Nick(character) + " 未受影响。"); return; }
            var item = go.GetComponent<Item>();
            // The spawned object has no Item component, so it is destroyed at once instead of
            // waiting for the delayed destroy.
            if (item == null) { PhotonNetwork.Destroy(go); return; }

            // 让角色食用该物品，由游戏结算其效果。
            character.FeedItem(item);

            // 1 秒后销毁生成的物品。
            StartCoroutine(DestroyAfter(go, 1f));
            Plugin.Log.LogInfo("[RollOfTheScout] 潘多拉：" + Nick(character) + " 被施加潘多拉魔盒。");
        }

        /// <summary>领袖号召：为半径内每名角色增加额外体力，并降低其饥饿与损伤。</summary>
        private void DoInspire(Character leader)
        {
            float radius = ModConfig.Leader.InspireRadius.Value;
            float extra = ModConfig.Leader.InspireExtraStamina.Value;
            float hunger = ModConfig.Leader.InspireHungerAmount.Value;
            float heal = ModConfig.Leader.InspireHealAmount.Value;

            var chars = HostApi.GetCharactersInRadius(leader.Center, radius);
            foreach (var c in chars)
            {
                // Hunger and healing are not checked for zero; they are always sent as negated
                // values, so hunger 0.1 and heal 0.2 become Hunger -0.1 and Injury -0.2. The
                // leader is inside its own radius and is affected too.
                if (extra != 0f) HostApi.BoostExtraStamina(c, extra); // +额外体力
                HostApi.ApplyStatusPair(c,                            // 降低饥饿 / 损伤
                    CharacterAfflictions.STATUSTYPE.Hunger, -hunger,
                    CharacterAfflictions.STATUSTYPE.Injury, -heal);
            }
            // The count includes every character returned for the radius, the leader among them.
            Plugin.Log.LogInfo($"[RollOfTheScout] 领袖号召：{leader.photonView.Owner.NickName} 影响了 {chars.Count} 名角色。");
        }

        /// <summary>领袖号召·清醒：为半径内每名角色清除 clearAmount 的困倦。</summary>
        private void DoInspireDrowsy(Character leader)
        {
            float radius = ModConfig.Leader.InspireDrowsyRadius.Value;
            float clearAmount = ModConfig.Leader.InspireDrowsyClearAmount.Value;
            // Skipping non-positive amounts keeps this effect from ever adding drowsiness.
            if (clearAmount <= 0f) return; // <= 0 时清醒关闭

            var chars = HostApi.GetCharactersInRadius(leader.Center, radius);
            foreach (var c in chars)
            {
                // 负值的「困倦」= 清除困倦。
                HostApi.ApplyStatus(c, CharacterAfflictions.STATUSTYPE.Drowsy, -clearAmount);
            }
            Plugin.Log.LogInfo($"[RollOfTheScout] 领袖号召·清醒：{leader.photonView.Owner.NickName} 为 {chars.Count} 名角色清除困倦 {clearAmount * 100f:0.#} 点。");
        }


        /// <summary>军需官：紧急空投。按配置次数向军需官的物品栏发放随机物品
        /// （物品池为空时取全部物品，排除黑名单）；物品栏已满时停止发放。</summary>
        private void DoAirdrop(Character logistician)
        {
            // At least one slot is attempted even when the configured count is 0 or negative.
            int slots = Mathf.Max(1, ModConfig.Logistician.AirdropCount.Value);
            string who = logistician.photonView != null && logistician.photonView.Owner != null
                         ? logistician.photonView.Owner.NickName : "?";
            for (int i = 0; i < slots; i++)
            {
                // The slot check runs before each pick. A count of 3 with a single free slot gives
                // one item, and the next pass logs and stops.
                if (!HostApi.HasEmptyItemSlot(logistician))
                {
                    Plugin.Log.LogInfo("[RollOfTheScout] 紧急空投：" + who + " 的 3 个物品栏已满，本次不发放。");
                    break;
                }
                string itemName = PickAirdropItem();
                ItemSlot slot;
                // A failed pick or a failed hand-over is skipped silently, but it still uses up
                // one of the attempts.
                if (!string.IsNullOrEmpty(itemName)
                    && HostApi.GiveItemToInventorySlots(logistician, itemName, out slot))
                {
                    Plugin.Log.LogInfo("[RollOfTheScout] 紧急空投：" + who + " 的物品栏获得 " + itemName);
                }
            }
        }

        private static string PickAirdropItem()
        {
            var blacklist = WeightedPicker.ParseList(ModConfig.Logistician.AirdropBlacklist.Value);
            var pool = WeightedPicker.ParseList(ModConfig.Logistician.AirdropPool.Value);
            // An empty pool falls back to the name of every entry in ItemDatabase.
            if (pool.Count == 0) // 物品池为空时使用 ItemDatabase 内的全部物品
            {
                var db = SingletonAsset<ItemDatabase>.Instance;
                if (db != null && db.Objects != null)
                    foreach (var it in db.Objects)
                        if (it != null) pool.Add(it.name);
            }
            var names = new List<string>();
            foreach (var n in pool)
                if (!blacklist.Contains(n)) names.Add(n);
            // A null result is treated by DoAirdrop as "no item this time".
            if (names.Count == 0) return null;
            return names[UnityEngine.Random.Range(0, names.Count)];
        }

        /// <summary>医生：为半径内每个角色降低中毒与孢子；
        /// 医生自身的降低量 = 此值 × PoisonReduceSelfMultiplier。</summary>
        private void DoPoisonReduce(Character doctor)
        {
            float radius = ModConfig.Doctor.PoisonReduceRadius.Value;
            float ally = ModConfig.Doctor.PoisonReduceAlly.Value;
            float multi = ModConfig.Doctor.PoisonReduceSelfMultiplier.Value;
            var chars = HostApi.GetCharactersInRadius(doctor.Center, radius);
            foreach (var c in chars) {
                bool self = (c == doctor);
                // For the doctor, amt is ally times multi: ally 0.1 and multi 2 give -0.2 for the
                // doctor and -0.1 for everyone else; a multi of 0 skips the doctor.
                float amt = ally * (self ? multi : 1f);
                // Non-positive amounts are skipped, so this ability can only lower poison and
                // spores, never raise them.
                if (amt <= 0f) continue;
                // 同时降低「中毒（Poison）」和「孢子（Spores）」。
                HostApi.ApplyStatusPair(c,
                    CharacterAfflictions.STATUSTYPE.Poison, -amt,
                    CharacterAfflictions.STATUSTYPE.Spores, -amt);
            }
        }

        // ---------------- 医生：护理 ----------------

        /// <summary>护理：为半径内每个角色降低损伤；
        /// 医生自身的降低量 = 此值 × NursingSelfMultiplier。</summary>
        private void DoNursing(Character doctor)
        {
            float radius = ModConfig.Doctor.NursingRadius.Value;
            float ally = ModConfig.Doctor.NursingAlly.Value;
            float multi = ModConfig.Doctor.NursingSelfMultiplier.Value;
            var chars = HostApi.GetCharactersInRadius(doctor.Center, radius);
            foreach (var c in chars)
            {
                bool self = (c == doctor);
                // Same self-scaling rule as DoPoisonReduce, using the nursing settings: ally 0.1
                // and multi 0.5 lower the doctor's injury by 0.05.
                float amt = ally * (self ? multi : 1f);
                if (amt <= 0f) continue;
                HostApi.ApplyStatus(c, CharacterAfflictions.STATUSTYPE.Injury, -amt);
            }
        }

        // ---------------- 亡灵：光环 ----------------

        /// <summary>亡灵光环：对半径内除亡灵自身外的活着的角色生效——
        /// 骷髅角色获得 AuraSkeletonStamina 的额外体力；其余角色叠加 AuraHumanPoison 的中毒
        /// （超然物外的玩家免疫）。</summary>
        private void DoNecromancerAura(Character necromancer)
        {
            float radius = ModConfig.Necromancer.AuraRadius.Value;
            // A non-positive radius disables the aura, and so does setting both amounts to zero
            // just below.
            if (radius <= 0f) return;
            float poisonAmt = ModConfig.Necromancer.AuraHumanPoison.Value;
            float skeletonAmt = ModConfig.Necromancer.AuraSkeletonStamina.Value;
            if (poisonAmt == 0f && skeletonAmt == 0f) return;

            var chars = HostApi.GetCharactersInRadius(necromancer.Center, radius);
            foreach (var c in chars)
            {
                if (c == null || c == necromancer) continue;
                if (IsDead(c)) continue; // 已死亡的玩家不受光环影响

                // Skeletons are never poisoned; the transcendence check applies only to the poison
                // branch.
                if (IsSkeleton(c))
                {
                    // 对骷髅：增加额外体力。
                    if (skeletonAmt != 0f)
                        HostApi.BoostExtraStamina(c, skeletonAmt);
                }
                else if (poisonAmt != 0f)
                {
                    // 超然物外的玩家免疫亡灵光环中毒。
                    if (IsTranscendent(c))
                    {
                        Plugin.Log.LogInfo($"[RollOfTheScout] 超然物外：{Nick(c)} 免疫亡灵光环中毒。");
                    }
                    else
                    {
                        // 对非骷髅角色：叠加中毒。
                        HostApi.ApplyStatus(c, CharacterAfflictions.STATUSTYPE.Poison, poisonAmt);
                    }
                }
            }
        }

        /// <summary>亡灵光环无敌：为半径内除亡灵自身外的每名活着的骷髅角色
        /// 喂一个 FortifiedMilk 物品，使其获得该物品的无敌效果。</summary>
        private void GrantNecromancerAuraInvincibility(Character necromancer)
        {
            // The same AuraRadius setting controls both the aura and this invincibility, so one
            // value turns both on or off.
            float radius = ModConfig.Necromancer.AuraRadius.Value;
            if (radius <= 0f) return;

            int affected = 0;
            var chars = HostApi.GetCharactersInRadius(necromancer.Center, radius);
            foreach (var c in chars)
            {
                if (c == null || c.photonView == null) continue;
                if (c == necromancer) continue; // 亡灵自身不受光环影响
                if (IsDead(c)) continue; // 已死亡的玩家不受光环无敌
                if (!IsSkeleton(c)) continue; // 只给骷髅类型的角色

                // Every living skeleton in range except the necromancer is fed one FortifiedMilk
                // each time this runs.
                FeedTransientItem(c, ItemNames.FortifiedMilk, "亡灵光环");
                affected++;
            }

            if (affected > 0)
                Plugin.Log.LogInfo($"[RollOfTheScout] 亡灵：{Nick(necromancer)} 的光环为半径 {radius:0.#} 米内 {affected} 名骷髅玩家施加了无敌（奶白金）。");
        }
        // ---------------- 挑战者：不屑 ----------------

        /// <summary>挑战者用抓钩钩到角色时调用：给挑战者自身施加
        /// DisdainInjury 的损伤。</summary>
        public void OnChallengerHookedCharacter(Character holder)
        {
            if (holder == null) return;
            // Returns early for anyone not currently a Challenger in the ledger, so hooks by other
            // classes cost nothing.
            if (_ledger.GetClass(holder) != ClassType.Challenger) return;
            float injury = ModConfig.Challenger.DisdainInjury.Value;
            if (injury <= 0f) return;
            if (IsDead(holder)) return; // 已死亡的挑战者不再受此效果

            HostApi.ApplyStatus(holder, CharacterAfflictions.STATUSTYPE.Injury, injury);
            Plugin.Log.LogInfo($"[RollOfTheScout] 不屑：{Nick(holder)} 用抓钩钩到了玩家，自身损伤 +{injury * 100f:0.#}。");
        }
        private void ShowToast(string text)
        {
            // Adds a toast locally and then broadcasts it. The two lists must stay index-aligned,
            // so every removal is done on both.
            if (string.IsNullOrEmpty(text)) return;

            // Keep at most 5 toasts.
            if (_toasts.Count >= ToastMaxCount)
            {
                // The oldest toast sits at index 0 and is dropped first once the cap is reached.
                _toasts.RemoveAt(0);
                _toastExpiries.RemoveAt(0);
            }
            _toasts.Add(text);
            _toastExpiries.Add(Time.time + ToastDuration);
            // The version counter rises on every change to the list.
            _toastVersion++;

            // Broadcast the toast over the network.
            ClassDisplayNet.BroadcastToast(text);
        }

        /// <summary>Drop toasts whose 8-second display time has expired.</summary>
        private void ExpireToasts()
        {
            if (_toasts.Count == 0) return;
            float now = Time.time;
            // Walking backwards means RemoveAt never shifts an entry that has not been visited
            // yet.
            for (int i = _toasts.Count - 1; i >= 0; i--)
            {
                if (now >= _toastExpiries[i])
                {
                    _toasts.RemoveAt(i);
                    _toastExpiries.RemoveAt(i);
                    _toastVersion++;
                }
            }
        }

        private void UpdateClassListInput()
        {
            // Key and mode are refreshed from the cache first, so a changed key binding applies on
            // the next frame.
            RefreshClassListInputCache();
            var key = _classListKeyParsed;
            bool keyDown = Input.GetKeyDown(key);
            bool keyHeld = Input.GetKey(key);
            // In hold mode the list stays open only while the key is held.
            if (_classListModeKind == 1)      // hold
            {
                _classListHeld = keyHeld;
            }
            else if (_classListModeKind == 2) // toggle
            {
                if (keyDown) _classListToggled = !_classListToggled;
            }
            else                              // hold5s: open for 5 seconds on press
            {
                // Each press restarts the window from now, so pressing again before it closes
                // extends it.
                if (keyDown) _classListPressUntil = Time.time + ClassListPressDuration;
            }
        }
    }
}
