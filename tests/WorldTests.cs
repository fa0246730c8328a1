/*
 * Checks the world the plugin set up through the shared fixture: entries added to ObjectDB,
 * prefabs and variants registered in ZNetScene, spirit damage modifiers by faction, building
 * pieces by material, deer antler visuals by level, a one-time change to the player on respawn,
 * and the level cap on drop rolls. Two tests run Awake or CopyOtherDB again to see that repeated
 * setup adds nothing twice and that a copied database is filled. Tests that change shared objects
 * put them back for the rest of the collection.
 */
using System.Linq;
using System.Reflection;
using LorvoRa.Example;
using LorvoRa.Monsters;
using UnityEngine;
using Xunit;

namespace LorvoRa.Tests
{
    [Collection("world")]
    public class WorldTests
    {
        /// <summary>
        /// Reads the damages from the item prefab's shared data.
        /// </summary>
        private static HitData.DamageTypes Damages(string item)
        {
            return ObjectDB.instance.GetItemPrefab(item).GetComponent<ItemDrop>().m_itemData.m_shared.m_damages;
        }

        [Fact]
        public void ItemDatabaseGetsTheModsEntries()
        {
            var database = ObjectDB.instance;
            var loader = Launch.modResourceLoader;

            // The Spirit status effect gets the mod's burn icon.
            Assert.Same(loader.spiritBurnIcon, database.m_StatusEffects.Find(x => x.name == "Spirit").m_icon);
            Assert.Equal(25f, Damages("draugr_sword").m_spirit);
            Assert.Equal(20f, Damages("skeleton_mace").m_spirit);
            Assert.Equal(20f, Damages("skeleton_mace").m_blunt);
            Assert.Equal(10f, Damages("Ghost_attack").m_spirit);
            Assert.All(loader.statusEffects, effect => Assert.Contains(effect, database.m_StatusEffects));
            // Each attack and visual prefab is registered under its own name as the very same
            // object.
            Assert.All(loader.attackList.Concat(loader.visualList), item => Assert.Same(item, database.GetItemPrefab(item.name)));
        }

        [Fact]
        public void AnEmptyDatabaseIsLeftAloneAndACopiedOneIsFilled()
        {
            var world = ObjectDB.instance;
            var holder = new GameObject("copied database");
            try
            {
                // A new ObjectDB on an active object awakes empty, and the patched Awake leaves it
                // that way.
                var empty = holder.AddComponent<ObjectDB>();
                Assert.Empty(empty.m_items);
                Assert.Empty(empty.m_StatusEffects);

                var vanilla = new GameObject("vanilla database");
                // The source is built inactive, so its own Awake does not run.
                vanilla.SetActive(false);
                var source = vanilla.AddComponent<ObjectDB>();
                source.m_items.Add(Host.Prefab("Amber"));
                source.m_recipes.Add(world.m_recipes[0]);
                var spirit = ScriptableObject.CreateInstance<StatusEffect>();
                spirit.name = "Spirit";
                source.m_StatusEffects.Add(spirit);

                // The patched copy sets the icon on the source's Spirit effect and adds the mod's
                // items and effects to the new database.
                empty.CopyOtherDB(source);

                Assert.Same(Launch.modResourceLoader.spiritBurnIcon, spirit.m_icon);
                Assert.NotNull(empty.GetItemPrefab("fireball_bal"));
                Assert.Contains(empty.m_StatusEffects, x => x.name == "Crushed");
                Object.Destroy(vanilla);
            }
            finally
            {
                // The new ObjectDB may have taken the static instance, so the world's database is
                // put back.
                ObjectDB.m_instance = world;
                Object.Destroy(holder);
            }
        }

