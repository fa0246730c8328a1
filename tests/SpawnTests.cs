/*
 * Spawns monsters in the shared world and checks how the plugin changes them: stars on enemy HUDs,
 * item sets picked by the randomizer and kept in the ZDO, goblin armour by level, growth toward
 * level-ups, experience from kills, stealing, taming, door use and healing from food. Helpers
 * place each spawn on its own spot along the x axis, or build an inactive prefab copy so a test
 * can set fields before its Awake runs. Time is advanced in whole seconds so that updates that
 * depend on elapsed time run. Tests remove the HUDs and dropped items they create.
 */
using System.Collections.Generic;
using System.Linq;
using LorvoRa.Example;
using UnityEngine;
using Xunit;

namespace LorvoRa.Tests
{
    [Collection("world")]
    public class SpawnTests
    {
        /// <summary>
        /// Shared by all tests and never reset, so each spawn in a run lands further along x than
        /// the last; the first spawn is at 120, the next at 140, clear of the fixed positions 50
        /// and 60 used in WorldTests.
        /// </summary>
        private static float nextX = 100f;

        /// <summary>
        /// Spawns apart from every other spawn, so no contact or kill reaches another test's
        /// monsters.
        /// </summary>
        private static GameObject Spawn(string name)
        {
            nextX += 20f;
            return Host.Spawn(name, new Vector3(nextX, 0f, 0f));
        }

        /// <summary>
        /// Spawns the prefab dormant, lets the test set it up as a saved object would be, then
        /// wakes it.
        /// </summary>
        private static GameObject SpawnPrepared(string name, System.Action<GameObject> prepare)
        {
            // An inactive parent keeps the new instance inactive in the hierarchy, so its Awake
            // does not run during Instantiate.
            var dormant = new GameObject("dormant");
            dormant.SetActive(false);
            var spawned = Object.Instantiate(Host.Prefab(name), dormant.transform);
            // The callback sees the object before Awake, as a loaded saved object would be, for
            // example with a ZDO already set.
            prepare(spawned);
            // Unparenting makes the object active in the hierarchy, so Awake now runs with the
            // prepared values; the empty parent is then destroyed.
            spawned.transform.SetParent(null);
            Object.Destroy(dormant);
            return spawned;
        }

        private static EnemyHud.HudData ShowHud(Character character)
        {
            // ShowHud adds an entry to m_huds keyed by the character, which is read back for its
            // GUI.
            Host.Hud.ShowHud(character);
            return Host.Hud.m_huds[character];
        }

        private static void CloseHuds()
        {
            // Each HUD's GUI is destroyed and the dictionary emptied, so later UpdateHuds calls
            // find no entries left over from this test.
            foreach (var hud in Host.Hud.m_huds.Values)
            {
                Object.Destroy(hud.m_gui);
            }

            Host.Hud.m_huds.Clear();
        }

        [Fact]
        public void ShownHudsOfHighLevelsAndBossesGetTheirStars()
        {
            // A level 5 normal character and a level 3 boss: each HUD should light only the star
            // for its own level.
            var skeleton = Spawn("Skeleton").GetComponent<Character>();
            skeleton.SetLevel(5);
            var boss = Spawn("Wolf").GetComponent<Character>();
            boss.m_boss = true;
            boss.SetLevel(3);
            var hud = ShowHud(skeleton);
            var bossHud = ShowHud(boss);

            // One pass of the patched UpdateHuds sets which stars are on.
            Host.Hud.UpdateHuds(null, 0.1f);

            // The star is a child named level_5 under the HUD's GUI, placed at the position of the
            // HUD's level-two marker.
            var star = hud.m_gui.transform.Find("level_5");
            Assert.True(star.gameObject.activeSelf);
            Assert.Equal(hud.m_level2.localPosition, star.localPosition);
            // level_4 also sits under the same GUI but stays off; only the matching star is
            // active.
            Assert.False(hud.m_gui.transform.Find("level_4").gameObject.activeSelf);
            // Bosses use the separate _boss stars.
            Assert.True(bossHud.m_gui.transform.Find("level_3_boss").gameObject.activeSelf);
            Assert.False(bossHud.m_gui.transform.Find("level_2_boss").gameObject.activeSelf);
            CloseHuds();
        }

