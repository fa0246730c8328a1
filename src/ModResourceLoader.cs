/*
 * Loads the monsterrandomizer asset bundle embedded in the assembly. From it, it takes the UI star
 * prefabs, the attack, visual and projectile prefabs, the animator controllers, the hand attach
 * prefabs and the status effects, and keeps each in public fields and lists for the rest of the
 * program. loadAssets is the entry point and sets the order: the bundle comes first because every
 * other loader reads it, then stars, boss stars, the three prefab lists and last the status
 * effects. Each prefab found has its shaders replaced through the shared ShaderReplacment before
 * it enters a list. Once the lists are filled, FixAllFx applies effect replacement to them and
 * AddPrefabsToZnetScene registers them with a ZNetScene.
 */
using ZallaTro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace LorvoRa
{
    /// <summary>
    /// State is shared between calls. assetBundle must be set by loadAssets before any Load method
    /// runs, and the prefab lists only grow, so each call of a Load method appends whatever it
    /// finds to what is already listed.
    /// </summary>
    public class ModResourceLoader
    {   
        public List<Recipe> recipes = new List<Recipe>();

        /// <summary>
        /// Filled by prepareOtherEffects with three heal effects from the bundle, followed by
        /// whatever statusEffectBuilder has collected.
        /// </summary>
        public List<StatusEffect> statusEffects = new List<StatusEffect>();
        public Sprite spiritBurnIcon = null;

        /// <summary>
        /// One shared builder; its own statusEffects list is copied into statusEffects after the
        /// four custom effects have been set on it.
        /// </summary>
        public StatusEffectBuilder statusEffectBuilder = new StatusEffectBuilder();

        /// <summary>
        /// Filled by LoadAttacks, LoadVisuals and LoadOther; FixAllFx and AddPrefabsToZnetScene
        /// walk these lists in this same order.
        /// </summary>
        public List<GameObject> attackList = new List<GameObject>();
        public List<GameObject> visualList = new List<GameObject>();
        public List<GameObject> otherList = new List<GameObject>();

        /// <summary>
        /// Stays null until FixAllFx stores the instance it is given; the private fix methods read
        /// it from this field.
        /// </summary>
        public FxReplacment fxReplacment = null;
        /// <summary>
        /// Applied to every prefab the three Load methods find, before that prefab is added to its
        /// list.
        /// </summary>
        public ShaderReplacment shaderReplacment = new ShaderReplacment();

        public Sprite newLogo = null;

        public AssetBundle assetBundle;

        /// <summary>
        /// Star objects for levels 4 to 7, set by loadNewStars; a non-null lvl4 is what marks them
        /// as already loaded.
        /// </summary>
        public GameObject lvl4;
        public GameObject lvl5;
        public GameObject lvl6;
        public GameObject lvl7;

        /// <summary>
        /// Boss star objects for levels 2 to 7, set by LoadNewBossStars; a non-null lvl2boss is
        /// what marks them as already loaded.
        /// </summary>
        public GameObject lvl2boss;
        public GameObject lvl3boss;
        public GameObject lvl4boss;
        public GameObject lvl5boss;
        public GameObject lvl6boss;
        public GameObject lvl7boss;

        public RuntimeAnimatorController animatorController = null;
        public RuntimeAnimatorController animatorControllerDraugr = null;

        public GameObject rightHand;
        public GameObject leftHand;

        /// <summary>
        /// Every asset path here starts with mainPath; for example, spiritburn1.png is read from
        /// Assets/BrivovelNPC/spiritburn1.png. The bundle is assigned first because each later step
        /// reads assetBundle.
        /// </summary>
        public void loadAssets()
        {
            assetBundle = GetAssetBundleFromResources("monsterrandomizer");
            string mainPath = "Assets/BrivovelNPC/";

            spiritBurnIcon = assetBundle.LoadAsset<Sprite>(mainPath + "spiritburn1.png");
            animatorController = assetBundle.LoadAsset<RuntimeAnimatorController>(mainPath + "humanoid_randomizer.controller");
            animatorControllerDraugr = assetBundle.LoadAsset<RuntimeAnimatorController>(mainPath + "humanoidDraugr_randomizer.controller");

            rightHand = assetBundle.LoadAsset<GameObject>(mainPath + "Visuals/RightHand_Attach_bal.prefab");
            leftHand = assetBundle.LoadAsset<GameObject>(mainPath + "Visuals/LeftHand_Attach_bal.prefab");

            // On the first call both star loaders run in full; their early-return guards only take
            // effect when they are called again.
            loadNewStars();
            LoadNewBossStars();

            LoadAttacks(mainPath);
            LoadVisuals(mainPath);
            LoadOther(mainPath);

            prepareOtherEffects(mainPath);
        }

        /// <summary>
        /// Can also be called on its own after loadAssets. With no bundle, it reloads the bundle
        /// and returns without loading stars, so a second call is needed to fill lvl4 to lvl7. With
        /// lvl4 already set, it returns at once.
        /// </summary>
        public void loadNewStars()
        {
            string mainPath = "Assets/BrivovelNPC/";
            if (assetBundle == null)
            {
                Debug.LogWarning("Something unloaded asset bundle");
                assetBundle = GetAssetBundleFromResources("monsterrandomizer");
                return;
            } else if(lvl4 != null)
            {
                Debug.LogWarning("Stars already loaded");
                return;
            }

            // Star prefabs sit under UI/, for example Assets/BrivovelNPC/UI/level_4.prefab; the
            // field stores the object returned by Launch.cloneMe, not the bundle asset itself.
            GameObject level4 = assetBundle.LoadAsset<GameObject>(mainPath + "UI/level_4.prefab");
            if(level4 != null)
            {
                level4 = Launch.cloneMe(level4, "");
            }
            lvl4 = level4;
            if (lvl4 == null)
            {
                Debug.LogError("NOTHING IS BEING LOADED !!!");
            }
            // Each stored star object is deactivated as soon as it is assigned.
            lvl4.SetActive(false);

            lvl5 = Launch.cloneMe(assetBundle.LoadAsset<GameObject>(mainPath + "UI/level_5.prefab"),"");
            lvl5.SetActive(false);
            lvl6 = Launch.cloneMe(assetBundle.LoadAsset<GameObject>(mainPath + "UI/level_6.prefab"), "");
            lvl6.SetActive(false);
            lvl7 = Launch.cloneMe(assetBundle.LoadAsset<GameObject>(mainPath + "UI/level_7.prefab"), "");
            lvl7.SetActive(false);



        }

        /// <summary>
        /// Unlike loadNewStars, a missing bundle is only logged here and not reloaded. A set
        /// lvl2boss makes the call return without loading again.
        /// </summary>
        public void LoadNewBossStars()
        {
            string mainPath = "Assets/BrivovelNPC/";
            if (assetBundle == null)
            {
                Debug.LogWarning("Something unloaded asset bundle");
                return;
            }
            else if (lvl2boss != null)
            {
                Debug.LogWarning("Boss Stars already loaded");
                return;
            }

            lvl2boss = Launch.cloneMe(assetBundle.LoadAsset<GameObject>(mainPath + "UI/level_2_boss.prefab"), "");
            if (lvl2boss == null)
            {
                Debug.LogError("NOTHING IS BEING LOADED !!!");
            }
            lvl2boss.SetActive(false);


            lvl3boss = Launch.cloneMe(assetBundle.LoadAsset<GameObject>(mainPath + "UI/level_3_boss.prefab"), "");
            lvl3boss.SetActive(false);
            lvl4boss = Launch.cloneMe(assetBundle.LoadAsset<GameObject>(mainPath + "UI/level_4_boss.prefab"), "");
            lvl4boss.SetActive(false);
            lvl5boss = Launch.cloneMe(assetBundle.LoadAsset<GameObject>(mainPath + "UI/level_5_boss.prefab"), "");
            lvl5boss.SetActive(false);
            lvl6boss = Launch.cloneMe(assetBundle.LoadAsset<GameObject>(mainPath + "UI/level_6_boss.prefab"), "");
            lvl6boss.SetActive(false);
            lvl7boss = Launch.cloneMe(assetBundle.LoadAsset<GameObject>(mainPath + "UI/level_7_boss.prefab"), "");
            lvl7boss.SetActive(false);
        }


        /// <summary>
        /// Adds every prefab from the three lists to zNetScene.m_prefabs unless an entry with the
        /// same name is already there; in that case the existing entry is kept and a warning is
        /// logged. The lookup runs against the list as it grows, so a name that appears twice
        /// across the lists is added only once.
        /// </summary>
        public void AddPrefabsToZnetScene(ZNetScene zNetScene)
        {
            foreach (GameObject gm in attackList)
            {
                GameObject g = zNetScene.m_prefabs.Find(x => x.name == gm.name);
                if (g == null)
                {
                    zNetScene.m_prefabs.Add(gm);
                } else
                {
                    Debug.LogWarning("Object exists: " + gm.name);
                }
            }

            foreach (GameObject gm in visualList)
            {
                GameObject g = zNetScene.m_prefabs.Find(x => x.name == gm.name);
                if (g == null)
                {
                    zNetScene.m_prefabs.Add(gm);
                }
                else
                {
                    Debug.LogWarning("Object exists: " + gm.name);
                }
            }

            foreach (GameObject gm in otherList)
            {
                GameObject g = zNetScene.m_prefabs.Find(x => x.name == gm.name);
                if (g == null)
                {
                    zNetScene.m_prefabs.Add(gm);
                }
                else
                {
                    Debug.LogWarning("Object exists: " + gm.name);
                }
            }
            // Runs after all additions and clears every null entry from m_prefabs, including
            // entries that were there before this call.
            zNetScene.m_prefabs.RemoveAll(x => x == null);
        }

        /// <summary>
        /// Each path is built as mainPath + Attacks/ + name + .prefab, for example
        /// Assets/BrivovelNPC/Attacks/fireball_bal.prefab. A name with no asset is logged and
        /// skipped, so attackList can end up shorter than the array.
        /// </summary>
        public void LoadAttacks(string mainPath)
        {
            string[] attacks = {
            "attack_kick_unarmed_bal", "dual_pierce_bal", "dual_pierce_slash_bal","dual_slashBLUNT_bal", "dual_slashSLASH_bal",
            "fireball_bal","frostbolt_bal", "left_blade_bal", "left_blunt_bal", "left_special_bal", "poisonbolt_bal", "right_blade_bal", "right_blunt_bal",
            "right_special_bal", "spiritbolt_bal", "thunderbolt_bal","twoHand_Pierce_bal", "twoHand_slam_bal", "twoHand_slash_bal", "twoHand_spin_bal", "twoHand_swing_bal",
            "twoHand_sword_bal", "twoHand_uppercutBlunt_bal", "twoHand_uppercutPierce_bal", "twoHand_uppercutSlash_bal",
            "left_specialBlunt_bal", "right_specialBlunt_bal", "twoHand_slamBlunt_bal", "twoHand_spinBlunt_bal","twoHand_swingBlunt_bal",
            "attack_punch_bal", "shield_slam_bal", "arbalest_shoot_bal", "spear_throw_bal",
            "cast_protect_caster_bal", "cast_protect_guardian_bal",
            "heal_base_bal", "heal_draugr_bal", "heal_goblin_bal", "poison_spray_bal", "fire_spray_bal", "spirit_spray_bal",
            "firebomb_bal"
            };

            foreach (string str in attacks)
            {
                GameObject loaded = assetBundle.LoadAsset<GameObject>(mainPath + "Attacks/" + str + ".prefab");
                if (loaded == null)
                {
                    Debug.LogWarning("Could not find file with name: " + str);
                }
                else
                {
                    shaderReplacment.ReplaceShadersInObject(loaded);
                    // Attack prefabs are the only ones this class sets active before listing them;
                    // visual and projectile prefabs are listed as loaded.
                    loaded.SetActive(true);
                    attackList.Add(loaded);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as LoadAttacks, but reads from Visuals/ and fills visualList.
        /// </summary>
        public void LoadVisuals(string mainPath)
        {
            string[] visuals = {
                "base_arbalest_bal", "base_axe_left_bal", "base_axe_right_bal", "base_bastard_bal", "base_battleaxe_bal", "base_knife_left_bal",
                "base_knife_right_bal", "base_mace_left_bal", "base_mace_right_bal", "base_sledge_bal", "base_spear_bal", "base_sword_left_bal",
                "base_sword_right_bal", "dual_dagger_base_bal", "spellhand_left_fire_bal", "spellhand_left_ice_bal", "spellhand_left_poison_bal",
                "spellhand_left_spirit_bal", "spellhand_left_thunder_bal", "spellhand_right_fire_bal", "spellhand_right_ice_bal",
                "spellhand_right_poison_bal", "spellhand_right_spirit_bal", "spellhand_right_thunder_bal","spellhand_left_mage_bal", "spellhand_right_mage_bal",
                "dual_dagger_kick_bal", "base_torch_bal", "dual_claws_attack_bal",
                "dual_claws_kick_bal", "dual_claws_pierce_bal", "dual_dagger_slash_bal", "base_saber_left_bal", "base_saber_right_bal", "base_anchor_bal", "base_staff_left_bal", "base_staff_right_bal",
                "base_sledge_frost_bal", "base_sledge_poison_bal", "base_curse_axe_left_bal", "base_curse_axe_right_bal",
                "base_bastard_poison_bal", "base_bastard_spirit_bal", "base_battleaxe_poison_bal", "base_mace_frost_bal", "base_mace_left_frost_bal",
                "draugr_bow_base_bal", "draugr_bow_fire_bal", "draugr_bow_frost_bal", "draugr_bow_poison_bal", "draugr_bow_spirit_bal",
                "skeleton_bow_base_bal", "skeleton_bow_fire_bal", "skeleton_bow_frost_bal", "skeleton_bow_poison_bal", "skeleton_bow_spirit_bal",
                "goblin_bow_base_bal", "goblin_bow_fire_bal", "goblin_bow_frost_bal", "goblin_bow_poison_bal", "goblin_bow_spirit_bal", "base_harpoon_bal",
                "base_torch_right_bal", "base_battleaxe_spirit_bal"

            };

            foreach (string str in visuals)
            {
                GameObject loaded = assetBundle.LoadAsset<GameObject>(mainPath + "Visuals/" + str + ".prefab");
                if (loaded == null)
                {
                    Debug.LogWarning("Could not find file with name: " + str);
                }
                else
                {
                    shaderReplacment.ReplaceShadersInObject(loaded);
                    visualList.Add(loaded);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern again, reading every entry from Projectile/, including the vfx
        /// and arrow names, and filling otherList.
        /// </summary>
        public void LoadOther(string mainPath)
        {
            string[] others = {
                "bloodbolt_projectile", "fireball_projectile",
                "flamewave_ground_projectile 1", "frostbolt_projectile", "poisonbolt_projectile", "shadowbolt_projectile", "spiritbolt_projectile",
                "summon_projectile_skeleton", "thunderbolt_projectile", "vfx_poisonbolt_explosion", "vfx_bloodbolt_explosion", "vfx_fireball_explosion",
                "vfx_frostbolt_explosion", "vfx_shadowbolt_explosion", "vfx_spiritbolt_explosion", "vfx_thunderbolt_explosion",
                "Protect_caster", "Protect_guardian","spear_projectile", "projectile_anchorNPC", "projectile_harpoonNPC",
                "heal_aoe", "spray_aoe_poison", "spray_aoe_fire", "spray_aoe_spirit", "firebomb_aoe", "firebomb_projectile",
                "vfx_spray_fire", "vfx_spray_poison","vfx_spray_spirit", "enemyArrowFire", "enemyArrowFrost", "enemyArrowNormal",
                "enemyArrowPoison", "enemyArrowSpirt"
            };

            foreach (string str in others)
            {
                GameObject loaded = assetBundle.LoadAsset<GameObject>(mainPath + "Projectile/" + str + ".prefab");
                if (loaded == null)
                {
                    Debug.LogWarning("Could not find file with name: " + str);
                }
                else
                {
                    shaderReplacment.ReplaceShadersInObject(loaded);
                    otherList.Add(loaded);
                }
            }
        }



        /// <summary>
        /// Must be called after the three Load methods, since it only walks the lists they fill. On
        /// empty lists it does nothing beyond storing fxReplacment.
        /// </summary>
        public void FixAllFx(FxReplacment fxReplacment)
        {
            this.fxReplacment = fxReplacment;

            fixItemFX();
            fixVisualFX();
            fixOtherFX();
        }

        private void fixItemFX()
        {
            foreach(GameObject gm in attackList)
            {
                fxReplacment.ReplaceOnItem(gm);
            }
        }
        private void fixVisualFX()
        {
            foreach (GameObject gm in visualList)
            {
                fxReplacment.ReplaceOnItem(gm);
            }
        }
        /// <summary>
        /// Projectile and effect prefabs go through ReplaceOnObject, while attack and visual
        /// prefabs go through ReplaceOnItem.
        /// </summary>
        private void fixOtherFX()
        {
            foreach (GameObject gm in otherList)
            {
                fxReplacment.ReplaceOnObject(gm);
            }
        }

        /// <summary>
        /// Each of the four custom effects is created as a fresh ScriptableObject and handed, with
        /// its icon from the bundle, to statusEffectBuilder. The heal effects are added next and
        /// the builder's list is appended after them, so the three heal effects always come first
        /// in statusEffects.
        /// </summary>
        private void prepareOtherEffects(string mainPath)
        {
            SE_bleed bleedSE = ScriptableObject.CreateInstance<SE_bleed>();

            statusEffectBuilder.setBleedingStatus(bleedSE, assetBundle.LoadAsset<Sprite>(mainPath + "bleeding_Status_ico1.png"));


            SE_LevelShield shieldSE = ScriptableObject.CreateInstance<SE_LevelShield>();

            statusEffectBuilder.setShieldStatus(shieldSE, assetBundle.LoadAsset<Sprite>(mainPath + "shieldMonster.png"));

            SE_pierced pierceSE = ScriptableObject.CreateInstance<SE_pierced>();
            statusEffectBuilder.setPiercedStatus(pierceSE, assetBundle.LoadAsset<Sprite>(mainPath + "pierced_Status_ico1.png"));

            SE_crushed crushSE = ScriptableObject.CreateInstance<SE_crushed>();
            statusEffectBuilder.setCrushedStatus(crushSE, assetBundle.LoadAsset<Sprite>(mainPath + "crushed_Status_ico1.png"));

            statusEffects.Add(assetBundle.LoadAsset<StatusEffect>(mainPath + "status/heal_base.asset"));
            statusEffects.Add(assetBundle.LoadAsset<StatusEffect>(mainPath + "status/heal_draugr.asset"));
            statusEffects.Add(assetBundle.LoadAsset<StatusEffect>(mainPath + "status/heal_goblin.asset"));

            statusEffects.AddRange(statusEffectBuilder.statusEffects);


        }

        /// <summary>
        /// Picks the embedded resource whose name ends with filename. Single throws if no resource
        /// or more than one resource matches, so the name must be unique among the assembly's
        /// resources.
        /// </summary>
        private AssetBundle GetAssetBundleFromResources(string filename)
        {
            var execAssembly = Assembly.GetExecutingAssembly();
            var resourceName = execAssembly.GetManifestResourceNames().Single(str => str.EndsWith(filename));

            // LoadFromStream keeps reading from the stream after it returns, so the stream stays
            // open for the bundle's lifetime.
            var stream = execAssembly.GetManifestResourceStream(resourceName);
            return AssetBundle.LoadFromStream(stream);
        }
    }
}
