/*
 * Holds the monster variant names for skeletons, draugr and goblins and builds a table of integer
 * values keyed by those names. The name arrays are fixed at startup, the static item set lists and
 * weights start empty and nothing in this class fills them, and setupChances builds its table
 * fresh on each call. Arrays and lists are static and public, so every reader and writer shares
 * one copy.
 */
using System.Collections.Generic;

namespace LorvoRa.Monsters
{
    public class VariantTypeCheck
    {
        /// <summary>
        /// Starts empty and stays empty here; setupChances returns its own separate dictionary
        /// rather than writing into this field.
        /// </summary>
        public static Dictionary<string, int> weights = new Dictionary<string, int>();
        /// <summary>
        /// Each of these item set lists starts empty and is shared through static fields; whatever
        /// adds entries must do so before any code reads from them.
        /// </summary>
        public static List<Humanoid.ItemSet> itemSetsSkeleton = new List<Humanoid.ItemSet>();
        public static List<Humanoid.ItemSet> itemSetsSkeletonNoArcher = new List<Humanoid.ItemSet>();
        public static List<Humanoid.ItemSet> itemSetsSkeletonPoison = new List<Humanoid.ItemSet>();
        public static List<Humanoid.ItemSet> itemSetsDraugr = new List<Humanoid.ItemSet>();
        public static List<Humanoid.ItemSet> itemSetsDraugrRanged = new List<Humanoid.ItemSet>();
        public static List<Humanoid.ItemSet> itemSetsDraugrElite = new List<Humanoid.ItemSet>();
        public static List<Humanoid.ItemSet> itemSetsGoblin = new List<Humanoid.ItemSet>();
        public static List<Humanoid.ItemSet> itemSetsGoblinArcher = new List<Humanoid.ItemSet>();
        public static List<Humanoid.ItemSet> itemSetsGoblinShaman = new List<Humanoid.ItemSet>();

        /// <summary>
        /// Fifty names, listed in the same order as the keys that setupChances adds, so each name
        /// here has a value in that table.
        /// </summary>
        public static string[] skeletonTypes = new string[]{ "Guardian", "Protector", "Vanguard", "Defender", "Sentry", "Warden",
                                                                "Archer", "Firestarter", "Sharpshooter", "Coldblood", "Soulpiercer", "Hunter",
                                                                "Assassin", "Cutthroat", "Brute", "Duelist", "Berserker", "Bonebreaker", "Swordmaster",
                                                                "Executioner", "Marauder", "Mercenary", "Fighter", "Warrior", "Bruiser", "Solider", "Thug",
                                                                "Scout", "Savage", "Pugilist", "Corsair", "Sailor", "Stabber", "Thief", "Lightbringer", "Reaper",
                                                                "Frozenhammer", "Icecrusher", "Soulshreder", "Blackblade", "Soulcalibur", "Splasher", "Pyromancer",
                                                                "Cryomancer", "Thundercaller", "Venomancer", "Cultist", "Mage", "Cleric", "Reaver" };

        /// <summary>
        /// A 31-name subset of skeletonTypes that leaves out the bow names (Archer, Firestarter,
        /// Sharpshooter, Coldblood, Soulpiercer) and most of the caster names such as Pyromancer,
        /// Mage and Cleric.
        /// </summary>
        public static string[] skeletonGreenTypes = new string[]{ "Guardian", "Protector", "Vanguard", "Defender", "Sentry", "Warden", "Hunter",
                                                                "Assassin", "Cutthroat", "Brute", "Duelist", "Berserker", "Bonebreaker", "Swordmaster",
                                                                "Executioner", "Marauder", "Warrior", "Bruiser", "Solider", "Mercenary", "Fighter", "Thug",
                                                                "Savage", "Pugilist", "Corsair", "Thief", "Stabber", "Venomancer", "Reaver", "Blackblade", "Splasher"};

        /// <summary>
        /// Holds the same fifty names as skeletonTypes but is a separate array object, so replacing
        /// an element in one leaves the other unchanged.
        /// </summary>
        public static string[] draugrTypes = new string[]{ "Guardian", "Protector", "Vanguard", "Defender", "Sentry", "Warden",
                                                                "Archer", "Firestarter", "Sharpshooter", "Coldblood", "Soulpiercer", "Hunter",
                                                                "Assassin", "Cutthroat", "Brute", "Duelist", "Berserker", "Bonebreaker", "Swordmaster",
                                                                "Executioner", "Marauder", "Mercenary", "Fighter", "Warrior", "Bruiser", "Solider", "Thug",
                                                                "Scout", "Savage", "Pugilist", "Corsair", "Sailor", "Stabber", "Thief", "Lightbringer", "Reaper",
                                                                "Frozenhammer", "Icecrusher", "Soulshreder", "Blackblade", "Soulcalibur", "Splasher", "Pyromancer",
                                                                "Cryomancer", "Thundercaller", "Venomancer", "Cultist", "Mage", "Cleric", "Reaver" };