        [Fact]
        public void AHiddenHudOrALowLevelTurnsOnNoStar()
        {
            var hidden = Spawn("Skeleton").GetComponent<Character>();
            hidden.SetLevel(6);
            var low = Spawn("Skeleton").GetComponent<Character>();
            low.SetLevel(3);
            var hiddenHud = ShowHud(hidden);
            var lowHud = ShowHud(low);
            // A hover timer past the show duration makes this HUD count as hidden, so none of its
            // stars turn on.
            hiddenHud.m_hoverTimer = Host.Hud.m_hoverShowDuration + 1f;

            Host.Hud.UpdateHuds(null, 0.1f);

            // The level 3 HUD gets no star either, since the normal stars run from level_4 to
            // level_7.
            foreach (var hud in new[] { hiddenHud, lowHud })
            {
                Assert.All(new[] { "level_4", "level_5", "level_6", "level_7" },
                    star => Assert.False(hud.m_gui.transform.Find(star).gameObject.activeSelf));
            }

            CloseHuds();
        }

        [Fact]
        public void ASpawnedBaseMonsterTakesOneOfItsSetsAndKeepsItInTheZdo()
        {
            var skeleton = Spawn("Skeleton");
            var humanoid = skeleton.GetComponent<Humanoid>();
            var zdo = skeleton.GetComponent<ZNetView>().GetZDO();

            // The chosen set name and an active flag are stored in the ZDO; the next test shows
            // that a ZDO already holding a name keeps it.
            var set = zdo.GetString("humanoidRandomizerSetName");
            Assert.True(zdo.GetBool("humanoidRandomizerActive"));
            Assert.Contains(set, Host.Prefab("Skeleton").GetComponent<HumanoidRandomizer>().itemSets.Select(s => s.m_name));
            // m_randomSets is narrowed to the chosen set, and the display name becomes the base
            // name, a space and the set name.
            Assert.Equal(set, Assert.Single(humanoid.m_randomSets).m_name);
            Assert.Equal("Skeleton " + set, humanoid.m_name);
        }

        [Fact]
        public void ASetAlreadyNamedInTheZdoIsKept()
        {
            // The ZDO is set before Awake, so the randomizer finds Bonebreaker already chosen and
            // uses it instead of picking.
            var skeleton = SpawnPrepared("Skeleton", spawned =>
            {
                var zdo = new ZDO();
                zdo.Set("humanoidRandomizerActive", true);
                zdo.Set("humanoidRandomizerSetName", "Bonebreaker");
                spawned.GetComponent<ZNetView>().m_zdo = zdo;
            });
            var humanoid = skeleton.GetComponent<Humanoid>();

            Assert.Equal("Skeleton Bonebreaker", humanoid.m_name);
            // The animator's weaponStance is set from the chosen set; Bonebreaker gives 3, as on
            // its variant prefab in WorldTests.
            Assert.Equal(3f, humanoid.m_animator.GetFloat("weaponStance"));
            Assert.Equal("Bonebreaker", skeleton.GetComponent<HumanoidRandomizer>().m_itemSetName);
        }

        [Fact]
        public void HigherWeightsArePickedMoreOften()
        {
            // A fixed seed makes the 120 picks repeatable, so the frequency comparison cannot fail
            // by chance.
            Random.InitState(7);
            var picks = new List<string>();
            for (var i = 0; i < 120; i++)
            {
                var shaman = Spawn("GoblinShaman");
                picks.Add(shaman.GetComponent<HumanoidRandomizer>().m_itemSetName);
                Object.Destroy(shaman);
            }

            // Cultist must come up more often than Mage, and every pick must be one of the six
            // shaman sets.
            Assert.True(picks.Count(p => p == "Cultist") > picks.Count(p => p == "Mage"));
            Assert.All(picks, p => Assert.Contains(p, new[] { "Pyromancer", "Cryomancer", "Thundercaller", "Venomancer", "Cultist", "Mage" }));
        }

        [Fact]
        public void OnlyTheNineBaseNamesAreRandomized()
        {
            GameObject renamed = null;
            // Names are set before Awake: a suffix such as _Big is refused with a log line, while
            // the " (1)" suffix on Draugr (1) is still accepted.
            var log = Log.Of(() => renamed = SpawnPrepared("Skeleton", spawned => spawned.name = "Skeleton_Big"));
            var numbered = SpawnPrepared("Draugr", spawned => spawned.name = "Draugr (1)");

            Assert.Contains("I should not  be randomized: Skeleton_Big", log);
            // A refused monster gets no active flag and keeps its plain name.
            Assert.False(renamed.GetComponent<ZNetView>().GetZDO().GetBool("humanoidRandomizerActive"));
            Assert.Equal("Skeleton", renamed.GetComponent<Humanoid>().m_name);
            Assert.True(numbered.GetComponent<ZNetView>().GetZDO().GetBool("humanoidRandomizerActive"));
        }

