/*
 * Reworks monster, spawner and loot prefabs. setupMonsterList must run first: it stores the full
 * prefab list in list and keeps the entries carrying a MonsterAI in monsters, and both fields are
 * read by the later calls. changeMonsterResistance walks monsters, adding level visuals, setting
 * spirit resistance by faction and attaching HumanoidExtend to the names in monsterEditNames. It
 * then applies per-monster health, defeat key and loot changes. SetVfx should come before it,
 * because the effect prefabs are copied into each HumanoidExtend when it is added; setupSpawners
 * separately reworks three spawner prefabs.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace LorvoRa
{
    public class MonsterManager
    {

        /// <summary>
        /// Prefabs from list that have a MonsterAI component; stays null until setupMonsterList
        /// receives a non-null list.
        /// </summary>
        private List<GameObject> monsters;
        /// <summary>
        /// Effect prefabs handed to each HumanoidExtend; they stay null unless SetVfx has run
        /// before changeMonsterResistance.
        /// </summary>
        private GameObject levelUpEffect = null;
        private GameObject stealEffect = null;
        private LevelEffectGenerator levelEffectGenerator = new LevelEffectGenerator();
        private string[] names = new string[] { };
        /// <summary>
        /// Names whose HumanoidExtend gets canSteal; it holds the same 14 names as
        /// monsterEditNames, so every extended monster is also able to steal.
        /// </summary>
        private string[] thiefName = new string[] {"Greyling","Greydwarf", "Greydwarf_Elite",
            "Draugr", "Draugr_Elite", "Draugr_Ranged", "Skeleton", "Skeleton_NoArcher", "Skeleton_Poison", "Forsaken",
            "GoblinBrute", "GoblinArcher", "Goblin", "GoblinShaman" };
        /// <summary>
        /// Full prefab list, read by AddMonsterToSpawner, CreateSpawnerDropList,
        /// changeMonsterDrops' helpers and the one-argument FindItem to resolve prefabs by name.
        /// </summary>
        private List<GameObject> list;
        /// <summary>
        /// Monsters that receive a HumanoidExtend during changeMonsterResistance.
        /// </summary>
        private string[] monsterEditNames = new string[] {
                "Greyling","Greydwarf", "Greydwarf_Elite", "Draugr", "Draugr_Elite", "Draugr_Ranged", "Skeleton",
                "Skeleton_NoArcher", "Skeleton_Poison", "Forsaken", "GoblinBrute", "GoblinArcher", "Goblin", "GoblinShaman"};
        public void SetVfx(GameObject levelUpEffect, GameObject stealEffect)
        {
            this.levelUpEffect = levelUpEffect;
            this.stealEffect = stealEffect;
        }
        public void setupMonsterList(List<GameObject> list)
        {
            // A null list leaves both fields as they were, so if no earlier call succeeded,
            // changeMonsterResistance later stops at its own null check.
            if (list == null)
            {
                Debug.LogWarning("I DID NOT FOUND PREFAB LIST!");
                return;
            }
            this.list = list;
            // FindAll builds a new list, so monsters is a separate collection from list even
            // though its entries are the same prefabs.
            monsters = list.FindAll(x => x.GetComponent<MonsterAI>() != null);
        }
        public void changeMonsterResistance()
        {
            if (monsters == null)
            {
                Debug.LogWarning("I DID NOT FOUND ANY MONSTERS!");
                return;
            }
            // Every monster gets level visuals; only those with a Humanoid get a spirit resistance
            // change, and only names in monsterEditNames get a HumanoidExtend.
            foreach (GameObject g in monsters)
            {
                Humanoid humanoid = g.GetComponent<Humanoid>();
                SetupLevelVisual(g);
                if (humanoid != null)
                {
                    changeResistanceForException(humanoid);
                }
                if (monsterEditNames.Contains(g.name))
                {
                    setupHumanoidExtended(g);
                }
            }
            // Runs once after the loop, applying the named health and loot changes to the filtered
            // monsters list.
            changeMonsterDrops();
        }

        private void setupHumanoidExtended(GameObject gameObject)
        {
            // AddComponent puts a new HumanoidExtend on the prefab; the effect fields are copied
            // from this manager now, so a later SetVfx does not reach components already added.
            HumanoidExtend humanoidExtend = gameObject.AddComponent<HumanoidExtend>();
            humanoidExtend.levelingEnabled = true;
            humanoidExtend.levelUpEffect = levelUpEffect;
            humanoidExtend.stealEffect = stealEffect;
            // Monsters outside thiefName return here with canSteal left at its default.
            if (!thiefName.Contains(gameObject.name))
            {
                return;
            }
            humanoidExtend.canSteal = true;
        }

        /// <summary>
        /// Gives a prefab level visuals through levelEffectGenerator. Three names return at once
        /// with none. Names in the local list get a new level effect built on the renderer at a
        /// fixed child path under Visual, and get nothing if that path is absent. Any other prefab
        /// reuses a LevelEffects found in its children, or gets a new one on Visual when none
        /// exists. CreateVisuals then runs on whichever component was chosen.
        /// </summary>
        private void SetupLevelVisual(GameObject gameObject)
        {
            Transform transform = gameObject.transform.Find("Visual");
            // GetComponentInChildren also checks the prefab itself before its children.
            LevelEffects levelEffects = gameObject.GetComponentInChildren<LevelEffects>();
            bool forceVisual = true;
            string[] names = new string[] { "Lox", "Wraith", "TentaRoot", "TheHive", "Hatchling", "GoblinKing", "Eikthyr", "Bonemass", "Frog", "Haugbui", "Greydwarf_Mystic", "Varsvin", "Varsvin_Brute", "Varsvin_Hunter", "SeekerQueen" };
            if (gameObject.name == "TheHive" || gameObject.name == "Haugbui" || gameObject.name == "Greydwarf_Mystic")
            {
                return;
            }
            // Example: Lox resolves Visual/offset/Body, and CreateLevelEffectAt builds on its
            // SkinnedMeshRenderer under Visual, replacing any component found above.
            if (names.Contains(gameObject.name))
            {
                Transform targetMesh = null;
                switch (gameObject.name)
                {
                    case "Lox":
                        targetMesh = gameObject.transform.Find("Visual/offset/Body");
                        break;
                    case "Wraith":
                        targetMesh = gameObject.transform.Find("Visual/wraith/wraith");
                        break;
                    case "TentaRoot":
                        targetMesh = gameObject.transform.Find("Visual/Tentaroots/Cube.001");
                        break;
                    case "Hatchling":
                        targetMesh = gameObject.transform.Find("Visual/Hatchling_mountain/Hatchling");
                        break;
                    case "GoblinKing":
                        targetMesh = gameObject.transform.Find("Visual/Yagluth");
                        break;
                    case "Eikthyr":
                        targetMesh = gameObject.transform.Find("Visual/Deer");
                        break;
                    case "Bonemass":
                        targetMesh = gameObject.transform.Find("Visual/model/bonemass");
                        break;
                    case "Varsvin":
                    case ("Varsvin_Brute"):
                    case ("Varsvin_Hunter"):
                        targetMesh = gameObject.transform.Find("Visual/Body");
                        break;
                    case "Frog":
                        targetMesh = gameObject.transform.Find("Visual/Frog2_mesh");
                        break;
                    case "Haugbui":
                        targetMesh = gameObject.transform.Find("Visual/Frog2_mesh");
                        break;
                    case "Greydwarf_Mystic":
                        targetMesh = gameObject.transform.Find("Visual/Frog2_mesh");
                        break;
                    case "SeekerQueen":
                        targetMesh = gameObject.transform.Find("Visual/Cube");
                        break;
                }
                // A missing mesh path ends here without calling CreateVisuals.
                if (targetMesh == null)
                {
                    return;
                }
                levelEffects = levelEffectGenerator.CreateLevelEffectAt(transform, targetMesh.GetComponent<SkinnedMeshRenderer>());

            }
            else if (forceVisual)
            {
                // forceVisual is set true above, so every name outside the list reaches this
                // branch; an existing LevelEffects is kept rather than duplicated.
                if (levelEffects == null)
                {
                    levelEffects = levelEffectGenerator.CreateLevelEffectComponent(transform);
                }
            }
            // The generator may return null, and CreateVisuals is only called on a real component.
            if (levelEffects == null)
            {
                return;
            }
            levelEffectGenerator.CreateVisuals(levelEffects);
        }

        /// <summary>
        /// Sets an absolute health value, replacing the prefab's own; the prefab must have a
        /// Humanoid.
        /// </summary>
        private void editMonsterHealth(GameObject gameObject, int health)
        {
            Humanoid humanoid = gameObject.GetComponent<Humanoid>();
            humanoid.m_health = health;
        }

        /// <summary>
        /// Maps faction to spirit modifier: Undead and Demon become Weak, ForestMonsters Resistant,
        /// SeaMonsters and MountainMonsters VeryResistant, and AnimalsVeg and PlainsMonsters
        /// Normal. Factions without a case keep whatever modifier the prefab had.
        /// </summary>
        private void changeSpiritResistance(Humanoid humanoid)
        {
            switch (humanoid.m_faction)
            {
                case Character.Faction.AnimalsVeg:
                    humanoid.m_damageModifiers.m_spirit = HitData.DamageModifier.Normal;
                    break;
                case Character.Faction.ForestMonsters:
                    humanoid.m_damageModifiers.m_spirit = HitData.DamageModifier.Resistant;
                    break;
                case Character.Faction.SeaMonsters:
                    humanoid.m_damageModifiers.m_spirit = HitData.DamageModifier.VeryResistant;
                    break;
                case Character.Faction.Undead:
                    humanoid.m_damageModifiers.m_spirit = HitData.DamageModifier.Weak;
                    break;
                case Character.Faction.Demon:
                    humanoid.m_damageModifiers.m_spirit = HitData.DamageModifier.Weak;
                    break;
                case Character.Faction.PlainsMonsters:
                    humanoid.m_damageModifiers.m_spirit = HitData.DamageModifier.Normal;
                    break;
                case Character.Faction.MountainMonsters:
                    humanoid.m_damageModifiers.m_spirit = HitData.DamageModifier.VeryResistant;
                    break;

            }
        }

        /// <summary>
        /// Passes straight through to changeSpiritResistance.
        /// </summary>
        private void changeResistanceForException(Humanoid humanoid)
        {
            changeSpiritResistance(humanoid);
        }

        /// <summary>
        /// All three spawner names must be in the list with a SpawnArea, since a failed Find gives
        /// null and the GetComponent chain would then throw. Entries are added before
        /// changeSpawners runs, so increaseMaxLevelofSpawns lifts their max level of 2 to 5 like
        /// every other entry.
        /// </summary>
        public void setupSpawners(List<GameObject> list)
        {
            GameObject boneSpawn = list.Find(x => x.name == "BonePileSpawner");
            GameObject draugrSpawn = list.Find(x => x.name == "Spawner_DraugrPile");
            GameObject greydwarfSpawn = list.Find(x => x.name == "Spawner_GreydwarfNest");
            SpawnArea boneSpawnArea = boneSpawn.GetComponent<SpawnArea>();
            AddMonsterToSpawner(boneSpawnArea, "Skeleton_Poison", 2, 0.6f);
            AddMonsterToSpawner(boneSpawnArea, "Ghost", 2, 0.6f);
            SpawnArea draugrSpawnArea = draugrSpawn.GetComponent<SpawnArea>();
            AddMonsterToSpawner(draugrSpawnArea, "Draugr_Elite", 2, 3f);
            AddMonsterToSpawner(draugrSpawnArea, "Ghost", 2, 4f);
            SpawnArea greydwarfSpawnArea = greydwarfSpawn.GetComponent<SpawnArea>();
            AddMonsterToSpawner(greydwarfSpawnArea, "Greyling", 2, 6f);
            changeSpawners(boneSpawn);
            changeSpawners(draugrSpawn);
            changeSpawners(greydwarfSpawn);
        }
        /// <summary>
        /// The prefab is resolved from the list field rather than from a parameter, so
        /// setupMonsterList must already have run; the chance value is stored as the entry's
        /// m_weight, with min level fixed at 1.
        /// </summary>
        private void AddMonsterToSpawner(SpawnArea spawnArea, string prefabName, int maxLevel, float chance)
        {
            SpawnArea.SpawnData spawnData = new SpawnArea.SpawnData();
            spawnData.m_maxLevel = maxLevel;
            spawnData.m_weight = chance;
            spawnData.m_minLevel = 1;
            spawnData.m_prefab = list.Find(x => x.name == prefabName);
            spawnArea.m_prefabs.Add(spawnData);
        }

        /// <summary>
        /// The chance argument is stored as m_weight; min and max give the stack size range.
        /// </summary>
        private DropTable.DropData prepareDrop(GameObject item, int min, int max, float chance)
        {
            return new DropTable.DropData { m_item = item, m_stackMin = min, m_stackMax = max, m_weight = chance };
        }

        /// <summary>
        /// Replaces a spawner's destruction loot. An existing DropOnDestroyed is reused or a new
        /// one added, and its drop list is cleared so only the entries below remain. Each
        /// destruction draws 1 to 3 drops; a name without a case ends with an empty drop list.
        /// </summary>
        private void CreateSpawnerDropList(GameObject gameObject)
        {
            DropOnDestroyed script = gameObject.GetComponent<DropOnDestroyed>();
            if (script == null)
            {
                script = gameObject.AddComponent<DropOnDestroyed>();
            }
            script.m_dropWhenDestroyed.m_dropMin = 1;
            script.m_dropWhenDestroyed.m_dropMax = 3;
            script.m_spawnYOffset = 0.5f;
            script.m_spawnYStep = 0.3f;
            script.m_dropWhenDestroyed.m_drops.Clear();
            switch (gameObject.name)
            {
                case "BonePileSpawner":
                    // Example: BoneFragments drops in stacks of 2 to 4 with weight 0.95, while
                    // BronzeScrap drops 1 to 2 with weight 0.15.
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "BoneFragments"), 2, 4, 0.95f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "TrophySkeleton"), 1, 2, 0.55f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "LeatherScraps"), 2, 4, 0.95f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "BronzeScrap"), 1, 2, 0.15f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "CopperScrap"), 1, 2, 0.15f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "SilverNecklace"), 1, 2, 0.35f));
                    break;
                case "Spawner_DraugrPile":
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "BoneFragments"), 2, 4, 0.25f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "Entrails"), 1, 2, 0.25f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "TrophyDraugr"), 1, 2, 0.25f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "TrophySkeleton"), 1, 2, 0.25f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "SilverNecklace"), 1, 2, 0.35f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "IronScrap"), 1, 2, 0.15f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "BronzeScrap"), 1, 2, 0.15f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "CopperScrap"), 1, 2, 0.15f));
                    break;
                case "Spawner_GreydwarfNest":
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "Wood"), 2, 4, 0.75f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "RoundLog"), 2, 4, 0.65f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "FineWood"), 2, 4, 0.55f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "Root"), 1, 2, 0.05f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "AncientSeed"), 1, 2, 0.85f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "Dandelion"), 2, 4, 0.35f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "Thistle"), 1, 3, 0.25f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "TrophyGreydwarf"), 1, 2, 0.65f));
                    script.m_dropWhenDestroyed.m_drops.Add(prepareDrop(FindItem(list, "TrophyGreydwarfShaman"), 1, 2, 0.55f));
                    break;
            }
        }

        /// <summary>
        /// Same lookup as the one-argument overload but over the list passed in; returns null after
        /// logging when nothing matches.
        /// </summary>
        private GameObject FindItem(List<GameObject> list, string name)
        {
            var item = list.Find(x => x.name == name);
            if (item != null)
            {
                return item;
            }
            else
            {
                Debug.LogWarning("LorvoRa: Item Not Found:" + name);
                return null;
            }
        }

        /// <summary>
        /// The spawner must carry both a Destructible and a SpawnArea. Its health and spawn
        /// settings are fixed first. The level raise and drop list run last, so they cover the
        /// entries setupSpawners added.
        /// </summary>
        private void changeSpawners(GameObject gameObject)
        {
            gameObject.GetComponent<Destructible>().m_health = 250f;
            SpawnArea script = gameObject.GetComponent<SpawnArea>();
            script.m_levelupChance = 25;
            script.m_triggerDistance = 25f;
            script.m_spawnIntervalSec = 6;
            script.m_spawnRadius = 6;
            script.m_nearRadius = 35f;
            script.m_farRadius = 1000f;
            script.m_maxNear = 6;
            script.m_maxTotal = 100;
            increaseMaxLevelofSpawns(script, 5);
            CreateSpawnerDropList(gameObject);
        }

        /// <summary>
        /// Sets every entry to exactly the given level, so one that started higher would be lowered
        /// as well.
        /// </summary>
        private void increaseMaxLevelofSpawns(SpawnArea spawner, int level)
        {
            foreach (SpawnArea.SpawnData data in spawner.m_prefabs)
            {
                data.m_maxLevel = level;
            }
        }
        /// <summary>
        /// Each local name is looked up in monsters and skipped when absent. Only names that also
        /// have a case in monsterChange are altered, so for example Stag is found but left as it
        /// is.
        /// </summary>
        private void changeMonsterDrops()
        {
            string[] names = new string[] {"Stag", "Hog", "StagGhost", "NeckBrute", "Goleming_bal", "Deer",
            "Eikthyr", "Bonemass", "gd_King", "Boar", "Skeleton_NoArcher", "Draugr", "Greydwarf_Elite", "Draugr_Elite", "Ulv",
            "Fenring", "Fenring_Cultist", "CrabForest", "CrabSea", "CrabStone", "Ashdrake", "Stormdrake", "Forsaken", "Penguin",
            "Goat", "DarkBat", "Bat", "Spectre", "Serpent", "Hatchling", "DvergerMage", "DvergerMageFire", "DvergerMageIce",
            "DvergerMageSupport", "Dverger", "Bloodling", "GiantCrow", "StoneGolem", "Tick", "SeekerBrute", "Seeker", "BlobLava",
            "Haugbui", "Kelpie", "DragonLord", "Herald", "Frostbjorn", "Yotun", "Varsvin", "Varsvin_Brute", "Varsvin_Hunter",
            "Shark_bal", "Disir", "Spectre", "Ell", "Hatchling", "AshboneGiant","Fox", "YotunWarrior", "MossGolem",
            "Jormund", "Moth", "Dragon", "Wraith"};
            foreach (string name in names)
            {
                // Find returns the first monster with that exact name, or null.
                GameObject gameObject = monsters.Find(x => x.name == name);
                if (gameObject != null)
                {
                    monsterChange(gameObject);
                }
            }
        }
        /// <summary>
        /// Health values replace the prefab's own, and loot entries are appended to the existing
        /// drops rather than replacing them.
        /// </summary>
        private void monsterChange(GameObject monster)
        {
            switch (monster.name)
            {
                case "Wraith":
                    editMonsterHealth(monster, 150);
                    // A defeated Wraith sets the killedWraith global key, replacing any key the
                    // prefab already set.
                    addGlobalKey(monster, "killedWraith");
                    // The Wraith drops pass multiplier false, so their amounts do not use the
                    // level multiplier.
                    addItemToLootTable(monster, "BoneFragments", 2, 4, 0.2f, false);
                    addItemToLootTable(monster, "Guck", 1, 1, 0.2f, false);
                    addItemToLootTable(monster, "Coins", 33, 66, 0.2f, false);
                    break;
                case "DvergerMage":
                case "DvergerMageFire":
                case "DvergerMageIce":
                case "DvergerMageSupport":
                case "Dverger":
                    // An amount range of 0 to 1 lets a successful roll still give no Ruby.
                    addItemToLootTable(monster, "Ruby", amountMin: 0, amountMax: 1, chance: 0.05f);
                    break;
                case "GoblinShaman":
                    break;
                case "Draugr_Elite":
                    addItemToLootTable(monster, "Ruby", amountMin: 0, amountMax: 1, chance: 0.05f);
                    editMonsterHealth(monster, 300);
                    break;
                case "Greydwarf_Elite":
                    editMonsterHealth(monster, 200);
                    break;
                case "Skeleton_NoArcher":
                    break;
                case "Draugr":
                    break;
                case "Eikthyr":
                    editMonsterHealth(monster, 800);
                    break;
                case "StoneGolem":
                    addItemToLootTable(monster, "CopperOre", amountMin: 1, amountMax: 1, chance: 0.15f);
                    addItemToLootTable(monster, "TinOre", amountMin: 1, amountMax: 1, chance: 0.20f);
                    addItemToLootTable(monster, "IronOre", amountMin: 1, amountMax: 1, chance: 0.1f);
                    addItemToLootTable(monster, "SilverOre", amountMin: 1, amountMax: 1, chance: 0.05f);
                    addItemToLootTable(monster, "Ruby", amountMin: 0, amountMax: 1, chance: 0.05f);
                    break;
                case "Tick":
                    addItemToLootTable(monster, "Bloodbag", amountMin: 1, amountMax: 1, chance: 0.15f);
                    break;
                case "Bonemass":
                    // Example: Bonemass ends with 6500 health plus three extra drop entries, each
                    // at chance 0.2.
                    editMonsterHealth(monster, 6500);
                    addItemToLootTable(monster, "BoneFragments", amountMin: 5, amountMax: 20, chance: 0.2f);
                    addItemToLootTable(monster, "Ooze", amountMin: 3, amountMax: 6, chance: 0.2f);
                    addItemToLootTable(monster, "Guck", amountMin: 3, amountMax: 6, chance: 0.2f);
                    break;
            }
        }

        /// <summary>
        /// Resolves against the list field; the warning text differs from the two-argument
        /// FindItem.
        /// </summary>
        private GameObject FindItem(string name)
        {
            GameObject item = list.Find(x => x.name == name);
            if (item == null)
            {
                Debug.LogWarning("Item Not Found - " + name);
                return null;
            }
            return item;
        }
        /// <summary>
        /// Arrays have fixed length, so the default items are copied into a list, the new item
        /// appended, and the array rebuilt.
        /// </summary>
        private void addAttack(GameObject gameObject, string name)
        {
            var humanoid = gameObject.GetComponent<Humanoid>();
            List<GameObject> list = new();
            list.AddRange(humanoid.m_defaultItems);
            list.Add(FindItem(name));
            humanoid.m_defaultItems = list.ToArray();
        }

        /// <summary>
        /// Replaces any defeat key already on the Humanoid.
        /// </summary>
        private void addGlobalKey(GameObject monster, string key)
        {
            var humanoid = monster.GetComponent<Humanoid>();
            humanoid.m_defeatSetGlobalKey = key;
        }

        /// <summary>
        /// The CharacterDrop is created before the item result is checked, so a monster can gain an
        /// empty CharacterDrop when the item name is not found. By default the level multiplier is
        /// on and drops are not limited to one per player.
        /// </summary>
        private void addItemToLootTable(GameObject monster, string itemName, int amountMin, int amountMax, float chance, bool multiplier = true, bool perPlayer = false)
        {
            CharacterDrop characterDrop = monster.GetComponent<CharacterDrop>();
            var item = FindItem(itemName);
            if (characterDrop == null)
            {
                characterDrop = monster.AddComponent<CharacterDrop>();
            }
            if (item != null)
            {
                CharacterDrop.Drop drop = new CharacterDrop.Drop();
                drop.m_amountMin = amountMin;
                drop.m_amountMax = amountMax;
                drop.m_chance = chance;
                drop.m_levelMultiplier = multiplier;
                drop.m_prefab = item;
                drop.m_onePerPlayer = perPlayer;
                characterDrop.m_drops.Add(drop);
            }
        }



    }
}
