// The host's part, and no more: loads the plugin as the mod loader does, then plays the game's
// part on a small world made here - the main scene with the enemy HUD, a few vanilla prefabs, the
// item database and the prefab list - calling the game's methods in the game's order. The tests
// reuse it.
using System.Linq;
using System.Reflection;
using BepInEx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorvoRa.Example
{
    public static class Host
    {
        private const string HudRootPath = "LoadingGUI/PixelFix/IngameGui/EnemyHud/HudRoot";

        public static BaseUnityPlugin Plugin;
        public static GameObject VanillaRoot;
        public static EnemyHud Hud;

        private static readonly string[] itemNames =
        {
            "Amber", "Coins", "Ruby", "Torch", "BoneFragments", "TrophySkeleton", "LeatherScraps", "BronzeScrap",
            "CopperScrap", "IronScrap", "SilverNecklace", "Entrails", "TrophyDraugr", "Wood", "RoundLog", "FineWood",
            "Root", "AncientSeed", "Dandelion", "Thistle", "TrophyGreydwarf", "TrophyGreydwarfShaman", "GoblinHelmet",
            "GoblinArmband", "GoblinShoulders", "GoblinLegband", "GoblinLoin", "GoblinShaman_Headdress_antlers",
            "GoblinShaman_Headdress_feathers"
        };

        private static readonly string[] weaponNames =
        {
            "draugr_sword", "draugr_bow", "draugr_axe", "skeleton_bow", "skeleton_mace", "skeleton_sword2",
            "skeleton_bow2", "imp_fireball_attack", "Ghost_attack", "gd_king_shoot", "Greydwarf_shaman_attack",
            "GoblinKing_Beam", "GoblinShaman_attack_fireball", "wraith_melee", "GoblinShaman_Staff_Bones",
            "ShieldWood", "ShieldBronzeBuckler", "ShieldBanded", "ShieldIronBuckler",
            "ShieldIronTower", "ShieldBoneTower"
        };

        /// <summary>
        /// Finds the [BepInPlugin] class in the plugin's assembly and adds it to a new, kept
        /// GameObject, so that the engine runs its Awake.
        /// </summary>
        public static BaseUnityPlugin LoadPlugin(Assembly assembly)
        {
            // Takes the first type carrying [BepInPlugin]. First throws InvalidOperationException
            // when the assembly has none.
            var pluginType = assembly.GetTypes().First(t => t.GetCustomAttribute<BepInPlugin>() != null);
            var manager = new GameObject("BepInEx_Manager");
            // The manager is kept across scene loads, so the plugin survives the LoadScene call
            // that Start makes right after this.
            Object.DontDestroyOnLoad(manager);
            // The manager is active, so adding the component runs the plugin's Awake at once,
            // before this method returns.
            Plugin = (BaseUnityPlugin)manager.AddComponent(pluginType);
            return Plugin;
        }

        /// <summary>
        /// Loads the plugin, then the main scene with its world, and wakes the game, the item
        /// database and the prefab list in that order.
        /// </summary>
        public static void Start()
        {
            // The plugin loads first. LoadScene then destroys every root not kept with
            // DontDestroyOnLoad, and everything created after this line belongs to the main scene.
            LoadPlugin(typeof(Launch).Assembly);
            SceneManager.LoadScene("main");

            var gameMain = new GameObject("_GameMain");
            Hud = BuildHud(gameMain.transform);
            VanillaRoot = new GameObject("_VanillaPrefabs");
            // VanillaRoot is inactive, so nothing built beneath it is ever woken. The objects
            // there serve only as templates, and only their Instantiate copies wake.
            VanillaRoot.SetActive(false);

            var database = Inactive<ObjectDB>("_ObjectDB");
            var scene = Inactive<ZNetScene>("_ZNetScene");
            // BuildPrefabs fills the lists of the still-inactive database and prefab list, so that
            // both lists are complete when those components wake.
            BuildPrefabs(database, scene);

            // _GameMain is active, so Game wakes here, before the database and the prefab list,
            // which wake in turn as their objects are activated.
            gameMain.AddComponent<Game>();
            database.gameObject.SetActive(true);
            scene.gameObject.SetActive(true);
        }

        public static GameObject Prefab(string name)
        {
            // Matches exact names in the prefab list, which includes anything registered after
            // BuildPrefabs. List.Find gives null when no name matches.
            return ZNetScene.instance.m_prefabs.Find(x => x.name == name);
        }

        /// <summary>
        /// Spawns a registered prefab into the world as the game does.
        /// </summary>
        public static GameObject Spawn(string name, Vector3 position)
        {
            // The copy gets no parent, so it is active even though its template sits under the
            // inactive VanillaRoot, and its components wake during Instantiate. An unknown name
            // passes null, and Instantiate then throws ArgumentException.
            return Object.Instantiate(Prefab(name), position, Quaternion.identity);
        }

        private static T Inactive<T>(string name) where T : Component
        {
            // The object is deactivated before the component is added, so T's Awake waits until
            // the caller activates the object.
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            return gameObject.AddComponent<T>();
        }

        private static GameObject Child(string name, Transform parent)
        {
            var gameObject = new GameObject(name);
            // Passing false keeps the local transform, so each child sits exactly at its parent.
            gameObject.transform.SetParent(parent, false);
            return gameObject;
        }

        private static EnemyHud BuildHud(Transform gameMain)
        {
            var path = gameMain;
            // The five path parts nest one inside the other under _GameMain, so after the loop
            // path is the HudRoot transform, five levels down.
            foreach (var part in HudRootPath.Split('/'))
            {
                path = Child(part, path).transform;
            }

            var hudBase = Child("HudBase", path);
            Child("level_2", hudBase.transform);
            // HudBase gets a level_2 child and a Health/health_fast pair; the boss base below gets
            // only the Health/health_fast pair.
            Child("health_fast", Child("Health", hudBase.transform).transform);
            var hudBaseBoss = Child("HudBaseBoss", path);
            Child("health_fast", Child("Health", hudBaseBoss.transform).transform);

            // path.parent is the EnemyHud object. It is active, so the component wakes on
            // AddComponent, before the three fields below are assigned.
            var hud = path.parent.gameObject.AddComponent<EnemyHud>();
            hud.m_hudRoot = path.gameObject;
            hud.m_baseHud = hudBase;
            hud.m_baseHudBoss = hudBaseBoss;
            return hud;
        }

        private static GameObject Vanilla(string name)
        {
            return Child(name, VanillaRoot.transform);
        }

        private static GameObject Item(string name, ItemDrop.ItemData.ItemType type)
        {
            var item = Vanilla(name);
            var drop = item.AddComponent<ItemDrop>();
            // The display name is a token made from the lowercased prefab name: BoneFragments
            // gives $item_bonefragments.
            drop.m_itemData.m_shared.m_name = "$item_" + name.ToLower();
            drop.m_itemData.m_shared.m_itemType = type;
            // Materials stack to 50 and every other type to 1. The stack size is fixed here from
            // the type passed in, so retyping an item later leaves it unchanged.
            drop.m_itemData.m_shared.m_maxStackSize = type == ItemDrop.ItemData.ItemType.Material ? 50 : 1;
            return item;
        }

        /// <summary>
        /// Monster builds a dormant creature template whose field values are copied into every
        /// spawn. The hands option assumes equipped: without VisEquipment the hand attachments
        /// below would dereference null.
        /// </summary>
        private static Humanoid Monster(string name, string displayName, Character.Faction faction, float health, bool hands = false, bool equipped = true)
        {
            var monster = Vanilla(name);
            monster.layer = LayerMask.NameToLayer("character");
            monster.AddComponent<ZNetView>();
            var humanoid = monster.AddComponent<Humanoid>();
            humanoid.m_name = displayName;
            humanoid.m_faction = faction;
            humanoid.m_health = health;
            monster.AddComponent<MonsterAI>();
            var visEquipment = equipped ? monster.AddComponent<VisEquipment>() : null;
            // The Animator and renderer sit on a Visual child rather than on the root, so callers
            // reach them through GetComponentInChildren or Find("Visual").
            var visual = Child("Visual", monster.transform);
            visual.AddComponent<Animator>();
            visual.AddComponent<SkinnedMeshRenderer>();
            if (hands)
            {
                visEquipment.m_leftHand = Child("LeftHand_Attach1", visual.transform).transform;
                visEquipment.m_rightHand = Child("RightHand_Attach1", visual.transform).transform;
            }

            return humanoid;
        }

        private static void BuildPrefabs(ObjectDB database, ZNetScene scene)
        {
            foreach (var name in itemNames)
            {
                database.m_items.Add(Item(name, ItemDrop.ItemData.ItemType.Material));
            }

            foreach (var name in weaponNames)
            {
                // Only names that begin with Shield become shields; all the others, bows and spell
                // attacks included, are typed as one-handed weapons.
                var type = name.StartsWith("Shield") ? ItemDrop.ItemData.ItemType.Shield : ItemDrop.ItemData.ItemType.OneHandedWeapon;
                database.m_items.Add(Item(name, type));
            }

            // Torch was built as a Material, so it keeps a stack size of 50 after this retyping.
            database.m_items.Find(x => x.name == "Torch").GetComponent<ItemDrop>().m_itemData.m_shared.m_itemType = ItemDrop.ItemData.ItemType.Torch;
            var recipe = ScriptableObject.CreateInstance<Recipe>();
            recipe.name = "Recipe_Torch";
            // The recipe points at the same ItemDrop that the database holds, not at a copy.
            recipe.m_item = database.m_items.Find(x => x.name == "Torch").GetComponent<ItemDrop>();
            database.m_recipes.Add(recipe);
            // The Spirit effect is given a name and a display token but no icon, so m_icon stays
            // unset unless something else assigns it.
            var spirit = ScriptableObject.CreateInstance<StatusEffect>();
            spirit.name = "Spirit";
            spirit.m_name = "$se_spirit";
            database.m_StatusEffects.Add(spirit);

            Monster("Skeleton", "Skeleton", Character.Faction.Undead, 40f);
            Monster("Skeleton_NoArcher", "Skeleton", Character.Faction.Undead, 40f);
            Monster("Skeleton_Poison", "Rancid remains", Character.Faction.Undead, 100f);
            Monster("Draugr", "Draugr", Character.Faction.Undead, 100f, true);
            Monster("Draugr_Elite", "Draugr elite", Character.Faction.Undead, 200f, true);
            Monster("Draugr_Ranged", "Draugr", Character.Faction.Undead, 100f, true);
            Monster("Goblin", "Fuling", Character.Faction.PlainsMonsters, 175f);
            Monster("GoblinArcher", "Fuling archer", Character.Faction.PlainsMonsters, 175f);
            Monster("GoblinShaman", "Fuling shaman", Character.Faction.PlainsMonsters, 100f);
            Monster("Greydwarf", "Greydwarf", Character.Faction.ForestMonsters, 40f);
            Monster("Greyling", "Greyling", Character.Faction.ForestMonsters, 20f);
            Monster("Ghost", "Ghost", Character.Faction.Undead, 60f);
            Monster("Serpent", "Serpent", Character.Faction.SeaMonsters, 800f);
            Monster("Wolf", "Wolf", Character.Faction.MountainMonsters, 80f);
            Monster("Boar", "Boar", Character.Faction.AnimalsVeg, 10f);
            // These five prefabs share the display name, the faction and the health.
            foreach (var name in new[] { "Dverger", "DvergerMage", "DvergerMageFire", "DvergerMageIce", "DvergerMageSupport" })
            {
                Monster(name, "Dvergr", Character.Faction.Dverger, 200f);
            }

            // Deathsquito is a plain Character rather than a Humanoid, with no VisEquipment or
            // Animator, only a renderer on its Visual child.
            var deathsquito = Vanilla("DeathsquitoNew");
            deathsquito.AddComponent<ZNetView>();
            deathsquito.AddComponent<Character>().m_faction = Character.Faction.PlainsMonsters;
            deathsquito.AddComponent<MonsterAI>();
            Child("Visual", deathsquito.transform).AddComponent<SkinnedMeshRenderer>();

            // Surtling has no VisEquipment; instead it gets hip and hand bones under the Visual
            // child that Monster created.
            var surtling = Monster("Surtling", "Surtling", Character.Faction.Demon, 20f, equipped: false);
            var hips = Child("mixamorig:Hips", surtling.transform.Find("Visual"));
            Child("mixamorig:RightHand", hips.transform);
            Child("mixamorig:LeftHand", hips.transform);

            // The drop refers to the BoneFragments template itself: exactly one, always dropped,
            // with the amount scaled by level.
            Prefab(VanillaRoot, "Skeleton").AddComponent<CharacterDrop>().m_drops.Add(new CharacterDrop.Drop
            {
                m_prefab = database.m_items.Find(x => x.name == "BoneFragments"), m_amountMin = 1, m_amountMax = 1, m_chance = 1f, m_levelMultiplier = true
            });

            var player = Vanilla("Player");
            player.AddComponent<ZNetView>();
            var playerCharacter = player.AddComponent<Player>();
            playerCharacter.m_health = 100f;
            // The player template's spirit modifier starts out as Resistant, which gives a
            // baseline to compare against after a respawn.
            playerCharacter.m_damageModifiers.m_spirit = HitData.DamageModifier.Resistant;
            player.AddComponent<Skills>();

            foreach (var spawnerName in new[] { "BonePileSpawner", "Spawner_DraugrPile", "Spawner_GreydwarfNest" })
            {
                var spawner = Vanilla(spawnerName);
                spawner.AddComponent<Destructible>().m_health = 100f;
                // The spawn data points at monster templates under VanillaRoot, so the Monster
                // calls above have to run first. The Greydwarf nest spawns Greydwarf and the other
                // two spawn Skeleton, each at levels 1 to 3.
                spawner.AddComponent<SpawnArea>().m_prefabs.Add(new SpawnArea.SpawnData
                {
                    m_prefab = Prefab(VanillaRoot, spawnerName == "Spawner_GreydwarfNest" ? "Greydwarf" : "Skeleton"), m_weight = 1f, m_minLevel = 1, m_maxLevel = 3
                });
            }

            // The door gets a ZNetView, while the stone wall below does not.
            var door = Vanilla("wood_door");
            door.AddComponent<ZNetView>();
            door.AddComponent<Piece>();
            door.AddComponent<WearNTear>().m_materialType = WearNTear.MaterialType.Wood;
            door.AddComponent<Door>();
            var wall = Vanilla("stone_wall_1x1");
            wall.AddComponent<Piece>();
            wall.AddComponent<WearNTear>().m_materialType = WearNTear.MaterialType.Stone;

            // The effect prefabs are empty objects; only their names are registered.
            foreach (var name in new[] { "fx_GoblinShieldBreak", "fx_GoblinShieldHit", "vfx_GoblinShield" })
            {
                Vanilla(name);
            }

            // Every direct child of VanillaRoot goes into the prefab list, in creation order,
            // items included. The prefab list therefore holds the same item objects as the
            // database. Visual children and bones are not direct children and are left out.
            scene.m_prefabs.AddRange(VanillaRoot.transform.Cast<Transform>().Select(t => t.gameObject));
        }

        private static GameObject Prefab(GameObject root, string name)
        {
            // Looks up a direct child by name; a missing name makes Find return null, and reading
            // gameObject from it throws.
            return root.transform.Find(name).gameObject;
        }
    }
}