        [Fact]
        public void GoblinsGetArmourByLevelWithoutChangingTheirSharedSet()
        {
            // Builds a Guardian goblin at the given level with an empty set list, then returns the
            // names of the non-null items in its first random set.
            string[] Items(int level)
            {
                var goblin = SpawnPrepared("Goblin", spawned =>
                {
                    spawned.GetComponent<Humanoid>().m_level = level;
                    // With itemSets empty, any armour present comes from the level-based step
                    // rather than from picking a set.
                    spawned.GetComponent<HumanoidRandomizer>().itemSets = new List<Humanoid.ItemSet>();
                    var zdo = new ZDO();
                    zdo.Set("humanoidRandomizerActive", true);
                    zdo.Set("humanoidRandomizerSetName", "Guardian");
                    spawned.GetComponent<ZNetView>().m_zdo = zdo;
                });
                return goblin.GetComponent<Humanoid>().m_randomSets[0].m_items.Where(i => i != null).Select(i => i.name).ToArray();
            }

            var armour = new[] { "GoblinArmband", "GoblinLegband", "GoblinHelmet", "GoblinShoulders" };
            // Level 5 gets all four pieces, level 1 none and level 3 only the armband and legband;
            // getting none at level 1 right after level 5 shows the armour was not added to a set
            // shared between goblins. Intersect keeps the order of Items, so the order of the
            // pieces is checked too.
            Assert.Equal(armour, Items(5).Intersect(armour));
            Assert.Empty(Items(1).Intersect(armour));
            Assert.Equal(new[] { "GoblinArmband", "GoblinLegband" }, Items(3).Intersect(armour));
        }

        [Fact]
        public void VariantsWaitTwoAndAHalfSecondsBetweenAttacks()
        {
            // The variant is set to 2.5 seconds; an ordinary Wolf keeps its prefab's interval.
            Assert.Equal(2.5f, Spawn("Draugr_Variant_Guardian").GetComponent<MonsterAI>().m_minAttackInterval);
            Assert.Equal(Host.Prefab("Wolf").GetComponent<MonsterAI>().m_minAttackInterval, Spawn("Wolf").GetComponent<MonsterAI>().m_minAttackInterval);
        }

        [Fact]
        public void AMonsterLevelsUpAsGrowthAccrues()
        {
            var goblin = Spawn("Goblin");
            var extend = goblin.GetComponent<HumanoidExtend>();
            var humanoid = goblin.GetComponent<Humanoid>();
            // A named effect object lets its spawned copy be found as vfx_test_levelup(Clone).
            var effect = new GameObject("vfx_test_levelup");
            extend.levelUpEffect = effect;
            // Health below the maximum shows that the level-up refills it.
            humanoid.SetHealth(10f);
            var cost = extend.growthToLevel;
            // Growth is one level's cost plus 498; after a second the level is 2 and 499 growth
            // remains, one more than cost + 498 minus cost.
            extend.currentGrowth = cost + 498;

            Time.StandInAdvance(1f);

            Assert.Equal(2, humanoid.GetLevel());
            Assert.Equal(humanoid.GetMaxHealth(), humanoid.GetHealth());
            Assert.Equal(499, extend.currentGrowth);
            Assert.NotNull(GameObject.Find("vfx_test_levelup(Clone)"));
            Object.Destroy(GameObject.Find("vfx_test_levelup(Clone)"));
            Object.Destroy(effect);

            // The cost of the next level grows with level: cost at level 1, 2 × cost at level 2, 3
            // × cost at level 3.
            Assert.Equal(2 * cost, extend.growthToLevel);
            extend.currentGrowth = 2 * cost;
            Time.StandInAdvance(1f);
            Assert.Equal(3, humanoid.GetLevel());
            Assert.Equal(3 * cost, extend.growthToLevel);

            // A goblin made a boss before Awake still has 0 growth after a second, so bosses do
            // not accrue growth.
            var boss = SpawnPrepared("Goblin", spawned => spawned.GetComponent<Humanoid>().m_boss = true).GetComponent<HumanoidExtend>();
            Time.StandInAdvance(1f);
            Assert.Equal(0, boss.currentGrowth);
        }

