/*
 * Drives the mod's setup and replacement calls against the shared host world and checks what they
 * leave on game objects built for each test. Each object a test creates is recorded in made and
 * destroyed in Dispose. Tests that touch shared state (the scene's prefab list, Launch's hand
 * objects, the dedicated-server flag) put it back themselves. The effect tests share one pattern:
 * Replacer creates an old, a new and an unknown effect prefab, Filled loads each effect list with
 * old, null and unknown, and AssertRepointed expects new, null and unknown, so Replacer must run
 * before the other two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoRa.Example;
using LorvoRa.Monsters;
using UnityEngine;
using Xunit;
using ZallaTro;
using Object = UnityEngine.Object;

namespace LorvoRa.Tests
{
    /// <summary>
    /// Shares the xUnit "world" collection, so no other class in it runs in parallel while these
    /// tests change static state such as ZNetScene.instance.m_prefabs and Launch's hand objects.
    /// </summary>
    [Collection("world")]
    public class CallsTests : IDisposable
    {
        /// <summary>
        /// Holds only root objects from Make; children are left out because destroying a root in
        /// Unity takes its children with it.
        /// </summary>
        private readonly List<GameObject> made = new List<GameObject>();
        /// <summary>
        /// Set by each Replacer call: oldFx and newFx carry the same name, vfx_calls_hit, while
        /// unknownFx matches nothing the replacer was given, so it has to be left as it is.
        /// </summary>
        private GameObject oldFx;
        private GameObject newFx;
        private GameObject unknownFx;

        public void Dispose()
        {
            foreach (var gameObject in made)
            {
                Object.Destroy(gameObject);
            }
        }

        [Fact]
        public void CreateMonsterClonesForEventsAddsSixEventClonesInTheirFactions()
        {
            var prefabs = ZNetScene.instance.m_prefabs;
            var count = prefabs.Count;

            Launch.createMonsterClonesForEvents(ZNetScene.instance);

            // Everything appended past the old count is taken as the clones and then removed from
            // the scene's list again, so later tests see the original prefabs; made destroys the
            // clones afterwards.
            var added = prefabs.Skip(count).ToList();
            made.AddRange(added);
            prefabs.RemoveRange(count, added.Count);
            Assert.Equal(new[] { "Dverger", "DvergerMage", "DvergerMageFire", "DvergerMageIce", "DvergerMageSupport", "DeathsquitoNew" }
                .Select(n => n + "_event"), added.Select(p => p.name));
            // The five Dverger-based clones are expected in the Boss faction and the mosquito
            // clone in MistlandsMonsters.
            Assert.Equal(Enumerable.Repeat(Character.Faction.Boss, 5).Append(Character.Faction.MistlandsMonsters),
                added.Select(p => p.GetComponent<Character>().m_faction));
            Assert.All(added, p => Assert.Same(Launch.PrefabContainer.transform, p.transform.parent));
            // The source Dverger keeps its Dverger faction, so the clones' faction change must not
            // reach the prefab they were copied from.
            Assert.Equal(Character.Faction.Dverger, Host.Prefab("Dverger").GetComponent<Character>().m_faction);
        }

        [Fact]
        public void PrepareSurtlingHangsTheLoadedHandsUnderTheHandBones()
        {
            var surtling = Object.Instantiate(Host.Prefab("Surtling"));
            // rightHand and leftHand are single objects held on Launch, so their parents are saved
            // here and restored in finally; otherwise they would stay under a destroyed Surtling
            // for later tests.
            var rightParent = Launch.rightHand.transform.parent;
            var leftParent = Launch.leftHand.transform.parent;
            try
            {
                Launch.prepareSurtling(surtling);

                var added = surtling.GetComponent<VisEquipment>();
                // true includes inactive children, so the bones are found even if part of the rig
                // is disabled.
                var bones = surtling.GetComponentsInChildren<Transform>(true);
                // Single also proves each hand bone name occurs exactly once in the rig.
                Assert.Same(bones.Single(b => b.name == "mixamorig:RightHand"), Launch.rightHand.transform.parent);
                Assert.Same(bones.Single(b => b.name == "mixamorig:LeftHand"), Launch.leftHand.transform.parent);
                Assert.Same(Launch.rightHand.transform, added.m_rightHand);
                Assert.Same(Launch.leftHand.transform, added.m_leftHand);
            }
            finally
            {
                Launch.rightHand.transform.parent = rightParent;
                Launch.leftHand.transform.parent = leftParent;
                Object.Destroy(surtling);
            }
        }

        [Fact]
        public void AddStatusToAttackFieldSetsTheEquipStatusEffect()
        {
            var item = Make("calls_attack");
            var drop = item.AddComponent<ItemDrop>();
            var bleeding = Launch.modResourceLoader.statusEffects.Find(s => s.name == "Bleeding");

            Launch.addStatusToAttackField(item, bleeding);

            Assert.Same(bleeding, drop.m_itemData.m_shared.m_equipStatusEffect);
        }

        [Fact]
        public void GeneratePrefabsMakesOneStancedVariantPerItemSet()
        {
            var draugr = Host.Prefab("Draugr");
            var sets = draugr.GetComponent<HumanoidRandomizer>().itemSets;

            // GeneratePrefabs is an instance method, so it is reached through the loaded plugin
            // object.
            var variants = ((Launch)Host.Plugin).GeneratePrefabs(draugr);

            made.AddRange(variants);
            // Each variant follows the item set at the same index: its object name, display name
            // and default items all come from that set.
            Assert.Equal(sets.Select(s => "Draugr_Variant_" + s.m_name), variants.Select(v => v.name));
            Assert.Equal(sets.Select(s => "Draugr " + s.m_name), variants.Select(v => v.GetComponent<Humanoid>().m_name));
            Assert.NotEmpty(sets[0].m_items);
            Assert.Equal(sets.Select(s => s.m_items), variants.Select(v => v.GetComponent<Humanoid>().m_defaultItems));
            // The randomizer is stripped from every variant but stays on the source Draugr, which
            // shows the variants are copies rather than edits of the prefab.
            Assert.All(variants, v => Assert.Null(v.GetComponent<HumanoidRandomizer>()));
            Assert.NotNull(draugr.GetComponent<HumanoidRandomizer>());
            // Expected weaponStance animator value per set name; Single fails if a name yields no
            // variant or more than one.
            var stances = new Dictionary<string, float>
            {
                ["Swordmaster"] = 2f, ["Bonebreaker"] = 3f, ["Executioner"] = 1f, ["Assassin"] = 5f, ["Savage"] = 5f, ["Guardian"] = 0f,
                ["Frozenhammer"] = 3f, ["Cutthroat"] = 5f
            };
            Assert.All(stances, stance => Assert.Equal(stance.Value,
                variants.Single(v => v.name == "Draugr_Variant_" + stance.Key).GetComponent<Humanoid>().m_animator.GetFloat("weaponStance")));
        }

        [Fact]
        public void AttachBuildHangsCopiesOfTheBackAttachPointsUnderSameNamedParents()
        {
            // Source rig is Hips > Spine1 > Spine2, with five attach points under Spine2 and
            // BackTool_attach under Hips; the target has the same bones but no attach points, so
            // each has to be created there.
            var from = Make("calls_from");
            var source = from.AddComponent<VisEquipment>();
            var hips = Make("Hips", from.transform).transform;
            var spine = Make("Spine2", Make("Spine1", hips).transform).transform;
            source.m_backAtgeir = Make("BackAtgeir_attach", spine).transform;
            source.m_backBow = Make("BackBow_attach", spine).transform;
            source.m_backMelee = Make("BackOneHanded_attach", spine).transform;
            source.m_backShield = Make("BackShield_attach", spine).transform;
            source.m_backTool = Make("BackTool_attach", hips).transform;
            source.m_backTwohandedMelee = Make("BackTwohanded_attach", spine).transform;
            var to = Make("calls_to");
            var target = to.AddComponent<VisEquipment>();
            var targetHips = Make("Hips", to.transform).transform;
            var targetSpine = Make("Spine2", Make("Spine1", targetHips).transform).transform;

            Launch.attachBuilder.AttachBuild(from, to);

            var sources = Backs(source);
            var attached = Backs(target);
            // Index 4 is m_backTool in Backs order, the only point hung from Hips; the other five
            // are expected under the target's Spine2.
            Assert.All(Enumerable.Range(0, 6), i =>
            {
                // NotSame proves copies are made rather than the source transforms being moved or
                // shared.
                Assert.NotSame(sources[i], attached[i]);
                Assert.Equal(sources[i].name, attached[i].name);
                Assert.Same(i == 4 ? targetHips : targetSpine, attached[i].parent);
            });
        }

        [Fact]
        public void FixAllFxPointsTheLoadersEffectsAtTheListsPrefabs()
        {
            // Called first because Filled and AssertRepointed read the fx fields it sets.
            var replacer = Replacer();
            var attack = Make("calls_attack").AddComponent<ItemDrop>();
            var visual = Make("calls_visual").AddComponent<ItemDrop>();
            var projectile = Make("calls_projectile").AddComponent<Projectile>();
            var shared = attack.m_itemData.m_shared;
            // Five lists sit on the attack item's shared data, one on the visual item and one on
            // the projectile, matching the three loader lists set below.
            var lists = Filled(shared.m_hitEffect, shared.m_hitTerrainEffect, shared.m_holdStartEffect, shared.m_trailStartEffect,
                shared.m_blockEffect, visual.m_itemData.m_shared.m_hitEffect, projectile.m_hitEffects);
            var loader = new ModResourceLoader
            {
                attackList = { attack.gameObject }, visualList = { visual.gameObject }, otherList = { projectile.gameObject }
            };

            loader.FixAllFx(replacer);

            AssertRepointed(lists);
        }

        [Fact]
        public void ReplaceOnObjectRepointsSpawnerDestructibleAndProjectileEffects()
        {
            var replacer = Replacer();
            var thing = Make("calls_object");
            var spawner = thing.AddComponent<SpawnArea>();
            var destructible = thing.AddComponent<Destructible>();
            var projectile = thing.AddComponent<Projectile>();
            var lists = Filled(spawner.m_spawnEffects, destructible.m_hitEffect, destructible.m_destroyedEffect, projectile.m_hitEffects,
                projectile.m_hitWaterEffects, projectile.m_spawnOnHitEffects);

            replacer.ReplaceOnObject(thing);

            AssertRepointed(lists);
        }

        [Fact]
        public void ReplaceOnVegetationRepointsPickableDestructibleAndRockEffects()
        {
            var replacer = Replacer();
            var plant = Make("calls_vegetation");
            var pickable = plant.AddComponent<Pickable>();
            var destructible = plant.AddComponent<Destructible>();
            var rock = plant.AddComponent<MineRock>();
            var rock5 = plant.AddComponent<MineRock5>();
            var lists = Filled(pickable.m_pickEffector, destructible.m_hitEffect, destructible.m_destroyedEffect, rock.m_hitEffect,
                rock.m_destroyedEffect, rock5.m_hitEffect, rock5.m_destroyedEffect);

            replacer.ReplaceOnVegetation(plant);

            AssertRepointed(lists);
        }

        [Fact]
        public void ReplaceFxOnPieceRepointsPlaceAndHitEffects()
        {
            var replacer = Replacer();
            var piece = Make("calls_piece");
            var lists = Filled(piece.AddComponent<Piece>().m_placeEffect, piece.AddComponent<WearNTear>().m_hitEffect);

            replacer.ReplaceFxOnPiece(piece);

            AssertRepointed(lists);
        }

        [Fact]
        public void ReplaceOnMonsterRepointsTheHumanoidsEffectsAndFootsteps()
        {
            var replacer = Replacer();
            var monster = Make("calls_monster");
            var h = monster.AddComponent<Humanoid>();
            var steps = monster.AddComponent<FootStep>();
            var lists = Filled(h.m_hitEffects, h.m_critHitEffects, h.m_backstabHitEffects, h.m_deathEffects, h.m_waterEffects, h.m_tarEffects,
                h.m_slideEffects, h.m_jumpEffects, h.m_consumeItemEffects, h.m_dropEffects, h.m_perfectBlockEffect, h.m_pickupEffects);
            // FootStep holds plain GameObject arrays rather than EffectList entries, so they are
            // filled by hand and checked separately; oldFx sits first in one array and last in the
            // other to show that position does not matter.
            steps.m_effects.Add(new FootStep.StepEffect { m_effectPrefabs = new[] { oldFx, null, unknownFx } });
            steps.m_effects.Add(new FootStep.StepEffect { m_effectPrefabs = new[] { unknownFx, oldFx } });

            replacer.ReplaceOnMonster(monster);

            AssertRepointed(lists);
            // Nulls and the unknown prefab stay in place; only oldFx, matched by name, is swapped
            // for newFx.
            Assert.Equal(new[] { newFx, null, unknownFx }, steps.m_effects[0].m_effectPrefabs);
            Assert.Equal(new[] { unknownFx, newFx }, steps.m_effects[1].m_effectPrefabs);
        }

        [Fact]
        public void ReplaceShadersInObjectSwapsABrivovelShaderForTheGamesShaderAndKeepsOneTheGameLacks()
        {
            // The expected pairs swap a Brivovel shader for the host shader with the same text
            // after the slash, so Brivovel/Piece becomes Custom/Piece and Brivovel/Standard
            // Surface2 becomes Particles/Standard Surface2.
            var piece = HostShader("Custom/Piece");
            var surface = HostShader("Particles/Standard Surface2");
            var materials = Materials("Brivovel/Piece", "Brivovel/CallsMissing", "Brivovel/Standard Surface2");

            Launch.modResourceLoader.shaderReplacment.ReplaceShadersInObject(Rendering(materials));

            Assert.Same(piece, materials[0].shader);
            // No host shader ends in CallsMissing, so that material keeps its own shader.
            Assert.Equal("Brivovel/CallsMissing", materials[1].shader.name);
            Assert.Same(surface, materials[2].shader);
        }

        [Fact]
        public void NoShaderIsSwappedOnADedicatedServer()
        {
            HostShader("Custom/Piece");
            var materials = Materials("Brivovel/Piece");
            // ZNet.m_isDedicated is static, so it is saved and restored in finally even if the
            // call throws.
            var dedicated = ZNet.m_isDedicated;
            ZNet.m_isDedicated = true;
            try
            {
                new ShaderReplacment().ReplaceShadersInObject(Rendering(materials));
            }
            finally
            {
                ZNet.m_isDedicated = dedicated;
            }

            Assert.Equal("Brivovel/Piece", materials[0].shader.name);
        }

        [Fact]
        public void FindShadersByNameCollectsOnlyTheListedShadersTheHostHas()
        {
            // The list names one shader the host lacks, which findShadersByName is expected to
            // skip.
            var replacer = new ShaderReplacment { shaderlist = new[] { "Custom/Creature", "Custom/CallsMissing", "Particles/Standard Unlit2" } };
            HostShader("Custom/Creature");
            HostShader("Particles/Standard Unlit2");
            // Registered with the host but not listed, so it must not be collected.
            HostShader("Custom/CallsNotListed");

            replacer.findShadersByName();

            // The result follows shaderlist order and holds only the names Find resolves.
            Assert.Equal(new[] { "Custom/Creature", "Particles/Standard Unlit2" }, replacer.shaders.Select(s => s.name));
        }

        /// <summary>
        /// Only parentless objects go into made; a child is parented with worldPositionStays false,
        /// keeping its local transform, and goes when its root is destroyed.
        /// </summary>
        private GameObject Make(string name, Transform parent = null)
        {
            var gameObject = new GameObject(name);
            if (parent == null)
            {
                made.Add(gameObject);
            }
            else
            {
                gameObject.transform.SetParent(parent, false);
            }

            return gameObject;
        }

        private static Transform[] Backs(VisEquipment v)
        {
            // Fixed order shared by both sides of the attach test; index 4 is m_backTool.
            return new[] { v.m_backAtgeir, v.m_backBow, v.m_backMelee, v.m_backShield, v.m_backTool, v.m_backTwohandedMelee };
        }

        private FxReplacment Replacer()
        {
            // Each call makes fresh objects and overwrites the three fields, so lists must be
            // filled after this call, not before.
            oldFx = Make("vfx_calls_hit");
            unknownFx = Make("vfx_calls_unknown");
            newFx = Make("vfx_calls_hit");
            var replacer = new FxReplacment();
            // The replacer's list holds a decoy and newFx; since newFx shares oldFx's name, the
            // repointing has to go by name, and vfx_calls_other matches nothing in the lists.
            replacer.setInstance(new List<GameObject> { Make("vfx_calls_other"), newFx });
            return replacer;
        }

        private EffectList[] Filled(params EffectList[] lists)
        {
            foreach (var list in lists)
            {
                // Every list gets the same three entries, old, null and unknown, replacing
                // whatever it held.
                list.m_effectPrefabs = new[] { oldFx, null, unknownFx }.Select(p => new EffectList.EffectData { m_prefab = p }).ToArray();
            }

            return lists;
        }

        private void AssertRepointed(EffectList[] lists)
        {
            // oldFx must become newFx in every list, while the null and the unknown prefab survive
            // unchanged in their slots.
            Assert.All(lists, list => Assert.Equal(new[] { newFx, null, unknownFx }, list.m_effectPrefabs.Select(e => e.m_prefab)));
        }

        private static Shader HostShader(string name)
        {
            // Returns the host's shader of that name, registering one when Find has none, so the
            // code under test can look it up by name.
            return Shader.Find(name) ?? Shader.StandInRegister(name);
        }

        private static Material[] Materials(params string[] shaderNames)
        {
            // Each material gets its own new, unregistered Shader that is known only by its name;
            // a null name yields a null material slot.
            return shaderNames.Select(n => n == null ? null : new Material(new Shader { name = n })).ToArray();
        }

        private GameObject Rendering(Material[] materials)
        {
            // The materials sit on a child renderer, so the replacement has to search below the
            // model's root.
            var model = Make("calls_model");
            Make("mesh", model.transform).AddComponent<MeshRenderer>().sharedMaterials = materials;
            return model;
        }
    }
}
