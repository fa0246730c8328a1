/*
 * Plugs a monster and equipment overhaul into the game through Harmony patches, with Awake loading
 * assets and building a hidden prefab container before any patch is applied. When the ObjectDB is
 * filled, status effects, recipes and items are added. When the ZNetScene wakes, equipment
 * variants are built for skeletons, draugr and goblins and the monster data is set up, guarded by
 * a static flag that the Game.Awake patch clears for each new game. At run time, the patches cap a
 * character's level at 4 before its drops are generated, show extra star widgets on enemy HUDs,
 * and may add Crushed, Pierced or Bleeding on a hit. The helper objects are static singletons
 * shared by all patches.
 */
using System.Collections.Generic;
using System.Linq;
using LorvoRa.Monsters;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace LorvoRa
{
    /// <summary>
    /// Registers the plugin with BepInEx under the GUID, name and version below; the same GUID also
    /// names the Harmony instance, so UnpatchAll in OnDestroy removes only these patches.
    /// </summary>
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]

    public class Launch : BaseUnityPlugin
    {
        public const string PluginGUID = "brivovel.beldevio.LorvoRa";
        public const string PluginName = "LorvoRa";
        public const string PluginVersion = "1.2.8";

        /// <summary>
        /// Shared helper instances, created once when the class loads and reached from the static
        /// patch classes, which have no plugin instance.
        /// </summary>
        public static ModResourceLoader modResourceLoader = new();
        public static ItemEdits itemEdits = new();
        public static DatabaseAddMethods databaseAddMethods = new();
        public static MonsterManager monsterManager = new();
        public static BuildPieceTargeting pieceTargeting = new();
        public static MonsterFeeding MonsterFeeding = new();
        public static AttachBuilder attachBuilder = new();
        public static ItemSetBuilder itemSetBuilder = new();
        public static HumanoidRandomizerDamageModificator HumanoidRandomizerDamageModificator = new();
        /// <summary>
        /// Owns every patch applied by PatchAll in Awake and is the id passed to UnpatchAll on
        /// destroy.
        /// </summary>
        private readonly Harmony harmony = new(PluginGUID);
        /// <summary>
        /// Found by path in SetupNewHudElements and kept across calls, so the scene path is looked
        /// up only while the field is still null.
        /// </summary>
        public static GameObject hudBase;
        public static GameObject hudBaseBoss;
        public static GameObject RootObject;
        public static GameObject PrefabContainer;

        /// <summary>
        /// Single shared hand objects from the resource loader; prepareSurtling reparents these
        /// same two objects, so each call moves them onto the newest target.
        /// </summary>
        public static GameObject rightHand;
        public static GameObject leftHand;

        /// <summary>
        /// Ten monster prefab names; Surtling is among them, though the ZNetScene patch builds item
        /// sets only for the other nine.
        /// </summary>
        public static string[] validNames =
            { "Skeleton_NoArcher", "Skeleton_Poison", "Skeleton", "Draugr", "Draugr_Elite", "Draugr_Ranged", "Goblin", "GoblinArcher", "GoblinShaman", "Surtling" };

        /// <summary>
        /// Order matters: the prefab container must exist before anything is cloned into it, the
        /// hands are copied only after loadAssets, and PatchAll runs last so no patched method
        /// fires before the loader, damage modifier and variant weights are ready.
        /// </summary>
        private void Awake()
        {
            createPrefabContainer();
            modResourceLoader.loadAssets();
            rightHand = modResourceLoader.rightHand;
            leftHand = modResourceLoader.leftHand;
            HumanoidRandomizerDamageModificator.setup();
            attachBuilder.createPrefabContainer();
            LorvoRa.Monsters.VariantTypeCheck.weights = LorvoRa.Monsters.VariantTypeCheck.setupChances();
            harmony.PatchAll();
        }

        /// <summary>
        /// Clearing the flags before the game object wakes lets the one-time ZNetScene setup run
        /// again for the next world, and the star widgets are reattached to the new HUD.
        /// </summary>
        [HarmonyPatch(typeof(Game), "Awake")]
        public static class Game_Awake_Patch
        {
            public static void Prefix()
            {
                ZNetScene_Awake_Patch.hasSpawned = false;
                ObjectDB_Awake_Patch.hasSpawned = false;

                SetupNewHudElements();
            }
        }

        /// <summary>
        /// Matches both generated variants, whose names contain "_Variant_" (and keep it after
        /// Unity adds "(Clone)"), and any monster still carrying a HumanoidRandomizer, and sets a
        /// shared minimum attack interval of 2.5 on them.
        /// </summary>
        [HarmonyPatch(typeof(MonsterAI), "Awake")]
        public static class MonsterAI_Awake_Patch
        {
            public static void Postfix(MonsterAI __instance)
            {
                if (__instance.gameObject.name.Contains("Variant") || __instance.gameObject.GetComponent<HumanoidRandomizer>() != null)
                {
                    __instance.m_minAttackInterval = 2.5f;
                }
            }
        }

        /// <summary>
        /// Same edits as the ObjectDB Awake patch below, so they are also applied when the database
        /// is filled by copying another one rather than only on Awake.
        /// </summary>
        [HarmonyPatch(typeof(ObjectDB), "CopyOtherDB")]
        public static class ObjectDB_CopyOtherDB_Patch
        {
            public static void Postfix()
            {
                // Skips everything until the database holds items, recipes and the Amber prefab,
                // so the lookups and additions below never run against an empty database.
                if (!IsObjectDBValid()) return;

                var spiritStatus = ObjectDB.instance.m_StatusEffects.Find(x => x.name == "Spirit");
                //Set proper icon for spirit burn
                spiritStatus.m_icon = modResourceLoader.spiritBurnIcon;
                itemEdits.editItems(ObjectDB.instance.m_items);
                //Adding custom status effects
                databaseAddMethods.AddStatuseffects(modResourceLoader.statusEffects);
                //Adding recipes
                databaseAddMethods.AddRecipes(modResourceLoader.recipes);
                //Adding items like attack and armour items
                databaseAddMethods.AddItems(modResourceLoader.attackList);
                databaseAddMethods.AddItems(modResourceLoader.visualList);
            }
        }

        /// <summary>
        /// Runs the same edit sequence on ObjectDB Awake; hasSpawned is cleared by Game_Awake_Patch
        /// but is not read in the Postfix.
        /// </summary>
        [HarmonyPatch(typeof(ObjectDB), "Awake")]
        public static class ObjectDB_Awake_Patch
        {
            public static bool hasSpawned = false;

            public static void Postfix()
            {
                if (!IsObjectDBValid()) return;

                var spiritStatus = ObjectDB.instance.m_StatusEffects.Find(x => x.name == "Spirit");
                //Set proper icon for spirit burn
                spiritStatus.m_icon = modResourceLoader.spiritBurnIcon;
                itemEdits.editItems(ObjectDB.instance.m_items);
                //Adding custom status effects
                databaseAddMethods.AddStatuseffects(modResourceLoader.statusEffects);
                //Adding recipes
                databaseAddMethods.AddRecipes(modResourceLoader.recipes);
                //Adding items like attack and armour items
                databaseAddMethods.AddItems(modResourceLoader.attackList);
                databaseAddMethods.AddItems(modResourceLoader.visualList);
            }
        }

        /// <summary>
        /// The root is kept across scene loads with DontDestroyOnLoad, and the child is deactivated
        /// so clones parented under it through cloneMe stay inactive and do not run their Awake or
        /// Start while they serve as prefab templates.
        /// </summary>
        public void createPrefabContainer()
        {
            RootObject = new GameObject("_ValheimReforgedRoot");
            DontDestroyOnLoad(RootObject);

            PrefabContainer = new GameObject("Prefabs");
            PrefabContainer.transform.parent = RootObject.transform;
            PrefabContainer.SetActive(false);
        }

        /// <summary>
        /// Removes only the patches made under this plugin's id, leaving other mods' Harmony
        /// patches in place.
        /// </summary>
        private void OnDestroy()
        {
            harmony.UnpatchAll(harmony.Id);
        }

        /// <summary>
        /// Sets the spirit modifier on the Player prefab held by ZNetScene the first time a respawn
        /// is requested.
        /// </summary>
        [HarmonyPatch(typeof(Game), "RequestRespawn")]
        public static class Game_RequestRespawn_Patch
        {
            /// <summary>
            /// Game_Awake_Patch resets the other two flags but not this one, so the Player prefab
            /// edit happens once per game process.
            /// </summary>
            public static bool hasSpawned;

            public static void Postfix()
            {
                if (hasSpawned == false)
                {
                    var player = ZNetScene.instance.m_prefabs.Find(x => x.name == "Player");
                    setPlayerResistance(player);
                    hasSpawned = true;
                }
            }
        }

        /// <summary>
        /// Clamps a character's level to 4 before its drop list is built, so higher levels drop as
        /// if level 4; for example a level 7 monster is set to 4, while levels 1 to 3 return
        /// untouched.
        /// </summary>
        [HarmonyPatch(typeof(CharacterDrop), "GenerateDropList")]
        public static class CharacterDrop_GenerateDropList_Patch
        {
            public static void Prefix(CharacterDrop __instance)
            {
                if (__instance.m_character.GetLevel() < 4) return;
                __instance.m_character.SetLevel(4);
            }
        }

        /// <summary>
        /// The first ZNetScene Awake after each Game Awake builds all monster variants and
        /// registers them; later Awakes return at the hasSpawned check.
        /// </summary>
        [HarmonyPatch(typeof(ZNetScene), "Awake")]
        public static class ZNetScene_Awake_Patch
        {
            public static bool hasSpawned;

            /// <summary>
            /// hasSpawned is set only at the end, so if any step throws, the flag stays false and
            /// the next Awake runs the whole sequence again.
            /// </summary>
            public static void Prefix(ZNetScene __instance)
            {
                if (__instance == null)
                {
                    Debug.LogWarning("LorvoRa: No ZnetScene found");
                    return;
                }

                if (hasSpawned)
                    return;

                // Loader prefabs and piece targeting are handled first, and the item set builder
                // is set up and its references fixed before any CreateItemSets call uses it.
                modResourceLoader.AddPrefabsToZnetScene(__instance);
                pieceTargeting.changePieceTargeting(__instance.m_prefabs);

                itemSetBuilder.setup(__instance.m_prefabs);
                itemSetBuilder.fixAllReferences();

                // List.Find returns null for any name that is not registered, and these results
                // are passed on as they are.
                var skeleton = __instance.m_prefabs.Find(x => x.name == "Skeleton");
                var skeletonNoArcher = __instance.m_prefabs.Find(x => x.name == "Skeleton_NoArcher");
                var skeletonPoison = __instance.m_prefabs.Find(x => x.name == "Skeleton_Poison");
                var draugr = __instance.m_prefabs.Find(x => x.name == "Draugr");
                var draugrRanged = __instance.m_prefabs.Find(x => x.name == "Draugr_Ranged");
                var draugrElite = __instance.m_prefabs.Find(x => x.name == "Draugr_Elite");
                var goblin = __instance.m_prefabs.Find(x => x.name == "Goblin");
                var goblinArcher = __instance.m_prefabs.Find(x => x.name == "GoblinArcher");
                var goblinShaman = __instance.m_prefabs.Find(x => x.name == "GoblinShaman");

                // Reads from ObjectDB.instance, so this step needs the ObjectDB patches to have
                // added the Shield_MonsterRandomizer effect before ZNetScene wakes.
                var shieldSE = ObjectDB.instance.m_StatusEffects.Find(x => x.m_name == "Shield_MonsterRandomizer");
                StatusEffectBuilder.setupVisualsForStatus(shieldSE, __instance.m_prefabs);
                // Skeletons and goblins share the default animator controller, while the three
                // draugr types get the draugr controller.
                itemSetBuilder.CreateItemSets(skeleton, modResourceLoader.animatorController);
                itemSetBuilder.CreateItemSets(skeletonNoArcher, modResourceLoader.animatorController);
                itemSetBuilder.CreateItemSets(skeletonPoison, modResourceLoader.animatorController);
                itemSetBuilder.CreateItemSets(draugr, modResourceLoader.animatorControllerDraugr);
                itemSetBuilder.CreateItemSets(draugrRanged, modResourceLoader.animatorControllerDraugr);
                itemSetBuilder.CreateItemSets(draugrElite, modResourceLoader.animatorControllerDraugr);
                itemSetBuilder.CreateItemSets(goblin, modResourceLoader.animatorController);
                itemSetBuilder.CreateItemSets(goblinArcher, modResourceLoader.animatorController);
                itemSetBuilder.CreateItemSets(goblinShaman, modResourceLoader.animatorController);
                // The variants collected by the builder enter the scene's prefab list through
                // addPrefabList, which drops nulls and names already present.
                addPrefabList(itemSetBuilder.prefabs, __instance.m_prefabs);

                // Monster setup runs after the variants are registered, so the list it builds from
                // m_prefabs already includes them.
                monsterManager.setupMonsterList(__instance.m_prefabs);
                monsterManager.changeMonsterResistance();
                monsterManager.setupSpawners(__instance.m_prefabs);

                hasSpawned = true;
            }
        }

        /// <summary>
        /// Sets the equip status effect on the item's shared data; the object must carry an
        /// ItemDrop, or the field access throws.
        /// </summary>
        public static void addStatusToAttackField(GameObject gameObject, StatusEffect statusEffect)
        {
            var item = gameObject.GetComponent<ItemDrop>();
            item.m_itemData.m_shared.m_equipStatusEffect = statusEffect;
        }

        /// <summary>
        /// The name check is made against the list as it grows, so if newList holds two prefabs
        /// with the same name, only the first is added; prefabs whose names are already in
        /// znetScene are skipped.
        /// </summary>
        public static void addPrefabList(List<GameObject> newList, List<GameObject> znetScene)
        {
            foreach (var prefab in newList)
            {
                //Check if the object isn't null and if the name is not present in ZNetScene
                if (prefab != null && znetScene.FindAll(x => x.name == prefab.name).Count == 0)
                {
                    znetScene.Add(prefab);
                }
            }
        }

        /// <summary>
        /// Builds one inactive clone of a monster per item set on its HumanoidRandomizer, which the
        /// source must have; for example a "Draugr" source with a set named "Axe" gives
        /// "Draugr_Variant_Axe" under the prefab container.
        /// </summary>
        public List<GameObject> GeneratePrefabs(GameObject gameObject)
        {
            var variants = new List<GameObject>();
            var itemSets = gameObject.GetComponent<HumanoidRandomizer>().itemSets;
            foreach (var itemSet in itemSets)
            {
                // cloneMe parents the copy under the inactive container, so the clone does not run
                // Awake here.
                var variant = cloneMe(gameObject, gameObject.name + "_Variant_" + itemSet.m_name);
                if (variant == null)
                {
                    Debug.LogWarning("Unable to clone: " + gameObject.name);
                    continue;
                }

                // The set's items become the clone's default items, fixing its equipment instead
                // of leaving it to the randomizer.
                var humanoid = variant.GetComponent<Humanoid>();
                humanoid.m_defaultItems = itemSet.m_items;
                var randomizer = variant.GetComponent<HumanoidRandomizer>();
                if (randomizer != null)
                {
                    // Unity's Destroy takes effect at the end of the frame, so the component is
                    // still present on the clone until then.
                    Destroy(randomizer);
                }

                // Poison skeleton variants are renamed before the suffix is added, giving names
                // such as "Rancid" followed by the set name.
                if (gameObject.name == "Skeleton_Poison")
                {
                    humanoid.m_name = "Rancid";
                }

                humanoid.m_name = humanoid.m_name + " " + itemSet.m_name;
                // The clone has not run its Awake under the inactive container, so its animator is
                // looked up here.
                humanoid.m_animator = variant.GetComponentInChildren<Animator>();
                // weaponStance picks the animator pose for each set's weapon. Sets that are not
                // listed use 0.
                humanoid.m_animator.SetFloat("weaponStance", ItemSetBuilder.getWeaponStance(itemSet.m_name));

                variants.Add(variant);
                Debug.LogWarning("Generated variant: " + variant.name);
            }

            return variants;
        }

        /// <summary>
        /// Adds a VisEquipment and wires its hand slots to the shared hand objects, moving each one
        /// under the bone whose name matches exactly; if no bone matches, the hand stays where it
        /// was but is still assigned.
        /// </summary>
        public static void prepareSurtling(GameObject gameObject)
        {
            var visEquipment = gameObject.AddComponent<VisEquipment>();
            // Passing true includes inactive children, so bones under disabled objects are found
            // as well.
            var children = gameObject.GetComponentsInChildren<Transform>(true);
            foreach (var child in children)
            {
                if ("mixamorig:RightHand" == child.name)
                {
                    rightHand.transform.parent = child;
                }

                if ("mixamorig:LeftHand" == child.name)
                {
                    leftHand.transform.parent = child;
                }
            }

            visEquipment.m_rightHand = rightHand.transform;
            visEquipment.m_leftHand = leftHand.transform;
        }

        /// <summary>
        /// Acts only in the scene named "main"; the two HUD templates are located by fixed
        /// hierarchy paths and the star objects are reparented under them.
        /// </summary>
        public static void SetupNewHudElements()
        {
            var actualscene = SceneManager.GetActiveScene();
            if (actualscene.name == "main")
            {
                if (hudBase == null)
                {
                    hudBase = GameObject.Find("_GameMain/LoadingGUI/PixelFix/IngameGui/EnemyHud/HudRoot/HudBase");
                }

                if (hudBaseBoss == null)
                {
                    hudBaseBoss = GameObject.Find("_GameMain/LoadingGUI/PixelFix/IngameGui/EnemyHud/HudRoot/HudBaseBoss");
                }

                if (hudBase != null)
                {
                    if (modResourceLoader == null)
                    {
                        Debug.LogWarning("Resource loader is empty!");
                        return;
                    }

                    // Stars are loaded lazily, only when lvl4 is still null, so repeated game
                    // starts reuse the same four objects and only move them onto the current HUD.
                    if (modResourceLoader.lvl4 == null)
                        modResourceLoader.loadNewStars();

                    modResourceLoader.lvl4.transform.SetParent(hudBase.transform);
                    modResourceLoader.lvl5.transform.SetParent(hudBase.transform);
                    modResourceLoader.lvl6.transform.SetParent(hudBase.transform);
                    modResourceLoader.lvl7.transform.SetParent(hudBase.transform);
                }
                else
                {
                    Debug.LogWarning("I did not load the UI");
                }

                // The boss stars are handled the same way under the boss HUD, with lazy loading
                // keyed on lvl2boss covering levels 2 to 7.
                if (hudBaseBoss != null)
                {
                    if (modResourceLoader == null)
                    {
                        Debug.LogWarning("Resource loader is empty!");
                    }

                    if (modResourceLoader.lvl2boss == null)
                        modResourceLoader.LoadNewBossStars();

                    modResourceLoader.lvl2boss.transform.SetParent(hudBaseBoss.transform);
                    modResourceLoader.lvl3boss.transform.SetParent(hudBaseBoss.transform);
                    modResourceLoader.lvl4boss.transform.SetParent(hudBaseBoss.transform);
                    modResourceLoader.lvl5boss.transform.SetParent(hudBaseBoss.transform);
                    modResourceLoader.lvl6boss.transform.SetParent(hudBaseBoss.transform);
                    modResourceLoader.lvl7boss.transform.SetParent(hudBaseBoss.transform);
                }
                else
                {
                    Debug.LogWarning("I did not load the BOSS UI");
                }
            }
        }

        /// <summary>
        /// Runs before each HUD update and, for HUDs of players, bosses, mounts or characters
        /// hovered more recently than the show duration, activates the GUI and turns on the
        /// matching extra star widget.
        /// </summary>
        [HarmonyPatch(typeof(EnemyHud), "UpdateHuds")]
        public static class EnemyHud_UpdateHuds_Patch
        {
            public static void Prefix(EnemyHud __instance)
            {
                // hudData and its character are checked for null first, so destroyed characters
                // are skipped.
                foreach (var hudData in __instance.m_huds.Select(pair => pair.Value))
                    if (hudData != null && hudData.m_character != null && (hudData.m_character.IsPlayer() || hudData.m_character.IsBoss() || hudData.m_isMount || hudData.m_hoverTimer < __instance.m_hoverShowDuration))
                    {
                        hudData.m_gui.SetActive(true);
                        // Regular characters only get extra stars for levels 4 to 7, and bosses
                        // for 2 to 7; any other level matches no case and changes nothing.
                        if (hudData.m_character.IsBoss() == false)
                        {
                            var level = hudData.m_character.GetLevel();

                            switch (level)
                            {
                                case 4:
                                    setUiStarelements(hudData, 4);
                                    break;
                                case 5:
                                    setUiStarelements(hudData, 5);
                                    break;
                                case 6:
                                    setUiStarelements(hudData, 6);
                                    break;
                                case 7:
                                    setUiStarelements(hudData, 7);
                                    break;
                            }
                        }

                        if (hudData.m_character.IsBoss())
                        {
                            switch (hudData.m_character.GetLevel())
                            {
                                case 2:
                                    setBossUiStarelements(hudData, 2);
                                    break;
                                case 3:
                                    setBossUiStarelements(hudData, 3);
                                    break;
                                case 4:
                                    setBossUiStarelements(hudData, 4);
                                    break;
                                case 5:
                                    setBossUiStarelements(hudData, 5);
                                    break;
                                case 6:
                                    setBossUiStarelements(hudData, 6);
                                    break;
                                case 7:
                                    setBossUiStarelements(hudData, 7);
                                    break;
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Turns the prefab's spirit damage modifier to Normal; the prefab must have a Humanoid
        /// component.
        /// </summary>
        public static void setPlayerResistance(GameObject player)
        {
            var controller = player.GetComponent<Humanoid>();
            controller.m_damageModifiers.m_spirit = HitData.DamageModifier.Normal;
        }

        /// <summary>
        /// Looks for a sibling named "level_N" under the parent of the HUD's level-2 star object
        /// and activates it; because both share that parent, the localPosition copy is the one that
        /// decides where it ends up, and rotation is copied too.
        /// </summary>
        public static void setUiStarelements(EnemyHud.HudData hudData, int level)
        {
            var result = hudData.m_level2.transform.parent.Find("level_" + level);
            if (result != null)
            {
                var parent = result.gameObject;
                parent.SetActive(true);
                parent.transform.position = hudData.m_level2.transform.position;
                parent.transform.localPosition = hudData.m_level2.transform.localPosition;
                parent.transform.rotation = hudData.m_level2.transform.rotation;
            }
            else
            {
                Debug.LogWarning("Cannot find object level_" + level);
            }
        }

        /// <summary>
        /// The boss widget is searched two levels above the fast health bar, under the name
        /// "level_N_boss", for example "level_5_boss", and is given the bar's transform values.
        /// </summary>
        public static void setBossUiStarelements(EnemyHud.HudData hudData, int level)
        {
            var result = hudData.m_healthFast.transform.parent.parent.Find("level_" + level + "_boss");
            if (result != null)
            {
                result.gameObject.SetActive(true);
                result.transform.position = hudData.m_healthFast.transform.position;
                result.transform.localPosition = hudData.m_healthFast.transform.localPosition;
                result.transform.rotation = hudData.m_healthFast.transform.rotation;
            }
            else
            {
                Debug.LogWarning("Cannot find object level_boss " + level);
            }
        }

        /// <summary>
        /// Wraps character damage: the Prefix hands hits from non-player attackers to the damage
        /// modificator, and the Postfix may add one of three status effects by damage type.
        /// </summary>
        [HarmonyPatch(typeof(Character), "RPC_Damage")]
        public static class RPC_DamagePatch
        {
            /// <summary>
            /// Roll thresholds out of 0 to 99: a value of 1 passes on rolls 0 and 1, giving 2
            /// chances in 100.
            /// </summary>
            public static int chanceForBlunt = 1;
            public static int chanceForPierce = 1;
            public static int chanceForSlash = 1;

            public static void Prefix(Character __instance, HitData hit)
            {
                if (hit != null)
                {
                    var attacker = hit.GetAttacker();
                    if (attacker != null && !attacker.IsPlayer())
                    {
                        // Only hits with a known non-player attacker reach the modificator; player
                        // hits and hits with no attacker pass unchanged.
                        hit = HumanoidRandomizerDamageModificator.modifyOutput(attacker.gameObject, hit);
                    }
                }
            }
            /// <summary>
            /// The guards mirror cases where no damage should land: debug flying, not owning the
            /// network view, dead or zero health, teleporting, in a cutscene, or dodge-invincible
            /// against a dodgeable hit.
            /// </summary>
            public static void Postfix(Character __instance, HitData hit)
            {
                if (__instance.IsDebugFlying())
                {
                    return;
                }
                if (!__instance.m_nview.IsOwner())
                {
                    return;
                }
                if ((__instance.GetHealth() <= 0f || __instance.IsDead()) || __instance.IsTeleporting() || __instance.InCutscene())
                {
                    return;
                }
                if (hit.m_dodgeable && __instance.IsDodgeInvincible())
                {
                    return;
                }
                Character attacker = hit.GetAttacker();
                // A hit that names an attacker who can no longer be resolved is ignored.
                if ((hit.HaveAttacker() && attacker == null))
                {
                    return;
                }
                // A PvP hit between players is skipped when the target has PvP off, unless the hit
                // ignores PvP.
                if (__instance.IsPlayer() && __instance.IsPVPEnabled() == false && attacker != null && attacker.IsPlayer() && !hit.m_ignorePVP)
                {
                    return;
                }

                // One roll is shared by all three checks, so with equal thresholds they pass or
                // fail together and only the damage type decides the effect.
                var statusRoll = Random.Range(0, 100);

                // Crushed needs blunt to be strictly larger than pierce and slash; for example
                // blunt 10, pierce 5, slash 0 with a roll of 1 passes, while a roll of 2 does not.
                if (hit.m_damage.m_blunt > 0f &&
                    hit.m_damage.m_blunt > hit.m_damage.m_pierce &&
                    hit.m_damage.m_blunt > hit.m_damage.m_slash &&
                    !(statusRoll > chanceForBlunt))
                {
                    __instance.GetSEMan().AddStatusEffect(
                        ObjectDB.m_instance.m_StatusEffects.Find(x => x.name == "Crushed"), false);
                }

                // Pierced needs pierce above blunt and at least equal to slash; the Bleeding check
                // below needs slash above blunt and at least equal to pierce.
                if (hit.m_damage.m_pierce > 0f &&
                    hit.m_damage.m_blunt < hit.m_damage.m_pierce &&
                    hit.m_damage.m_pierce >= hit.m_damage.m_slash &&
                    !(statusRoll > chanceForPierce))
                {
                    __instance.GetSEMan().AddStatusEffect(
                        ObjectDB.m_instance.m_StatusEffects.Find(x => x.name == "Pierced"), false);
                }

                if (hit.m_damage.m_slash > 0f &&
                    hit.m_damage.m_blunt < hit.m_damage.m_slash &&
                    hit.m_damage.m_pierce <= hit.m_damage.m_slash &&
                    !(statusRoll > chanceForSlash))
                {
                    __instance.GetSEMan().AddStatusEffect(
                        ObjectDB.m_instance.m_StatusEffects.Find(x => x.name == "Bleeding"), false);
                }
            }
        }

        /// <summary>
        /// Makes event copies of the dverger types and the deathsquito with an "_event" suffix;
        /// every source must be registered, because a missing one makes its name access throw.
        /// </summary>
        public static void createMonsterClonesForEvents(ZNetScene zNetScene)
        {
            var dverger = zNetScene.m_prefabs.Find(x => x.name == "Dverger");
            var dvergerMage = zNetScene.m_prefabs.Find(x => x.name == "DvergerMage");
            var dvergerMageFire = zNetScene.m_prefabs.Find(x => x.name == "DvergerMageFire");
            var dvergerMageIce = zNetScene.m_prefabs.Find(x => x.name == "DvergerMageIce");
            var dvergerMageSupport = zNetScene.m_prefabs.Find(x => x.name == "DvergerMageSupport");
            var deathsquito = zNetScene.m_prefabs.Find(x => x.name == "DeathsquitoNew");

            var dvergerClone = cloneMe(dverger, dverger.name + "_event");
            var dvergerMageClone = cloneMe(dvergerMage, dvergerMage.name + "_event");
            var dvergerMageFireClone = cloneMe(dvergerMageFire, dvergerMageFire.name + "_event");
            var dvergerMageIceClone = cloneMe(dvergerMageIce, dvergerMageIce.name + "_event");
            var dvergerMageSupportClone = cloneMe(dvergerMageSupport, dvergerMageSupport.name + "_event");
            var deathsquitoClone = cloneMe(deathsquito, deathsquito.name + "_event");

            // The dverger copies join the Boss faction and the deathsquito copy the Mistlands
            // monster faction.
            dvergerClone.GetComponent<Character>().m_faction = Character.Faction.Boss;
            dvergerMageClone.GetComponent<Character>().m_faction = Character.Faction.Boss;
            dvergerMageFireClone.GetComponent<Character>().m_faction = Character.Faction.Boss;
            dvergerMageIceClone.GetComponent<Character>().m_faction = Character.Faction.Boss;
            dvergerMageSupportClone.GetComponent<Character>().m_faction = Character.Faction.Boss;
            deathsquitoClone.GetComponent<Character>().m_faction = Character.Faction.MistlandsMonsters;

            // Added without the name check used by addPrefabList, so a second call would register
            // the same names twice.
            zNetScene.m_prefabs.Add(dvergerClone);
            zNetScene.m_prefabs.Add(dvergerMageClone);
            zNetScene.m_prefabs.Add(dvergerMageFireClone);
            zNetScene.m_prefabs.Add(dvergerMageIceClone);
            zNetScene.m_prefabs.Add(dvergerMageSupportClone);
            zNetScene.m_prefabs.Add(deathsquitoClone);
        }

        // Method to clone game object assign new name
        public static GameObject cloneMe(GameObject source, string name = "")
        {
            // The clone is parented under the inactive container, so it stays inactive and its
            // Awake does not run; an empty name keeps the source name, without the "(Clone)"
            // suffix Unity adds.
            var clone = Instantiate(source, PrefabContainer.transform);
            if (name != "")
            {
                clone.name = name;
            }
            else
            {
                clone.name = source.name;
            }

            return clone;
        }

        // Checks if ObjectDB is present and valid
        private static bool IsObjectDBValid()
        {
            // Fails when the database has no items or recipes, or when no item prefab named Amber
            // is registered; both ObjectDB patches then skip all of their edits.
            return ObjectDB.instance != null && ObjectDB.instance.m_items.Count != 0 && ObjectDB.instance.m_recipes.Count != 0 && ObjectDB.instance.GetItemPrefab("Amber") != null;
        }
    }
}
