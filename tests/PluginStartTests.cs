/*
 * Checks what the plugin's startup leaves in the shared world that the "world" collection fixture
 * starts once: the resource loader's lists and assets, the hidden level-star objects, the Harmony
 * patches, and where the stars hang once Game awakes. One test builds its own loader over a bundle
 * made from a line of text, to see how an asset the loader asks for but cannot find is handled.
 * The tests share state through static fields of Launch, so the scene test puts back what it
 * changes in a finally block.
 */
using System.IO;
using System.Linq;
using System.Text;
using HarmonyLib;
using LorvoRa.Example;
using LorvoRa.Monsters;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace LorvoRa.Tests
{
    /// <summary>
    /// Tests in one collection share its fixture and run one after another, so they all see the
    /// same loaded plugin.
    /// </summary>
    [Collection("world")]
    public class PluginStartTests
    {
        [Fact]
        public void PluginStartLoadsTheBundleAndPatchesTheGame()
        {
            var loader = Launch.modResourceLoader;

            // These counts pin how many prefabs each loader list holds after startup.
            Assert.Equal(43, loader.attackList.Count);
            Assert.Equal(64, loader.visualList.Count);
            Assert.Equal(35, loader.otherList.Count);
            // Assert.Equal compares the sequences element by element, so the effects must load in
            // exactly this order.
            Assert.Equal(new[] { "heal_base", "heal_draugr", "heal_goblin", "Bleeding", "SE_LevelShield", "Pierced", "Crushed" },
                loader.statusEffects.Select(s => s.name));
            Assert.NotNull(loader.spiritBurnIcon);
            Assert.NotNull(loader.animatorController);
            Assert.NotNull(loader.animatorControllerDraugr);
            Assert.NotNull(Launch.rightHand);
            Assert.NotNull(Launch.leftHand);
            var stars = new[] { loader.lvl4, loader.lvl5, loader.lvl6, loader.lvl7, loader.lvl2boss, loader.lvl3boss, loader.lvl4boss, loader.lvl5boss, loader.lvl6boss, loader.lvl7boss };
            // Every star starts inactive; the HUD update later turns on only the one that matches
            // a character.
            Assert.All(stars, star => Assert.False(star.activeSelf));
            Assert.Equal("level_7_boss", loader.lvl7boss.name);
            // While this container is inactive, objects parented under it are inactive in the
            // hierarchy and do not run Awake.
            Assert.False(Launch.PrefabContainer.activeSelf);
            Assert.Equal(50, VariantTypeCheck.weights.Count);
            Assert.Equal(10, HumanoidRandomizerDamageModificator.m_Modificators.Count);
            // Harmony reports every patched method in the process, so an extra patch also fails
            // the test; names are sorted, so the expected list must stay alphabetical.
            var patched = Harmony.GetAllPatchedMethods().Select(m => m.DeclaringType.Name + "." + m.Name).OrderBy(n => n);
            Assert.Equal(new[]
            {
                "Character.RPC_Damage", "CharacterDrop.GenerateDropList", "EnemyHud.UpdateHuds", "Game.Awake", "Game.RequestRespawn",
                "MonsterAI.Awake", "ObjectDB.Awake", "ObjectDB.CopyOtherDB", "ZNetScene.Awake"
            }, patched);
        }

        [Fact]
        public void AnAssetMissingFromTheBundleIsLeftOutWithAWarning()
        {
            // The bundle is built from one tab-separated line naming a single attack prefab, so
            // fireball_bal is found while frostbolt_bal, which LoadAttacks also asks for, is not.
            var bundleText = "Assets/BrivovelNPC/Attacks/fireball_bal.prefab\tGameObject\tItemDrop\n";
            var loader = new ModResourceLoader
            {
                assetBundle = AssetBundle.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(bundleText)))
            };

            // The path prefix passed in matches the one in the bundle line.
            var log = Log.Of(() => loader.LoadAttacks("Assets/BrivovelNPC/"));

            Assert.Equal("fireball_bal", Assert.Single(loader.attackList).name);
            // An asset that cannot be found is skipped without throwing, and the warning names it.
            Assert.Contains("Could not find file with name: frostbolt_bal", log);
        }

        [Fact]
        public void GameAwakeHangsTheStarsUnderTheHudOnlyInTheMainScene()
        {
            var loader = Launch.modResourceLoader;
            // Full paths into the main scene's enemy HUD, under which the stars are expected to
            // hang after startup.
            var hudBase = GameObject.Find("_GameMain/LoadingGUI/PixelFix/IngameGui/EnemyHud/HudRoot/HudBase");
            var hudBaseBoss = GameObject.Find("_GameMain/LoadingGUI/PixelFix/IngameGui/EnemyHud/HudRoot/HudBaseBoss");
            Assert.All(new[] { loader.lvl4, loader.lvl5, loader.lvl6, loader.lvl7 }, star => Assert.Same(hudBase.transform, star.transform.parent));
            Assert.All(new[] { loader.lvl2boss, loader.lvl3boss, loader.lvl4boss, loader.lvl5boss, loader.lvl6boss, loader.lvl7boss },
                star => Assert.Same(hudBaseBoss.transform, star.transform.parent));

            var main = SceneManager.GetActiveScene();
            var elsewhere = new GameObject("elsewhere");
            // One star is moved away and both flags are set, so the test can see that a Game
            // awaking elsewhere leaves the star alone but clears the flags.
            loader.lvl4.transform.SetParent(elsewhere.transform);
            Launch.ZNetScene_Awake_Patch.hasSpawned = true;
            Launch.ObjectDB_Awake_Patch.hasSpawned = true;
            try
            {
                // With a new scene named menu made active, the Game below awakes outside the main
                // scene.
                SceneManager.SetActiveScene(SceneManager.CreateScene("menu"));
                // AddComponent runs Game.Awake at once, and the patched Awake with it.
                new GameObject("menu game").AddComponent<Game>();
                Assert.Same(elsewhere.transform, loader.lvl4.transform.parent);
                Assert.False(Launch.ZNetScene_Awake_Patch.hasSpawned);
                Assert.False(Launch.ObjectDB_Awake_Patch.hasSpawned);
            }
            finally
            {
                // Puts back the main scene, the star's parent and the ZNetScene flag for the tests
                // that follow.
                SceneManager.SetActiveScene(main);
                loader.lvl4.transform.SetParent(hudBase.transform);
                Launch.ZNetScene_Awake_Patch.hasSpawned = true;
                Object.Destroy(elsewhere);
            }
        }
    }
}