        /// <summary>
        /// A 16-name subset of draugrTypes; Sailor, Cultist and Mage appear here, while every bow
        /// name is absent.
        /// </summary>
        public static string[] draugrEliteTypes = new string[]{ "Bonebreaker", "Swordmaster", "Executioner", "Sailor", "Cultist",
                                                                "Warrior", "Bruiser", "Solider", "Thug", "Mage", "Reaper", "Frozenhammer",
                                                                "Blackblade", "Splasher", "Soulcalibur", "Reaver" };
        /// <summary>
        /// Twenty-seven names. None of the six names in goblinShaman appears here, although Cleric
        /// and Lightbringer do.
        /// </summary>
        public static string[] goblinTypes = new string[]{ "Guardian", "Protector", "Vanguard", "Defender", "Sentry", "Warden", "Archer",
                                                                "Hunter", "Brute", "Duelist", "Berserker", "Marauder", "Warrior", "Bruiser",
                                                                "Solider", "Mercenary", "Fighter", "Thug", "Scout", "Corsair", "Thief", "Lightbringer",
                                                                "Cleric", "Stabber", "Firestarter", "Sharpshooter", "Coldblood"};

        /// <summary>
        /// Six caster names, kept apart from goblinTypes so the two pools do not overlap.
        /// </summary>
        public static string[] goblinShaman = new string[] { "Pyromancer", "Cryomancer", "Thundercaller", "Venomancer", "Cultist", "Mage"};

        /// <summary>
        /// Returns a new dictionary on each call, so a caller can change its copy without touching
        /// the table another call returns.
        /// </summary>
        public static Dictionary<string, int> setupChances()
        {
            Dictionary<string, int> chances = new Dictionary<string, int>();
            // Dictionary.Add throws ArgumentException when a key is already present, so each name
            // must appear only once in this block; adding a duplicate line would stop the method
            // from ever returning.
            chances.Add("Guardian", 76);
            chances.Add("Protector", 89);
            chances.Add("Vanguard", 58);
            chances.Add("Defender", 47);
            chances.Add("Sentry", 45);
            // Values range from 15 to 100 and are not normalised: Warden has the highest (100) and
            // Mage the lowest (15), and the fifty values do not sum to 100.
            chances.Add("Warden", 100);
            chances.Add("Archer", 80);
            chances.Add("Firestarter", 34);
            chances.Add("Sharpshooter", 31);
            chances.Add("Coldblood", 32);
            chances.Add("Soulpiercer", 30);
            chances.Add("Hunter", 49);
            chances.Add("Assassin", 51);
            chances.Add("Cutthroat", 60);
            chances.Add("Brute", 72);
            chances.Add("Duelist", 73);
            chances.Add("Berserker", 74);
            chances.Add("Bonebreaker", 69);
            chances.Add("Swordmaster", 88);
            chances.Add("Executioner", 67);
            chances.Add("Marauder", 60);
            chances.Add("Mercenary", 59);
            chances.Add("Fighter", 58);
            chances.Add("Warrior", 95);
            chances.Add("Bruiser", 49);
            chances.Add("Solider", 78);
            chances.Add("Thug", 77);
            chances.Add("Scout", 65);
            chances.Add("Savage", 41);
            chances.Add("Pugilist", 58);
            chances.Add("Corsair", 44);
            chances.Add("Sailor", 33);
            chances.Add("Stabber", 50);
            chances.Add("Thief", 55);
            chances.Add("Lightbringer", 45);
            chances.Add("Reaper", 20);
            chances.Add("Frozenhammer", 43);
            chances.Add("Icecrusher", 45);
            chances.Add("Soulshreder", 35);
            chances.Add("Blackblade", 40);
            chances.Add("Soulcalibur", 30);
            chances.Add("Splasher", 30);
            chances.Add("Pyromancer", 24);
            chances.Add("Cryomancer", 25);
            chances.Add("Thundercaller", 20);
            chances.Add("Venomancer", 23);
            chances.Add("Cultist", 32);
            chances.Add("Mage", 15);
            chances.Add("Cleric", 38);
            chances.Add("Reaver", 36);

            // Every key added above comes from skeletonTypes, so looking up any name in that array
            // here finds a value; looking up a name outside the table throws KeyNotFoundException
            // with the indexer.
            return chances;
        }
    }
}