        [Fact]
        public void KillsGiveExperienceOnlyAcrossFactions()
        {
            var goblin = Spawn("Goblin");
            var position = goblin.transform.position;
            var skeleton = Host.Spawn("Skeleton", position + new Vector3(1f, 0f, 0f));
            var archer = Host.Spawn("GoblinArcher", position + new Vector3(0f, 0f, 1f));
            var extend = goblin.GetComponent<HumanoidExtend>();
            var growth = extend.currentGrowth;

            // Killing the archer, a fellow goblin, leaves growth unchanged.
            archer.GetComponent<Character>().Damage(new HitData { m_damage = { m_blunt = 1000f } });
            Assert.Equal(growth, extend.currentGrowth);

            skeleton.GetComponent<Character>().Damage(new HitData { m_damage = { m_blunt = 1000f } });
            // Killing the skeleton, of another faction and within reach, adds 500.
            Assert.Equal(growth + 500, extend.currentGrowth);
        }

        private static ItemDrop.ItemData Carried(string name, bool equipped)
        {
            var data = Host.Prefab(name).GetComponent<ItemDrop>().m_itemData.Clone();
            data.m_equipped = equipped;
            return data;
        }

        private static void TouchUntilStolen(GameObject thief, Player player, int count)
        {
            // Each touch steals only by chance, so collisions are sent until the item count
            // changes, at most 200 times.
            for (var i = 0; i < 200 && player.GetInventory().GetAllItems().Count == count; i++)
            {
                // SendMessage calls the thief's OnCollisionEnter as if the player had touched it.
                thief.SendMessage("OnCollisionEnter", new Collision(player.gameObject));
            }
        }

        [Fact]
        public void AThiefStealsAnUnequippedItemAndDropsItOnDeath()
        {
            var goblin = Spawn("Goblin");
            var player = Host.Spawn("Player", goblin.transform.position).GetComponent<Player>();
            var sword = Carried("draugr_sword", false);
            var helmet = Carried("GoblinHelmet", true);
            var amber = Carried("Amber", false);
            amber.m_stack = 3;
            foreach (var item in new[] { sword, helmet, amber })
            {
                player.GetInventory().AddItem(item);
            }

            var extend = goblin.GetComponent<HumanoidExtend>();
            // With a chance of 0, all 200 touches leave the three items in place.
            extend.chanceToSteal = 0;
            TouchUntilStolen(goblin, player, 3);
            Assert.Equal(3, player.GetInventory().GetAllItems().Count);
            // At 25 a theft happens within the loop, and the expected result is that the amber
            // stack is taken while the sword and the equipped helmet stay.
            extend.chanceToSteal = 25;
            TouchUntilStolen(goblin, player, 3);

            Assert.Equal(new[] { sword, helmet }, player.GetInventory().GetAllItems());
            Assert.Equal("$item_amber was stolen!", player.m_lastMessage);
            // The whole stack of 3 is taken, and the thief holds an ItemData object other than the
            // player's.
            Assert.Equal(3, extend.stolenItem.m_stack);
            Assert.NotSame(amber, extend.stolenItem);

            // On death the stolen stack drops where the thief stands.
            goblin.GetComponent<Character>().Damage(new HitData { m_damage = { m_blunt = 1000f } });
            var dropped = GameObject.Find("Amber(Clone)");
            Assert.Equal(3, dropped.GetComponent<ItemDrop>().m_itemData.m_stack);
            Assert.Equal(goblin.transform.position, dropped.transform.position);
            Object.Destroy(dropped);

            var receiver = Spawn("Goblin");
            // The Steal RPC also gives a thief an item by prefab name and count, here 2 Amber,
            // which it drops when killed.
            receiver.GetComponent<ZNetView>().InvokeRPC("Steal", "Amber", 2);
            receiver.GetComponent<Character>().Damage(new HitData { m_damage = { m_blunt = 1000f } });
            dropped = GameObject.Find("Amber(Clone)");
            Assert.Equal(2, dropped.GetComponent<ItemDrop>().m_itemData.m_stack);
            Object.Destroy(dropped);
        }

        [Fact]
        public void AnEquippedTorchIsStolenToo()
        {
            var goblin = Spawn("Goblin");
            var player = Host.Spawn("Player", goblin.transform.position).GetComponent<Player>();
            player.GetInventory().AddItem(Carried("draugr_sword", true));
            player.GetInventory().AddItem(Carried("Torch", true));

            // Both items are equipped, yet the torch is the one taken while the sword stays.
            TouchUntilStolen(goblin, player, 2);

            Assert.Equal("draugr_sword", Assert.Single(player.GetInventory().GetAllItems()).m_dropPrefab.name);
        }

