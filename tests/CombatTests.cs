/*
 * Checks the mod's damage and status-effect rules by dealing hits to characters and reading back
 * health, damage fields, push force and active effects. Characters come either bare from Make or
 * fully from the host through Spawn. Both kinds are tracked in made and destroyed in Dispose,
 * together with the goblin shield effect clones that shield hits leave behind. Wound chances are
 * static on Launch.RPC_DamagePatch, so WithWoundChance sets all three for a single action and
 * resets them to 1 afterwards. Tests pass 100 where they expect wounds and -1 where they expect
 * none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoRa.Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace LorvoRa.Tests
{
    /// <summary>
    /// In the "world" collection, so no other class in it runs in parallel while the static wound
    /// chances and the host world change.
    /// </summary>
    [Collection("world")]
    public class CombatTests : IDisposable
    {
        /// <summary>
        /// Object name of the clone that appears when a level shield breaks; the shield test looks
        /// for it with GameObject.Find.
        /// </summary>
        private const string BreakEffect = "fx_GoblinShieldBreak(Clone)";

        private readonly List<GameObject> made = new List<GameObject>();

        public void Dispose()
        {
            // Also removes the shield effect clones that hits leave in the scene, so a later Find
            // does not see this test's leftovers.
            made.ForEach(Object.Destroy);
            Clear("fx_GoblinShieldHit(Clone)");
            Clear(BreakEffect);
        }

        [Fact]
        public void ADraugrsHitIsDoubledAndWoundsThePlayer()
        {
            var target = SpawnPlayer();
            var hit = Hit(slash: 30f, attacker: Make<Humanoid>("Draugr"));
            hit.m_pushForce = 10f;

            WithWoundChance(100, () => target.Damage(hit));

            // The bandage test shows a spawned player at 100 health (minus 5 gives 95), so 40
            // means the Draugr's 30 slash was doubled to 60; the push rises from 10 to 15.
            Assert.Equal(40f, target.GetHealth());
            Assert.Equal(15f, hit.m_pushForce);
            Assert.Equal("Bleeding", Effects(target));
        }

        /// <summary>
        /// Each row starts from 10 slash and 10 push: Surtling ends at 12 slash with an equal 12
        /// fire and 9 push, Skeleton_Poison at 12 slash with 18 poison and 9 push, Draugr_Elite at
        /// 21 slash with 31.5 spirit (1.5 times the slash) and 15.75 push, and
        /// Draugr_Variant_Reaper keeps 10 slash and 10 push and adds 10 spirit.
        /// </summary>
        [Theory]
        [InlineData("Surtling", 12f, 12f, 0f, 0f, 9f)]
        [InlineData("Skeleton_Poison", 12f, 0f, 18f, 0f, 9f)]
        [InlineData("Draugr_Elite", 21f, 0f, 0f, 31.5f, 15.75f)]
        [InlineData("Draugr_Variant_Reaper", 10f, 0f, 0f, 10f, 10f)]
        public void EachAttackerTypeAddsItsElementAndOnlyPlainOnesAreMultiplied(string attacker, float slash, float fire, float poison, float spirit, float push)
        {
            var target = Make<Humanoid>("Target");
            var hit = Hit(slash: 10f, attacker: Make<Humanoid>(attacker));
            hit.m_pushForce = 10f;

            target.Damage(hit);

            // The 3 is the number of decimal places compared, since values such as 31.5 and 15.75
            // come from float multiplication.
            Assert.Equal(slash, hit.m_damage.m_slash, 3);
            Assert.Equal(fire, hit.m_damage.m_fire, 3);
            Assert.Equal(poison, hit.m_damage.m_poison, 3);
            Assert.Equal(spirit, hit.m_damage.m_spirit, 3);
            Assert.Equal(push, hit.m_pushForce, 3);
        }

        [Fact]
        public void APlayersHitKeepsItsDamageAndWoundsAnotherPlayerOnlyWithPvpOn()
        {
            // Named like a Draugr, so only the player check keeps the hit as dealt.
            var attacker = Make<Player>("Draugr");
            var target = SpawnPlayer();

            // With pvp off the first hit must add no wound; once m_pvp is set, the second must add
            // Bleeding; both keep their 30 damage, so 100 health ends at 40.
            WithWoundChance(100, () =>
            {
                target.Damage(Hit(slash: 30f, attacker: attacker));
                Assert.Equal("", Effects(target));
                target.m_pvp = true;
                target.Damage(Hit(slash: 30f, attacker: attacker));
            });

            Assert.Equal(40f, target.GetHealth());
            Assert.Equal("Bleeding", Effects(target));
        }

        /// <summary>
        /// Blunt alone on top gives Crushed and pierce alone on top gives Pierced; a tie for top
        /// between pierce and slash gives both, Pierced then Bleeding, while a tie between blunt
        /// and pierce gives none.
        /// </summary>
        [Theory]
        [InlineData(30f, 10f, 10f, "Crushed")]
        [InlineData(10f, 30f, 20f, "Pierced")]
        [InlineData(10f, 20f, 20f, "Pierced Bleeding")]
        [InlineData(20f, 20f, 10f, "")]
        public void TheDominantDamageTypeChoosesTheWound(float blunt, float pierce, float slash, string wounds)
        {
            var target = SpawnPlayer();

            WithWoundChance(100, () => target.Damage(Hit(blunt, pierce, slash)));

            Assert.Equal(wounds, Effects(target));
        }

        [Theory]
        [InlineData("dead")]
        [InlineData("dodging")]
        [InlineData("not owned")]
        [InlineData("attacker destroyed")]
        public void AHitThatDoesNotCountGivesNoWound(string reason)
        {
            var target = SpawnPlayer();
            var attacker = Make<Humanoid>("Skeleton");
            // 200 slash is more than the player's 100 health, so in the dead case the target is
            // dead when a wound would be added; every hit is dodgeable, and only the dodging case
            // turns dodge invincibility on.
            var hit = Hit(slash: reason == "dead" ? 200f : 30f, attacker: attacker);
            hit.m_dodgeable = true;
            target.m_dodgeInvincible = reason == "dodging";
            if (reason == "not owned")
            {
                // Hands the target's ZDO to owner 2, so the local instance no longer owns it.
                target.m_nview.GetZDO().SetOwner(2);
            }

            if (reason == "attacker destroyed")
            {
                Object.Destroy(attacker.gameObject);
            }

            WithWoundChance(100, () => target.Damage(hit));

            Assert.Equal("", Effects(target));
        }

        [Fact]
        public void WoundsWeakenTheirTypesAndTheLevelShieldTakesTheHit()
        {
            // Level 2 Draugr from the host; the -1 chance keeps these hits from adding wounds of
            // their own, so only the ones added by hand apply.
            var draugr = Spawn("Draugr", 2);
            var lost = new List<float>();
            void HitAndCount(HitData hit)
            {
                var before = draugr.GetHealth();
                draugr.Damage(hit);
                lost.Add(before - draugr.GetHealth());
            }

            WithWoundChance(-1, () =>
            {
                HitAndCount(Hit(4f, 4f, 4f));
                draugr.GetSEMan().AddStatusEffect(Effect("Bleeding"));
                HitAndCount(Hit(4f, 4f, 4f));
                draugr.GetSEMan().AddStatusEffect(Effect("Pierced"));
                draugr.GetSEMan().AddStatusEffect(Effect("Crushed"));
                HitAndCount(Hit(4f, 4f, 4f));
                draugr.GetSEMan().AddStatusEffect(Effect("SE_LevelShield"));
                HitAndCount(Hit(slash: 50f));
            });

            // 4+4+4 gives 12; Bleeding raises slash to 6 for 14; with Pierced and Crushed as well,
            // each type is 6 for 18; the level shield then takes all 50 slash, so 0 is lost.
            Assert.Equal(new[] { 12f, 14f, 18f, 0f }, lost);
        }

        /// <summary>
        /// Base speed 4: a modifier of -0.5 gives 2, swimming halves it to -0.25 for 3, and -2
        /// would give -4 but is held at 0.
        /// </summary>
        [Theory]
        [InlineData(false, -0.5f, 2f)]
        [InlineData(true, -0.5f, 3f)]
        [InlineData(false, -2f, 0f)]
        public void CrushedChangesSpeedByHalfWhenSwimmingAndNeverBelowZero(bool swimming, float modifier, float expected)
        {
            var character = Make<Humanoid>("Skeleton");
            var crushed = (SE_crushed)character.GetSEMan().AddStatusEffect(Effect("Crushed"));
            crushed.m_speedModifier = modifier;
            character.m_swimming = swimming;
            var speed = 4f;

            character.GetSEMan().ModifySpeed(4f, ref speed);

            Assert.Equal(expected, speed);
        }

        [Fact]
        public void WoundsLastTheirMinuteAndRunOutSixTimesAsFastUnderBandagesWhoseTimeRuns61TimesAsFast()
        {
            var character = Make<Humanoid>("Skeleton");
            var wounds = new[] { "Bleeding", "Pierced", "Crushed" }.Select(w => character.GetSEMan().AddStatusEffect(Effect(w))).ToList();
            // 45 seconds in, all three wounds must still be active.
            character.GetSEMan().Update(45f);
            Assert.All(wounds, wound => Assert.True(character.GetSEMan().HaveStatusEffect(wound.name)));
            var bandages = character.GetSEMan().AddStatusEffect(Bandages());

            character.GetSEMan().Update(1f);

            // After one more second under bandages each wound's time is 51, that is 45 plus six
            // times 1, while the bandages' own time reads 61.
            Assert.All(wounds, wound => Assert.Equal(51f, wound.m_time));
            Assert.Equal(61f, bandages.m_time);
        }

        [Theory]
        [InlineData("Draugr", 2, 70f)]
        [InlineData("Draugr_Elite", 3, 120f)]
        public void ASpawnedMonstersShieldHoldsLevelTimesItsTypeBonusPlusBaseAndBreaksAboveIt(string name, int level, float absorb)
        {
            // A level 2 Draugr absorbs 70 and a level 3 Draugr_Elite 120; two hits adding up to
            // exactly that leave the shield up, and one more pierce point breaks it.
            var monster = Spawn(name, level);
            monster.GetSEMan().AddStatusEffect(Effect("SE_LevelShield"));
            // Removes break effects from earlier tests so the Null check below only reflects this
            // test.
            Clear(BreakEffect);

            monster.Damage(Hit(slash: absorb - 30f));
            monster.Damage(Hit(blunt: 30f));
            monster.GetSEMan().Update(0.1f);
            Assert.True(monster.GetSEMan().HaveStatusEffect("SE_LevelShield"));
            Assert.Null(GameObject.Find(BreakEffect));

            monster.Damage(Hit(pierce: 1f));
            monster.GetSEMan().Update(0.1f);
            Assert.False(monster.GetSEMan().HaveStatusEffect("SE_LevelShield"));
            Assert.NotNull(GameObject.Find(BreakEffect));
            // Health stays at max, because the point that breaks the shield is still absorbed.
            Assert.Equal(monster.GetMaxHealth(), monster.GetHealth());

            monster.Damage(Hit(slash: 4f));
            // With the shield gone, the 4 slash lands in full.
            Assert.Equal(monster.GetMaxHealth() - 4f, monster.GetHealth());
        }

        [Fact]
        public void FirstAidHealsADamagedPlayerThreeHpAfterMoreThanFiveSeconds()
        {
            var player = SpawnPlayer();
            player.SetHealth(50f);
            player.GetSEMan().AddStatusEffect(Bandages());

            // Bandages from setBandagesStatus are expected to heal 3 once 5.5 seconds pass, taking
            // 50 to 53.
            player.GetSEMan().Update(5.5f);

            Assert.Equal(53f, player.GetHealth());
        }

        [Fact]
        public void ANegativeBandageTickHurtsAndBandageTimeRuns51TimesAsFast()
        {
            var player = SpawnPlayer();
            var hurting = Bandages();
            // A tick of -5 every second takes 100 to 95 after one second, and the bandage time
            // then reads 51.
            hurting.m_healthPerTick = -5f;
            hurting.m_tickInterval = 1f;
            var bandages = player.GetSEMan().AddStatusEffect(hurting);

            player.GetSEMan().Update(1f);

            Assert.Equal(95f, player.GetHealth());
            Assert.Equal(51f, bandages.m_time);
        }

        [Fact]
        public void AClonedShieldHasItsOwnAbsorbAndName()
        {
            var shield = ScriptableObject.CreateInstance<SE_Shield>();
            shield.name = "Shield";
            shield.m_absorbDamage = 20f;

            // The clone has 50 absorb and the new name in both name fields, while the source keeps
            // 20 and "Shield".
            var clone = (SE_Shield)new StatusEffectBuilder().cloneShield(shield, 50, "Shield_50");

            Assert.Equal(50f, clone.m_absorbDamage);
            Assert.Equal("Shield_50", clone.name);
            Assert.Equal("Shield_50", clone.m_name);
            Assert.Equal(20f, shield.m_absorbDamage);
            Assert.Equal("Shield", shield.name);
        }

        [Fact]
        public void BonusEffectsAreNamedOnCreation()
        {
            var effects = new StatusEffect[]
            {
                ScriptableObject.CreateInstance<SE_BonusHealth>(), ScriptableObject.CreateInstance<SE_BonusHealthRegen>(),
                ScriptableObject.CreateInstance<SE_BonusStamina>(), ScriptableObject.CreateInstance<SE_BonusStaminaRegen>(),
                ScriptableObject.CreateInstance<SE_BlockStamUse>()
            };
            // The object name and the display name are both expected to be set when each effect is
            // created.
            var names = new[] { "BonusHealth", "HpRegen", "BonusStamina", "StaminaRegen", "BlockStaminaUse" };

            Assert.Equal(names, effects.Select(e => e.name));
            Assert.Equal(names, effects.Select(e => e.m_name));
        }

        [Fact]
        public void BonusTooltipsShowTheValuePlusOneExceptStaminaRegenAndBlockUse()
        {
            var health = ScriptableObject.CreateInstance<SE_BonusHealth>();
            // Health 4 is shown as 5 points, heal percent 1 as 2x and stamina 9 as 10 points,
            // while stamina regen 20 stays 20% and block use 3 stays 3x.
            health.SetHealthBonus(4f);
            var healthRegen = ScriptableObject.CreateInstance<SE_BonusHealthRegen>();
            healthRegen.setHealPercent(1f);
            var stamina = ScriptableObject.CreateInstance<SE_BonusStamina>();
            stamina.SetStaminaBonus(9f);
            var staminaRegen = ScriptableObject.CreateInstance<SE_BonusStaminaRegen>();
            staminaRegen.SetRegenPercent(20f);
            var blockUse = ScriptableObject.CreateInstance<SE_BlockStamUse>();
            blockUse.setBlockStaminaUse(3f);

            Assert.Equal(new[]
            {
                "Health is increased by 5 points.", "Health Regen is increased by 2x.", "Stamina is increased by 10 points.",
                "Stamina Regen is increased by 20%.", "Block Stamina Use decreased by 3x"
            }, new StatusEffect[] { health, healthRegen, stamina, staminaRegen, blockUse }.Select(e => e.GetTooltipString()));
        }

        private T Make<T>(string name, int level = 1) where T : Character
        {
            var gameObject = new GameObject(name);
            made.Add(gameObject);
            // Added before the character so the view already exists when Unity runs the
            // character's Awake inside AddComponent.
            gameObject.AddComponent<ZNetView>();
            var character = gameObject.AddComponent<T>();
            character.m_level = level;
            return character;
        }

        private Player SpawnPlayer()
        {
            // The cast throws if the host's Player prefab carries no Player component.
            return (Player)Spawn("Player", 1);
        }

        private Character Spawn(string name, int level)
        {
            var spawned = Host.Spawn(name, Vector3.zero);
            made.Add(spawned);
            var character = spawned.GetComponent<Character>();
            character.SetLevel(level);
            return character;
        }

        private static HitData Hit(float blunt = 0f, float pierce = 0f, float slash = 0f, Character attacker = null)
        {
            // Only blunt, pierce and slash are set; fire, poison and spirit start at 0, so the
            // element rows show only what the mod added.
            var hit = new HitData { m_damage = { m_blunt = blunt, m_pierce = pierce, m_slash = slash } };
            hit.SetAttacker(attacker);
            return hit;
        }

        private static StatusEffect Effect(string name)
        {
            // Looks up the effect by object name; gives null when the host's ObjectDB has no such
            // effect.
            return ObjectDB.instance.m_StatusEffects.Find(x => x.name == name);
        }

        private static string Effects(Character character)
        {
            // Active effect names joined by spaces in SEMan order, or an empty string when there
            // are none.
            return string.Join(" ", character.GetSEMan().GetStatusEffects().Select(e => e.name));
        }

        private static SE_Bandages Bandages()
        {
            var bandages = ScriptableObject.CreateInstance<SE_Bandages>();
            new StatusEffectBuilder().setBandagesStatus(bandages, null);
            return bandages;
        }

        private static void WithWoundChance(int chance, Action action)
        {
            // Static fields, so they are reset in finally even if the action throws; 1 is restored
            // whatever value they held before.
            Launch.RPC_DamagePatch.chanceForBlunt = chance;
            Launch.RPC_DamagePatch.chanceForPierce = chance;
            Launch.RPC_DamagePatch.chanceForSlash = chance;
            try
            {
                action();
            }
            finally
            {
                Launch.RPC_DamagePatch.chanceForBlunt = 1;
                Launch.RPC_DamagePatch.chanceForPierce = 1;
                Launch.RPC_DamagePatch.chanceForSlash = 1;
            }
        }

        private static void Clear(string name)
        {
            // Find returns one match at a time, so this repeats until no object with that name is
            // left.
            for (var found = GameObject.Find(name); found != null; found = GameObject.Find(name))
            {
                Object.Destroy(found);
            }
        }
    }
}