        [Fact]
        public void ZNetSceneAwakeSetsUpTheWorldsPrefabs()
        {
            var prefabs = ZNetScene.instance.m_prefabs;
            // ZNetScene holds 236 variant prefabs, and fireball_bal is registered only once.
            Assert.Equal(236, prefabs.Count(p => p.name.Contains("_Variant_")));
            Assert.Single(prefabs, p => p.name == "fireball_bal");

            // Variant names join the base prefab and a set name; this one's display name is Rancid
            // Bonebreaker.
            var bonebreaker = Host.Prefab("Skeleton_Poison_Variant_Bonebreaker").GetComponent<Humanoid>();
            Assert.Equal("Rancid Bonebreaker", bonebreaker.m_name);
            Assert.Equal(3f, bonebreaker.GetComponentInChildren<Animator>().GetFloat("weaponStance"));
            // Each set gives the variant's animator its own weaponStance; a variant has no
            // randomizer, since its set is fixed.
            Assert.Equal(new[] { 3f, 2f, 1f, 5f }, new[] { "Splasher", "Blackblade", "Reaver", "Cutthroat" }
                .Select(set => Host.Prefab("Skeleton_Poison_Variant_" + set).GetComponentInChildren<Animator>().GetFloat("weaponStance")));
            Assert.Null(bonebreaker.GetComponent<HumanoidRandomizer>());

            var skeleton = Host.Prefab("Skeleton").GetComponent<Humanoid>();
            // The base Skeleton has no default items, punches with attack_punch_bal when unarmed,
            // and picks from 50 sets.
            Assert.Empty(skeleton.m_defaultItems);
            Assert.Equal("attack_punch_bal", skeleton.m_unarmedWeapon.name);
            Assert.Equal(50, skeleton.GetComponent<HumanoidRandomizer>().itemSets.Count);
            Assert.Equal(6, skeleton.GetComponentInChildren<LevelEffects>().m_levelSetups.Count);
            Assert.Equal(9, VariantTypeCheck.itemSetsDraugrRanged.Count);

            var draugr = Host.Prefab("Draugr").GetComponent<VisEquipment>();
            Assert.Equal("LeftHand_Attach", draugr.m_leftHand.name);
            Assert.Equal("RightHand_Attach", draugr.m_rightHand.name);

            // The level shield effect gets exactly one prefab each for break, hit and start.
            var shield = (SE_LevelShield)ObjectDB.instance.m_StatusEffects.Find(x => x.name == "SE_LevelShield");
            Assert.Equal("fx_GoblinShieldBreak", Assert.Single(shield.m_breakEffects.m_effectPrefabs).m_prefab.name);
            Assert.Equal("fx_GoblinShieldHit", Assert.Single(shield.m_hitEffects.m_effectPrefabs).m_prefab.name);
            Assert.Equal("vfx_GoblinShield", Assert.Single(shield.m_startEffects.m_effectPrefabs).m_prefab.name);

            Assert.Equal(300f, Host.Prefab("Draugr_Elite").GetComponent<Humanoid>().m_health);
            Assert.Contains(Host.Prefab("Draugr_Elite").GetComponent<CharacterDrop>().m_drops, d => d.m_prefab.name == "Ruby");

            var spawner = Host.Prefab("BonePileSpawner");
            var spawns = spawner.GetComponent<SpawnArea>().m_prefabs;
            // The bone pile spawns three kinds, each up to level 5.
            Assert.Equal(new[] { "Skeleton", "Skeleton_Poison", "Ghost" }, spawns.Select(s => s.m_prefab.name));
            Assert.All(spawns, s => Assert.Equal(5, s.m_maxLevel));
            Assert.Equal(250f, spawner.GetComponent<Destructible>().m_health);
            Assert.Equal(6, spawner.GetComponent<DropOnDestroyed>().m_dropWhenDestroyed.m_drops.Count);

            var goblin = Host.Prefab("Goblin").GetComponent<HumanoidExtend>();
            Assert.True(goblin.canSteal);
            // Only some prefabs get HumanoidExtend: a goblin has it and can steal, a wolf has
            // none.
            Assert.Null(Host.Prefab("Wolf").GetComponent<HumanoidExtend>());
        }