        [Fact]
        public void ATamedMonsterLosesItsTriggerAndAResetSetsLevelOne()
        {
            // A level of 3 set before Awake makes growthToLevel start at 3 × the prefab's cost.
            var goblin = SpawnPrepared("Goblin", spawned => spawned.GetComponent<Humanoid>().m_level = 3);
            var extend = goblin.GetComponent<HumanoidExtend>();
            var humanoid = goblin.GetComponent<Humanoid>();
            var cost = Host.Prefab("Goblin").GetComponent<HumanoidExtend>().growthToLevel;
            Assert.Equal(3 * cost, extend.growthToLevel);
            // The next update resets the level to 1, clears the flag and sets the cost back to a
            // single cost.
            extend.toggleReset = true;

            Time.StandInAdvance(1f);

            Assert.Equal(1, humanoid.GetLevel());
            Assert.False(extend.toggleReset);
            Assert.Equal(cost, extend.growthToLevel);
            // Growth equal to the cost is enough to level up from 1 to 2.
            extend.currentGrowth = cost;
            Time.StandInAdvance(1f);
            Assert.Equal(2, humanoid.GetLevel());

            Assert.NotNull(goblin.GetComponent<SphereCollider>());
            // Within a second of being tamed, the monster's SphereCollider is removed.
            humanoid.m_tamed = true;
            Time.StandInAdvance(1f);
            Assert.Null(goblin.GetComponent<SphereCollider>());
        }

        [Fact]
        public void AMonsterUsesADoorThroughItsRpc()
        {
            var goblin = Spawn("Goblin");
            // Spawns a door 2 units ahead in z, uses it from a point before or behind the goblin,
            // and returns the door's saved state.
            int StateAfterUse(float characterZ)
            {
                var door = Host.Spawn("wood_door", goblin.transform.position + new Vector3(0f, 0f, 2f)).GetComponent<Door>();
                var character = new GameObject("door user");
                character.transform.position = goblin.transform.position + new Vector3(0f, 0f, characterZ);
                goblin.GetComponent<HumanoidExtend>().CustomDoorInteract(character.transform, door);
                var state = door.m_nview.GetZDO().GetInt("state");
                Object.Destroy(character);
                Object.Destroy(door.gameObject);
                return state;
            }

            // A user at z −1 sets state 1 and one at z +1 sets −1, so the direction the door opens
            // depends on the user's side.
            Assert.Equal(1, StateAfterUse(-1f));
            Assert.Equal(-1, StateAfterUse(1f));
        }

        [Fact]
        public void AHungryMonsterHealsByAFifthOncePerHungerPeriod()
        {
            // The monster is built while inactive, so all its components exist before any of them
            // awakes.
            var creature = new GameObject("hungry");
            creature.SetActive(false);
            creature.AddComponent<ZNetView>();
            new GameObject("Visual").transform.SetParent(creature.transform);
            creature.transform.Find("Visual").gameObject.AddComponent<Animator>();
            var humanoid = creature.AddComponent<Humanoid>();
            humanoid.m_health = 100f;
            creature.AddComponent<MonsterAI>();
            // A fed duration of 5 seconds sets the hunger period used below.
            creature.AddComponent<Tameable>().m_fedDuration = 5f;
            var hunger = creature.AddComponent<MonsterHunger>();
            creature.SetActive(true);
            humanoid.SetHealth(50f);

            // Two calls within one period heal once: 50 + 100 / 5 = 70.
            hunger.MonsterFoodHeal();
            hunger.MonsterFoodHeal();
            Assert.Equal(70f, humanoid.GetHealth());

            // After 5 seconds a new period starts, and the next call heals another 20, to 90.
            Time.StandInAdvance(5f);
            hunger.MonsterFoodHeal();
            Assert.Equal(90f, humanoid.GetHealth());

            var other = Object.Instantiate(creature);
            Object.Destroy(other.GetComponent<MonsterHunger>());
            // The copy without MonsterHunger is passed with the world's items, and it still has
            // none afterwards.
            Launch.MonsterFeeding.setMonsters(new List<GameObject> { other }, ObjectDB.instance.m_items);
            Assert.Null(other.GetComponent<MonsterHunger>());
            Object.Destroy(creature);
            Object.Destroy(other);
        }
    }
}
