using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using Zorro.Core;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using System;
using Peak;

namespace RollOfTheScout
{
    public sealed partial class HostClassManager : MonoBehaviour, IOnEventCallback
    {
        private void DoMageSwap(Character mage)
        {
            float minDist = ModConfig.Mage.SwapMinDistance.Value;
            Character target = PickRandomFarPlayer(mage, minDist);
            // When no living player is farther than the minimum distance, the mage gets a
            // WarpFungus item instead and no swap happens.
            if (target == null)
            {
                GiveMageItem(mage, ItemNames.WarpFungus);
                Plugin.Log.LogInfo("[RollOfTheScout] 黑魔法·易位：" + Nick(mage) + " 附近没有 " +
                          minDist.ToString("0.#") + " 米外的玩家，改为获得 1 个曲迁菇。");
                return;
            }

            // Both positions are read before either warp is sent, so each player lands where the
            // other stood. Reading the target position after the mage's warp could return a moved
            // value.
            Vector3 mp = mage.Center;
            Vector3 tp = target.Center;
            // The warp RPC goes to all clients so every client moves the character. The mage is
            // warped first, but that order does not matter because both destinations were captured
            // above.
            mage.photonView.RPC("WarpPlayerRPC", RpcTarget.All, tp, true);
            target.photonView.RPC("WarpPlayerRPC", RpcTarget.All, mp, true);
            Plugin.Log.LogInfo("[RollOfTheScout] 黑魔法·易位：" + Nick(mage) + " 与 " + Nick(target) + " 互换位置。");
        }

        private void DoMageDisaster(Character mage)
        {
            List<Character> targets = new List<Character>();
            foreach (Character character in HostApi.GetActiveCharacters())
            {
                if (character == null || character.photonView == null)
                    continue;
                if (IsDead(character))
                    continue;
                targets.Add(character);
            }

            Character aimAt = null;
            if (targets.Count > 0)
                aimAt = targets[UnityEngine.Random.Range(0, targets.Count)];

            // The mage can be among the targets. With no living character at all, the tornado
            // spawns at the mage's own position.
            Vector3 pos = (aimAt != null) ? aimAt.Center : mage.Center;
            if (SpawnMageTornado(pos))
                Plugin.Log.LogInfo((aimAt != null)
                    ? ("[RollOfTheScout] 黑魔法·天灾：" + Nick(mage) + " 在 " + Nick(aimAt) + " 处生成龙卷风。")
                    : ("[RollOfTheScout] 黑魔法·天灾：" + Nick(mage) + " 场上无其他存活玩家，在自己脚下生成龙卷风。"));
            else
                Plugin.Log.LogWarning("[RollOfTheScout] 黑魔法·天灾：" + Nick(mage) + " 龙卷风生成失败。");
            // The milk is fed and the balloons are tied whether or not the tornado spawned.
            FeedTransientItem(mage, ItemNames.FortifiedMilk, "黑魔法·天灾");

            // 天灾保留气球：饮用秘制牛奶后身上一次性多绑 2 束（每束 3 个）
            TieBalloonBunches(mage, 2);
        }