        [Fact]
        public void ThreeGeneratedDeerLevelsEnableTheBaseThenTheLevelTwoThenTheLevelThreeAntlers()
        {
            var deer = new GameObject("Deer");
            deer.SetActive(false);
            var visual = new GameObject("Visual");
            visual.transform.SetParent(deer.transform);
            var antlers = new[] { "Antler1", "Antler2", "Antler3" }.Select(name => new GameObject(name)).ToArray();
            foreach (var antler in antlers)
            {
                antler.transform.SetParent(visual.transform);
            }

            var effects = visual.AddComponent<LevelEffects>();
            effects.m_character = deer.AddComponent<Humanoid>();
            // The three setups enable Antler2, Antler3, Antler3; CreateVisuals is expected to add
            // three more after them that enable Antler1, Antler2 and Antler3 in order, so Skip(3)
            // reads only the added ones.
            effects.m_levelSetups = new[] { antlers[1], antlers[2], antlers[2] }.Select(a => new LevelEffects.LevelSetup { m_enableObject = a }).ToList();

            new LevelEffectGenerator().CreateVisuals(effects);

            Assert.Equal(antlers, effects.m_levelSetups.Skip(3).Select(setup => setup.m_enableObject));
            Object.Destroy(deer);
        }

        [Fact]
        public void ASecondZNetSceneAwakeAddsNothing()
        {
            var count = ZNetScene.instance.m_prefabs.Count;

            // Awake is not public, so it is called through reflection to run the patched Awake a
            // second time.
            typeof(ZNetScene).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ZNetScene.instance, null);

            Assert.Equal(count, ZNetScene.instance.m_prefabs.Count);
            // The second run adds no prefabs and no second HumanoidExtend to the goblin.
            Assert.Single(Host.Prefab("Goblin").GetComponents<HumanoidExtend>());
        }

        [Fact]
        public void SpiritModifiersFollowTheFaction()
        {
            HitData.DamageModifier Spirit(string name)
            {
                return Host.Prefab(name).GetComponent<Humanoid>().m_damageModifiers.m_spirit;
            }

            Assert.Equal(HitData.DamageModifier.Weak, Spirit("Skeleton"));
            Assert.Equal(HitData.DamageModifier.Weak, Spirit("Surtling"));
            Assert.Equal(HitData.DamageModifier.Resistant, Spirit("Greydwarf"));
            Assert.Equal(HitData.DamageModifier.VeryResistant, Spirit("Serpent"));
            Assert.Equal(HitData.DamageModifier.VeryResistant, Spirit("Wolf"));
            Assert.Equal(HitData.DamageModifier.Normal, Spirit("Goblin"));

            var skeleton = Host.Spawn("Skeleton", new Vector3(60f, 0f, 0f)).GetComponent<Character>();
            skeleton.Damage(new HitData { m_damage = { m_spirit = 10f } });
            // 10 spirit damage on a Weak skeleton costs 15 health, 1.5 times the damage.
            Assert.Equal(skeleton.GetMaxHealth() - 15f, skeleton.GetHealth());
            Object.Destroy(skeleton.gameObject);
        }

