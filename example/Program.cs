/*
 * Boots the host world through Host.Start, then prints what the plugin has built, in four stages:
 * right after the plugin starts, after the world has loaded, on freshly spawned monsters, and in
 * one hit on a player. Each line reads state that the plugin or the game set up; none of it is
 * computed here. The stages build on each other. The combat stage reuses the skeleton spawned in
 * the stage before it, so the statements have to stay in this order.
 */
using System;
using System.Linq;
using HarmonyLib;
using LorvoRa.Monsters;
using UnityEngine;

namespace LorvoRa.Example
{
    public static class Program
    {
        public static void Main()
        {
            Host.Start();
            var loader = Launch.modResourceLoader;

            Console.WriteLine("== Plugin start");
            Console.WriteLine($"attacks: {loader.attackList.Count}, visuals: {loader.visualList.Count}, projectiles: {loader.otherList.Count}");
            Console.WriteLine("status effects: " + string.Join(", ", loader.statusEffects.Select(s => s.name)));
            Console.WriteLine($"star level_4 active: {loader.lvl4.activeSelf}, prefab container active: {Launch.PrefabContainer.activeSelf}");
            Console.WriteLine($"variant weights: {VariantTypeCheck.weights.Count}, damage multipliers: {HumanoidRandomizerDamageModificator.m_Modificators.Count}");
            // HarmonyLib's GetAllPatchedMethods covers patches from every Harmony instance in the
            // process, not only this plugin's.
            Console.WriteLine("patched: " + string.Join(", ", Harmony.GetAllPatchedMethods().Select(m => m.DeclaringType.Name + "." + m.Name)));

            Console.WriteLine("== World load");
            Console.WriteLine($"stars under HudBase: {loader.lvl4.transform.parent.name}, boss stars under: {loader.lvl2boss.transform.parent.name}");
            var database = ObjectDB.instance;
            Console.WriteLine($"Spirit icon: {database.m_StatusEffects.Find(x => x.name == "Spirit").m_icon?.name}");
            var mace = database.GetItemPrefab("skeleton_mace").GetComponent<ItemDrop>().m_itemData.m_shared.m_damages;
            Console.WriteLine($"skeleton_mace spirit {mace.m_spirit}, blunt {mace.m_blunt}; bleeding registered: {database.m_StatusEffects.Exists(x => x.name == "Bleeding")}");
            // The host never creates an item called fireball_bal, so this prints true only if
            // something else registered one in the item database.
            Console.WriteLine($"fireball_bal found by GetItemPrefab: {database.GetItemPrefab("fireball_bal") != null}");
            var prefabs = ZNetScene.instance.m_prefabs;
            // No prefab name that the host builds contains "_Variant_", so every prefab this
            // counts was added after BuildPrefabs.
            Console.WriteLine($"variants registered: {prefabs.Count(p => p.name.Contains("_Variant_"))}");
            // Host.Prefab gives null when no registered prefab has that exact name, and the
            // GetComponent call then throws.
            var bonebreaker = Host.Prefab("Skeleton_Poison_Variant_Bonebreaker").GetComponent<Humanoid>();
            Console.WriteLine($"{bonebreaker.name}: \"{bonebreaker.m_name}\", stance {bonebreaker.GetComponentInChildren<Animator>().GetFloat("weaponStance")}, randomizer {bonebreaker.GetComponent<HumanoidRandomizer>() != null}");
            Console.WriteLine($"Draugr_Elite health: {Host.Prefab("Draugr_Elite").GetComponent<Humanoid>().m_health}");
            var boneSpawner = Host.Prefab("BonePileSpawner").GetComponent<SpawnArea>();
            Console.WriteLine("BonePileSpawner: " + string.Join(", ", boneSpawner.m_prefabs.Select(d => (d.m_prefab != null ? d.m_prefab.name : "null") + " max " + d.m_maxLevel)));
            var door = Host.Prefab("wood_door");
            Console.WriteLine($"wood_door primary target: {door.GetComponent<Piece>().m_primaryTarget}, chop {door.GetComponent<WearNTear>().m_damages.m_chop}");
            Console.WriteLine($"Skeleton spirit: {Host.Prefab("Skeleton").GetComponent<Humanoid>().m_damageModifiers.m_spirit}, HumanoidExtend on Goblin: {Host.Prefab("Goblin").GetComponent<HumanoidExtend>() != null}");

            // Host.Prefab returns the dormant template under VanillaRoot, not a spawned player. A
            // change made during the respawn shows here only if it was written onto that template.
            Game.instance.RequestRespawn(0f);
            Console.WriteLine($"Player spirit after respawn: {Host.Prefab("Player").GetComponent<Player>().m_damageModifiers.m_spirit}");
            // The spawned copy carries the template's single BoneFragments drop, which has
            // m_levelMultiplier set. Its level is raised to 6 before the list is generated.
            var levelSix = Host.Spawn("Skeleton", Vector3.zero).GetComponent<CharacterDrop>();
            levelSix.m_character.SetLevel(6);
            var drops = levelSix.GenerateDropList();
            Console.WriteLine("level-6 Skeleton drops: " + string.Join(", ", drops.Select(d => d.Key.name + " x" + d.Value)) + $" (level now {levelSix.m_character.GetLevel()})");

            Console.WriteLine("== Spawned monsters");
            // This skeleton is a separate instance from the level-6 one at the origin, and it is
            // the one the combat stage attacks with.
            var skeleton = Host.Spawn("Skeleton", new Vector3(2f, 0f, 0f));
            var randomizer = skeleton.GetComponent<HumanoidRandomizer>();
            var zdo = skeleton.GetComponent<ZNetView>().GetZDO();
            var humanoid = skeleton.GetComponent<Humanoid>();
            Console.WriteLine($"set {randomizer.m_itemSetName}, name \"{humanoid.m_name}\", stance {humanoid.m_animator.GetFloat("weaponStance")}");
            Console.WriteLine($"ZDO humanoidRandomizerActive {zdo.GetBool("humanoidRandomizerActive")}, humanoidRandomizerSetName {zdo.GetString("humanoidRandomizerSetName")}");
            // The variant spawned at the origin stays in the world; only its attack interval is
            // read.
            Console.WriteLine($"attack interval: {skeleton.GetComponent<MonsterAI>().m_minAttackInterval}, variant's: {Host.Spawn("Draugr_Variant_Guardian", Vector3.zero).GetComponent<MonsterAI>().m_minAttackInterval}");

            Console.WriteLine("== Combat");
            var player = Host.Spawn("Player", new Vector3(3f, 0f, 0f)).GetComponent<Player>();
            // Only slash damage is set, so the two totals compare a single damage type before and
            // after the hit.
            var hit = new HitData { m_damage = { m_slash = 30f }, m_pushForce = 10f };
            hit.SetAttacker(humanoid);
            Console.WriteLine($"hit from {skeleton.name} before: {hit.GetTotalDamage()}");
            // The same HitData object is printed again afterwards, so any change made to it while
            // the player took the hit shows in the second line.
            player.Damage(hit);
            Console.WriteLine($"after the prefix: {hit.GetTotalDamage()} (push {hit.m_pushForce}); player health {player.GetHealth()}");
        }
    }
}