        /// <summary>给角色额外绑 N 束气球（每束 3 个）。</summary>
        private void TieBalloonBunches(Character character, int bunches)
        {
            if (character == null || character.refs == null || character.refs.balloons == null)
                return;
            // Each bunch makes three TieNewBalloon calls, so the balloon count is bunches * 3. For
            // example, 2 bunches tie 6 balloons.
            for (int i = 0; i < bunches; i++)
            {
                character.refs.balloons.TieNewBalloon(0);
                character.refs.balloons.TieNewBalloon(2);
                character.refs.balloons.TieNewBalloon(4);
            }
            Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 黑魔法·天灾：{0} 身上绑了 {1} 束气球（每束 3 个）。",
                Nick(character), bunches));
        }

        private void DoMagePlague(Character mage)
        {
            float radius = ModConfig.Mage.PlagueRadius.Value;
            int spawned = 0;
            // The mage is not excluded, so a living mage inside the radius also gets a beetle and
            // counts in `spawned`.
            foreach (Character character in HostApi.GetCharactersInRadius(mage.Center, radius))
            {
                if (character == null || character.photonView == null)
                    continue;
                if (IsDead(character))
                    continue;
                SpawnMageBeetle(character);
                spawned++;
            }

            // The mage always gets the Beehive, even when no beetle spawned.
            GiveMageItem(mage, ItemNames.Beehive);
            Plugin.Log.LogInfo(string.Format(
                "[RollOfTheScout] 黑魔法·虫灾：{0} 为半径 {1:0.#} 米内 {2} 名玩家（含自己）头顶生成甲虫，自身获得 1 个蜂巢。",
                Nick(mage), radius, spawned));
        }

        private void DoMageCorpse(Character mage)
        {
            float radius = ModConfig.Mage.CorpseRadius.Value;
            float spores = ModConfig.Mage.CorpseSpores.Value;
            float selfCurse = ModConfig.Mage.CorpseSelfCurse.Value;

            List<Character> eligible = new List<Character>();
            foreach (Character character in HostApi.GetCharactersInRadius(mage.Center, radius))
            {
                if (character == null || character.photonView == null)
                    continue;
                // The mage, skeletons and dead characters are never eligible as spore targets.
                if (character == mage)
                    continue;
                if (IsSkeleton(character) || IsDead(character))
                    continue;
                eligible.Add(character);
            }

            // A spore amount of 0 skips the infection entirely. The log shows the amount times
            // 100, so 0.25 prints as 25.
            if (eligible.Count > 0 && spores != 0f)
            {
                Character target = eligible[UnityEngine.Random.Range(0, eligible.Count)];
                HostApi.ApplyStatus(target, CharacterAfflictions.STATUSTYPE.Spores, spores);
                Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 黑魔法·尸变：{0} 使 {1} 孢子 +{2:0.#}。",
                    Nick(mage), Nick(target), spores * 100f));
            }

            // The Mandrake and the self-curse apply whether or not a target was found.
            GiveMageItem(mage, ItemNames.Mandrake);
            if (selfCurse != 0f)
                HostApi.ApplyStatus(mage, CharacterAfflictions.STATUSTYPE.Curse, selfCurse);

            // A zombie spawns only when nobody in the radius was eligible.
            if (eligible.Count == 0)
            {
                float dist = ModConfig.Mage.CorpseZombieDistance.Value;
                SpawnMageZombie(mage, dist);
                Plugin.Log.LogInfo(string.Format(
                    "[RollOfTheScout] 黑魔法·尸变：{0} 半径 {1:0.#} 米内没有符合条件的人类玩家，改为在 {2:0.#} 米外生成 1 只僵尸。",
                    Nick(mage), radius, dist));
            }
        }

        private void DoMageRevenant(Character mage)
        {
            // Only dead characters other than the mage can be revived.
            List<Character> revivable = CollectRevivable(mage);
            if (revivable.Count == 0)
            {
                // With nobody to revive, a scoutmaster is summoned to chase the mage instead.
                SpawnMageScoutmaster(mage);
                Plugin.Log.LogInfo("[RollOfTheScout] 黑魔法·还魂：" + Nick(mage) + " 没有可复活的玩家，改为在半径 " +
                          ModConfig.Mage.RevenantDistance.Value.ToString("0.#") + " 米外召唤 1 名童军领队" +
                          "（强制追击 " + ModConfig.Mage.RevenantChaseTime.Value.ToString("0.#") + " 秒，随后按原版喇叭机制停止追击离去）。");
                return;
            }

            Character target = revivable[UnityEngine.Random.Range(0, revivable.Count)];
            ReviveNear(mage, target, true);
            Plugin.Log.LogInfo("[RollOfTheScout] 黑魔法·还魂：" + Nick(mage) + " 复活了 " + Nick(target) + " 并使其变为骷髅。");
        }

        private void DoMageBacklash(Character mage)
        {
            float radius = ModConfig.Mage.BacklashRadius.Value;
            float curse = ModConfig.Mage.BacklashCurse.Value;
            float petrify = ModConfig.Mage.BacklashPetrify.Value;

            int hit = 0;
            foreach (Character character in HostApi.GetCharactersInRadius(mage.Center, radius))
            {
                if (character == null || character.photonView == null)
                    continue;
                if (IsDead(character))
                    continue;
                // Curse and petrify are applied together to every living character in the radius,
                // the mage included.
                HostApi.ApplyStatusPair(character,
                    CharacterAfflictions.STATUSTYPE.Curse, curse,
                    CharacterAfflictions.STATUSTYPE.Petrify, petrify);
                hit++;
            }

            // The log shows both amounts times 100, so 0.1 prints as 10.
            Plugin.Log.LogInfo(string.Format("[RollOfTheScout] 黑魔法·反噬：{0} 使半径 {1:0.#} 米内 {2} 名玩家诅咒+{3:0.#}、石化+{4:0.#}。",
                Nick(mage), radius, hit, curse * 100f, petrify * 100f));
        }

        private static List<Character> CollectRevivable(Character mage)
        {
            List<Character> result = new List<Character>();
            foreach (Character character in HostApi.GetActiveCharacters())
            {
                if (character == null || character.photonView == null)
                    continue;
                if (character == mage)
                    continue;
                if (!IsDead(character))
                    continue;
                result.Add(character);
            }
            return result;
        }

        private static Character PickRandomFarPlayer(Character mage, float minDist)
        {
            List<Character> candidates = new List<Character>();
            foreach (Character character in HostApi.GetActiveCharacters())
            {
                if (character == mage)
                    continue;
                // This filter uses IsTrueDead rather than IsDead.
                if (IsTrueDead(character))
                    continue;
                // The check is strictly farther than minDist, so a player at exactly minDist is
                // excluded. For example, with minDist 10, a player 10 m away is skipped and one
                // 10.1 m away qualifies.
                if (Vector3.Distance(mage.Center, character.Center) <= minDist)
                    continue;
                candidates.Add(character);
            }
            if (candidates.Count == 0)
                return null;
            return candidates[UnityEngine.Random.Range(0, candidates.Count)];
        }

        private void ReviveNear(Character mage, Character target, bool asSkeleton)
        {
            Vector3 pos = MageRevivePosition(mage);
            // Only after the revive has been sent to all clients is the skeleton flag set, on the
            // host's copy of the data.
            target.photonView.RPC("RPCA_ReviveAtPosition", RpcTarget.All, pos, false, -1);
            if (asSkeleton)
                target.data.SetSkeleton(true);
        }

        private static Vector3 MageRevivePosition(Character mage)
        {
            // The revive distance is at least 0.5 m. The spot sits 0.5 m above the mage's center
            // height at that horizontal offset.
            float dist = Mathf.Max(0.5f, ModConfig.Mage.ReviveDistance.Value);
            Vector2 dir = UnityEngine.Random.insideUnitCircle;
            if (dir.sqrMagnitude < StatusPresenceEpsilon)
                dir = Vector2.right;
            dir = dir.normalized * dist;
            return mage.Center + new Vector3(dir.x, 0f, dir.y) + Vector3.up * 0.5f;
        }

        private void GiveMageItem(Character mage, string prefabName)
        {
            if (mage == null || mage.photonView == null)
                return;
            if (string.IsNullOrEmpty(prefabName))
                return;
            if (!HostApi.GiveItemToInventorySlots(mage, prefabName, out _))
            {
                GameObject item = HostApi.SpawnItemAtFeet(mage, prefabName);
                if (item != null)
                    Plugin.Log.LogInfo("[RollOfTheScout] 法师：" + Nick(mage) + " 物品栏已满，" + prefabName + " 改在脚下生成。");
            }
        }

        private bool SpawnMageTornado(Vector3 position)
        {
            // The init view is resolved before instantiating the tornado. Without it,
            // RPCA_InitTornado is never sent, and the log states the tornado then stays put
            // instead of drifting.
            PhotonView init = ResolveMageTornadoInitView();
            GameObject obj = PhotonNetwork.Instantiate(ItemNames.Tornado, position, Quaternion.identity, 0);
            if (obj == null)
                return false;
            PhotonView view = obj.GetComponent<PhotonView>();
            // A tornado without a PhotonView cannot receive the init RPC, so it is destroyed on
            // the network and reported as a failure.
            if (view == null)
            {
                PhotonNetwork.Destroy(obj);
                return false;
            }
            if (init != null)
                view.RPC("RPCA_InitTornado", RpcTarget.All, init.ViewID);
            else
                Plugin.Log.LogInfo("[RollOfTheScout] 黑魔法·天灾：关卡内无 TornadoSpawner，龙卷风将在原地停留而非漂移。");
            // The lifetime is clamped to at least 1 second. A config value of 0 or less still
            // gives a 1-second tornado.
            float life = Mathf.Max(1f, ModConfig.Mage.DisasterLifetime.Value);
            StartCoroutine(DestroyAfter(obj, life));
            return true;
        }

        private static PhotonView ResolveMageTornadoInitView()
        {
            TornadoSpawner spawner = UnityEngine.Object.FindFirstObjectByType<TornadoSpawner>();
            if (spawner != null)
            {
                PhotonView v = spawner.GetComponent<PhotonView>();
                if (v != null)
                    return v;
            }

            // This is the fallback when no TornadoSpawner has a view. It scans every PhotonView,
            // inactive ones included, and takes the first whose transform has a direct child named
            // "TornadoPoints".
            PhotonView[] views = UnityEngine.Object.FindObjectsByType<PhotonView>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            for (int i = 0; i < views.Length; i++)
            {
                PhotonView view = views[i];
                if (view == null)
                    continue;
                if (view.transform.Find("TornadoPoints") != null)
                    return view;
            }
            return null;
        }

        /// <summary>
        /// Names are tried in order and the first successful instantiate wins. Each attempt has its
        /// own try/catch, so an unregistered name logs a warning and the next one is still tried.
        /// </summary>
        private static GameObject SpawnMagePrefab(string[] candidates, Vector3 pos, Quaternion rot)
        {
            if (candidates == null)
                return null;
            for (int i = 0; i < candidates.Length; i++)
            {
                string name = candidates[i];
                if (string.IsNullOrEmpty(name))
                    continue;
                try
                {
                    GameObject go = PhotonNetwork.Instantiate(name, pos, rot, 0);
                    if (go != null)
                    {
                        // The spawned object is forced active before it is returned.
                        go.SetActive(true);
                        return go;
                    }
                }
                catch (Exception e)
                {
                    Plugin.Log.LogWarning("[RollOfTheScout] 法师：生成实体预制体 " + name + " 失败：" + e.Message);
                }
            }
            return null;
        }

        private void SpawnMageAntiSphere(Vector3 position, string configured)
        {
            // A name resolved at runtime is tried before the configured name and the fixed
            // spellings, which act only as fallbacks.
            List<string> candidates = new List<string>();
            string resolved = ResolveMageAntiSpherePrefab();
            if (!string.IsNullOrEmpty(resolved))
                candidates.Add(resolved);
            candidates.Add(configured);
            candidates.Add(ItemNames.AntiSphere);
            candidates.Add("0_Items/AntiSphere");
            candidates.Add("AntigravSphere");
            candidates.Add("AntiGravSphere");
            candidates.Add("AntiGravBubble");

            GameObject go = SpawnMagePrefab(candidates.ToArray(), position, Quaternion.identity);
            if (go == null)
                Plugin.Log.LogWarning("[RollOfTheScout] 魔法卷轴·反重：反重力场生成失败（找不到已注册的 AntiSphere 预制体）。");
        }

        private static string ResolveMageAntiSpherePrefab()
        {
            // Only a successful lookup is cached. A failed one returns null and the scan runs
            // again on the next call.
            if (!string.IsNullOrEmpty(_mageAntiSpherePrefab))
                return _mageAntiSpherePrefab;

            try
            {
                Peak.Action_RaycastSpawnSomething[] candidates =
                    Resources.FindObjectsOfTypeAll<Peak.Action_RaycastSpawnSomething>();
                for (int i = 0; i < candidates.Length; i++)
                {
                    Peak.Action_RaycastSpawnSomething action = candidates[i];
                    if (action == null || action.prefabToSpawn == null)
                        continue;
                    // An action qualifies if its prefab carries AntiSphere on the root or on any
                    // child, inactive children included.
                    if (action.prefabToSpawn.GetComponent<Peak.AntiSphere>() == null
                        && action.prefabToSpawn.GetComponentInChildren<Peak.AntiSphere>(true) == null)
                        continue;
                    // The cached value is the prefab object's name, which is what
                    // PhotonNetwork.Instantiate looks up.
                    _mageAntiSpherePrefab = action.prefabToSpawn.gameObject.name;
                    Plugin.Log.LogInfo("[RollOfTheScout] 反重力场：已解析预制体名 " + _mageAntiSpherePrefab + "。");
                    return _mageAntiSpherePrefab;
                }
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("[RollOfTheScout] 反重力场：预制体名解析失败：" + e.Message);
            }
            return null;
        }

        private void SpawnMageBeetle(Character target)
        {
            if (target == null || target.photonView == null)
                return;
            float height = Mathf.Max(0.5f, ModConfig.Mage.PlagueHeight.Value);
            Vector3 pos = target.Center + Vector3.up * height;
            GameObject go = SpawnMagePrefab(new string[] { "0_Items/Beetle", "Beetle" }, pos, UnityEngine.Random.rotation);
            if (go == null)
            {
                Plugin.Log.LogWarning("[RollOfTheScout] 黑魔法·虫灾：甲虫生成失败（找不到已注册的 Beetle 预制体）。");
                return;
            }
            StartCoroutine(AggroMageBeetle(go, target));
        }

        private IEnumerator AggroMageBeetle(GameObject go, Character target)
        {
            // The first aggro attempt waits 0.3 s. After that there are 4 attempts
            // 0.4 s apart, so the last one comes about 1.2 s after the first.
            yield return new WaitForSeconds(0.3f);
            for (int i = 0; i < 4; i++)
            {
                // The loop stops early if the beetle was destroyed or the target is gone.
                if (go == null || target == null || target.photonView == null)
                    yield break;
                ForceMageMobAggro(go, target);
                yield return new WaitForSeconds(0.4f);
            }
        }

        private void ForceMageMobAggro(GameObject go, Character target)
        {
            Mob mob = go.GetComponent<Mob>() ?? go.GetComponentInChildren<Mob>(true);
            if (mob == null)
                return;
            mob.sleeping = false;
            mob.hasBrain = true;
            // The aggro distance is raised to at least 40 but never lowered.
            mob.aggroDistance = Mathf.Max(mob.aggroDistance, 40f);
            mob.SetForcedTarget(target);
            mob.UpdateSleeping();
            // The target's owner is removed from the beetle ignore list so the forced target is
            // not skipped.
            if (Beetle.playersIgnoredUntil != null && target.photonView.Owner != null)
                Beetle.playersIgnoredUntil.Remove(target.photonView.Owner);

            PhotonView mobView = go.GetComponent<PhotonView>() ?? go.GetComponentInChildren<PhotonView>(true);
            if (mobView == null)
                return;
            // The mob's state and target are pushed to all clients, since the fields above are set
            // only on this host's copy.
            mobView.RPC("RPC_SyncMobState", RpcTarget.All, 1);
            // A ViewID of 0 or less is not sent as a target.
            if (target.photonView.ViewID > 0)
                mobView.RPC("RPC_SyncTargetCharacter", RpcTarget.All, target.photonView.ViewID);
        }

        private void SpawnMageZombie(Character mage, float distance)
        {
            if (mage == null)
                return;
            // The spawn distance is at least 1 m.
            float dist = Mathf.Max(1f, distance);
            Vector2 dir = UnityEngine.Random.insideUnitCircle;
            // insideUnitCircle can return an almost-zero vector, and normalizing that would not
            // give a usable direction, so it falls back to Vector2.right. Only the horizontal
            // plane is used.
            if (dir.sqrMagnitude < StatusPresenceEpsilon)
                dir = Vector2.right;
            dir = dir.normalized * dist;
            Vector3 pos = mage.Center + new Vector3(dir.x, 0f, dir.y);

            GameObject go = SpawnMagePrefab(new string[] { "MushroomZombie", "MushroomZombie_Player", "0_Items/MushroomZombie" },
                pos, UnityEngine.Random.rotation);
            if (go == null)
            {
                Plugin.Log.LogWarning("[RollOfTheScout] 黑魔法·尸变：僵尸生成失败（找不到已注册的 MushroomZombie 预制体）。");
                return;
            }
            MushroomZombie zombie = go.GetComponent<MushroomZombie>();
            if (zombie == null)
            {
                // A spawned object without a MushroomZombie component is removed.
                PhotonNetwork.Destroy(go);
                return;
            }
            // The wake-up delay is cleared and ragdoll or fall state is reset so the zombie starts
            // awake and under control at once.
            zombie.initialWakeUpTime = 0f;
            Character character = go.GetComponent<Character>();
            if (character != null)
            {
                character.data.fallSeconds = 0f;
                character.data.currentRagdollControll = 0f;
                character.refs.animations.ResetForceSpeed();
                character.refs.ragdoll.ToggleKinematic(false);
            }
            zombie.currentState = MushroomZombie.State.Awake;
        }

        private void SpawnMageScoutmaster(Character mage)
        {
            if (mage == null || mage.photonView == null)
                return;
            // Distance and chase time are each clamped to at least 1.
            float dist = Mathf.Max(1f, ModConfig.Mage.RevenantDistance.Value);
            float chase = Mathf.Max(1f, ModConfig.Mage.RevenantChaseTime.Value);

            Vector2 dir = UnityEngine.Random.insideUnitCircle;
            if (dir.sqrMagnitude < StatusPresenceEpsilon)
                dir = Vector2.right;
            dir = dir.normalized * dist;
            Vector3 pos = mage.Center + new Vector3(dir.x, 0f, dir.y);

            GameObject go;
            try
            {
                // The scoutmaster is created as a room object rather than one owned by the host
                // player. Exceptions are caught so a failed spawn only logs a warning.
                go = PhotonNetwork.InstantiateRoomObject(ItemNames.Scoutmaster, pos, Quaternion.identity, 0);
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("[RollOfTheScout] 黑魔法·还魂：童军领队生成失败：" + e.Message);
                return;
            }
            if (go == null)
                return;
            StartCoroutine(InitMageScoutmaster(go, mage, pos, chase));
        }

        private IEnumerator InitMageScoutmaster(GameObject go, Character mage, Vector3 pos, float chase)
        {
            PhotonView view = go.GetComponent<PhotonView>();
            // The coroutine polls up to 12 times, 0.25 s apart, for the
            // PhotonView to appear, and stops if the object is destroyed meanwhile.
            for (int i = 0; i < 12 && view == null; i++)
            {
                yield return new WaitForSeconds(0.25f);
                if (go == null)
                    yield break;
                view = go.GetComponent<PhotonView>();
            }
            if (view == null || mage == null || mage.photonView == null)
                yield break;

            // The scoutmaster is warped to the chosen spot before it is given the mage as target
            // and the chase time.
            view.RPC("WarpPlayerRPC", RpcTarget.All, pos, false);
            if (mage.photonView.ViewID > 0)
                view.RPC("RPCA_SetCurrentTarget", RpcTarget.All, mage.photonView.ViewID, chase);
        }

        /// <summary>
        /// Each pool entry pairs a prefab name with its weight read from config when the pool is
        /// built.
        /// </summary>
        private static List<WeightedItem> BuildExplorerPool()
        {
            return new List<WeightedItem>
            {
                new WeightedItem(ItemNames.RopeSpool, ModConfig.Explorer.RopeSpoolWeight.Value),
                new WeightedItem(ItemNames.ClimbingSpike, ModConfig.Explorer.ClimbingSpikeWeight.Value),
                new WeightedItem(ItemNames.ScoutCookies, ModConfig.Explorer.ScoutCookiesWeight.Value),
                new WeightedItem(ItemNames.ChainShooter, ModConfig.Explorer.ChainShooterWeight.Value),
                new WeightedItem(ItemNames.RescueHook, ModConfig.Explorer.RescueHookWeight.Value),
                new WeightedItem(ItemNames.AntiZooka, ModConfig.Explorer.AntiZookaWeight.Value),
            };
        }

        private static List<WeightedItem> BuildDoctorPool()
        {
            return new List<WeightedItem>
            {
                new WeightedItem(ItemNames.Bandages, ModConfig.Doctor.BandagesWeight.Value),
                new WeightedItem(ItemNames.MedicinalRoot, ModConfig.Doctor.MedicinalRootWeight.Value),
                new WeightedItem(ItemNames.FirstAidKit, ModConfig.Doctor.FirstAidKitWeight.Value),
                new WeightedItem(ItemNames.CureAll, ModConfig.Doctor.CureAllWeight.Value),
                new WeightedItem(ItemNames.HealingPuffShroom, ModConfig.Doctor.HealingPuffShroomWeight.Value),
            };
        }

        private static List<WeightedItem> BuildLogisticianBackpackPool()
        {
            return new List<WeightedItem>
            {
                new WeightedItem(ItemNames.Backpack, ModConfig.Logistician.BackpackWeight.Value),
                new WeightedItem(ItemNames.Jetpack, ModConfig.Logistician.JetpackWeight.Value),
            };
        }

        private void DoNightColdOffset(List<Character> characters)
        {
            // Every disabled or daytime exit clears the timer and the logged flag. That way the
            // next qualifying night starts a full interval from zero and logs once again.
            if (!ModConfig.General.NightHeatEnabled.Value)
            {
                _nightHeatTimer = 0f;
                _nightHeatLogged = false;
                return;
            }

            float interval = ModConfig.General.NightHeatIntervalSeconds.Value;
            float amount = ModConfig.General.NightHeatAmount.Value;
            // An interval or amount of 0 or less turns the feature off.
            if (interval <= 0f || amount <= 0f)
            {
                _nightHeatTimer = 0f;
                _nightHeatLogged = false;
                return;
            }

            DayNightManager manager = DayNightManager.instance;
            // Without a manager the method returns without resetting, so any accumulated timer is
            // kept.
            if (manager == null)
                return;

            // An isDay value of 0.5 or more counts as day.
            if (manager.isDay >= 0.5f)
            {
                _nightHeatTimer = 0f;
                _nightHeatLogged = false;
                return;
            }

            if (!Ascents.isNightCold)
            {
                _nightHeatTimer = 0f;
                _nightHeatLogged = false;
                return;
            }

            // 最大进度点 >= 3 时，黑夜天气只与原版一致，不再叠加主机 tick 火热
            MountainProgressHandler handler = Singleton<MountainProgressHandler>.Instance;
            // Once the maximum progress point reached is 3 or more, no host warmth is added.
            if (handler != null && handler.maxProgressPointReached >= 3)
            {
                _nightHeatTimer = 0f;
                _nightHeatLogged = false;
                return;
            }

            // The timer adds the frame's deltaTime, so it assumes one call per frame.
            _nightHeatTimer += UnityEngine.Time.deltaTime;
            if (_nightHeatTimer < interval)
                return;

            // The timer resets to 0 instead of subtracting the interval, so time overshooting the
            // interval is dropped. For example, with a 5 s interval, a tick at 5.03 s discards
            // 0.03 s.
            _nightHeatTimer = 0f;
            int count = 0;
            for (int i = 0; i < characters.Count; i++)
            {
                Character character = characters[i];
                if (character == null || character.photonView == null)
                    continue;
                if (IsDead(character))
                    continue;
                HostApi.ApplyStatus(character, CharacterAfflictions.STATUSTYPE.Hot, amount);
                count++;
            }

            // This logs only once per night. The count is from that first tick only.
            if (!_nightHeatLogged)
            {
                _nightHeatLogged = true;
                Plugin.Log.LogInfo(string.Format(
                    "[RollOfTheScout] 夜晚抵消寒冷：夜晚（天阶 {0}）开始，每 {1:0.#} 秒为 {2} 名存活玩家 +{3:0.#} 炎热。",
                    Ascents.currentAscent, interval, count, amount * 100f));
            }
        }
    }
}