        [Fact]
        public void PiecesGetModifiersByMaterialAndOnlyDoorsAndStationsBecomeTargets()
        {
            var door = Host.Prefab("wood_door");
            var wood = door.GetComponent<WearNTear>().m_damages;
            // The wood door is a primary target; the stone wall is not and takes chop, pickaxe and
            // fire differently.
            Assert.True(door.GetComponent<Piece>().m_primaryTarget);
            Assert.Equal(new[] { HitData.DamageModifier.VeryWeak, HitData.DamageModifier.Normal, HitData.DamageModifier.VeryWeak },
                new[] { wood.m_chop, wood.m_pickaxe, wood.m_fire });

            var wall = Host.Prefab("stone_wall_1x1");
            var stone = wall.GetComponent<WearNTear>().m_damages;
            Assert.False(wall.GetComponent<Piece>().m_primaryTarget);
            Assert.Equal(new[] { HitData.DamageModifier.Resistant, HitData.DamageModifier.VeryWeak, HitData.DamageModifier.VeryResistant },
                new[] { stone.m_chop, stone.m_pickaxe, stone.m_fire });

            // Pieces are built under an inactive root so none of them awakes before
            // changePieceTargeting sets them up.
            var root = new GameObject("pieces");
            root.SetActive(false);
            GameObject Piece(string name, WearNTear.MaterialType material)
            {
                var piece = new GameObject(name);
                piece.transform.SetParent(root.transform);
                piece.AddComponent<Piece>();
                piece.AddComponent<WearNTear>().m_materialType = material;
                return piece;
            }

            var station = Piece("forge", WearNTear.MaterialType.Iron);
            station.AddComponent<CraftingStation>();
            var chest = Piece("chest", WearNTear.MaterialType.HardWood);
            chest.AddComponent<Container>();
            Launch.pieceTargeting.changePieceTargeting(new[] { station, chest }.ToList());

            // A crafting station becomes a target while a container does not; iron and hard wood
            // each get their own chop, pickaxe and fire modifiers.
            Assert.True(station.GetComponent<Piece>().m_primaryTarget);
            Assert.False(chest.GetComponent<Piece>().m_primaryTarget);
            var iron = station.GetComponent<WearNTear>().m_damages;
            var hardWood = chest.GetComponent<WearNTear>().m_damages;
            Assert.Equal(new[] { HitData.DamageModifier.VeryResistant, HitData.DamageModifier.Weak, HitData.DamageModifier.Normal },
                new[] { iron.m_chop, iron.m_pickaxe, iron.m_fire });
            Assert.Equal(new[] { HitData.DamageModifier.Weak, HitData.DamageModifier.Resistant, HitData.DamageModifier.Weak },
                new[] { hardWood.m_chop, hardWood.m_pickaxe, hardWood.m_fire });
            Object.Destroy(root);
        }

        [Fact]
        public void TheFirstRespawnMakesThePlayersSpiritNormalOnce()
        {
            var player = Host.Prefab("Player").GetComponent<Player>();

            // The first respawn sets the player prefab's spirit to Normal; after it is set to
            // Weak, a second respawn leaves it alone.
            Game.instance.RequestRespawn(0f);
            Assert.Equal(HitData.DamageModifier.Normal, player.m_damageModifiers.m_spirit);

            player.m_damageModifiers.m_spirit = HitData.DamageModifier.Weak;
            Game.instance.RequestRespawn(0f);
            Assert.Equal(HitData.DamageModifier.Weak, player.m_damageModifiers.m_spirit);
            // Puts Normal back for the tests that follow.
            player.m_damageModifiers.m_spirit = HitData.DamageModifier.Normal;
        }

        [Fact]
        public void DropsAreRolledAtMostAtLevelFour()
        {
            var skeleton = Host.Spawn("Skeleton", new Vector3(50f, 0f, 0f)).GetComponent<CharacterDrop>();
            skeleton.m_character.SetLevel(6);

            // At level 6 the drop is rolled as at level 4: one BoneFragments entry with count 4,
            // and the character's level is left at 4.
            var drop = Assert.Single(skeleton.GenerateDropList());

            Assert.Equal("BoneFragments", drop.Key.name);
            Assert.Equal(4, drop.Value);
            Assert.Equal(4, skeleton.m_character.GetLevel());

            skeleton.m_character.SetLevel(3);
            // Below the cap the level is used unchanged.
            Assert.Equal(3, Assert.Single(skeleton.GenerateDropList()).Value);
            Assert.Equal(3, skeleton.m_character.GetLevel());
            Object.Destroy(skeleton.gameObject);
        }
    }
}
