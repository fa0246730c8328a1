/*
 * Gives each monster prefab that has a MonsterAI a MonsterHunger component and a list of items it
 * will eat, chosen from the prefab's name. setMonsters walks the monsters, and setFood sets the
 * consume ranges and fills MonsterAI.m_consumeItems from feed groups such as plants, meat, wood
 * and stone, or stone and ore. Each item is looked up by name in the given item prefab list.
 * Nothing is changed while names holds no entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoRa
{
    public class MonsterFeeding
    {
        static string[] names = new string[] { };
        /// <summary>
        /// Only prefabs with a MonsterAI are touched; the hunger component is added before setFood
        /// fills the diet.
        /// </summary>
        public void setMonsters(List<GameObject> monsters, List<GameObject> items)
        {
            if (names.Length == 0)
            {
                return;
            }
            foreach (GameObject gm in monsters)
            {
                if (gm.GetComponent<MonsterAI>())
                {
                    gm.AddComponent<MonsterHunger>();
                    setFood(gm, items);
                }
            }
        }

        private void setFood(GameObject monster, List<GameObject> items)
        {
            MonsterAI monsterAI = monster.GetComponent<MonsterAI>();
            // The same three ranges are set for every monster passed in, whatever it ends up
            // eating.
            monsterAI.m_consumeRange = 2f;
            monsterAI.m_consumeSearchInterval = 5f;
            monsterAI.m_consumeSearchRange = 100f;

            // Draugr names and AbominationNew get meat before the name checks below, which is why
            // the default case has to keep their list.
            var eatsMeat = (monster.name.Contains("Draugr") || monster.name == "AbominationNew") && monster.name != "EnemyShip";
            if (eatsMeat)
            {
                meatList(monsterAI, items);
            }

            // The checks run in order, so a name containing golem, Golem or IcePanther gets the
            // golem feed even if it would also count as graydwarf-like.
            if (monster.name.Contains("golem") || monster.name.Contains("Golem") || monster.name.Contains("IcePanther"))
            {
                golemFeed(monsterAI, items);
            } else if(isGraydwarfish(monster.name))
            {
                greyDwarfsFeed(monsterAI, items);
            } else
            {
                // The named cases append to the list MonsterAI already holds rather than replacing
                // it.
                switch (monster.name)
                {
                    case "Chicken":
                    case "Chick":
                    case "Goat":
                    case "Kid":
                    case "Elk":
                        chickenFeed(monsterAI, items);
                        break;
                    // Crab and Neck prefabs get the plant feed plus raw fish and fishing bait.
                    case "CrabSea":
                    case "Neck":
                    case "CrabLeaf":
                    case "CrabStone":
                        chickenFeed(monsterAI, items);
                        monsterAI.m_consumeItems.Add(GetItem(items, "FishRaw"));
                        monsterAI.m_consumeItems.Add(GetItem(items, "FishingBait"));
                        break;
                    case "Boar":
                    case "Lox":
                    case "Bear":
                        boarFeed(monsterAI, items);
                        break;
                    case "Wolf":
                    case "Ulv":
                    case "Fenring":
                    case "Troll":
                    case "Yotun":
                    case "Frostbjorn":
                        wolfFeed(monsterAI, items);
                        break;
                    default:
                        // Any other name gets a new empty list; Draugr and AbominationNew keep
                        // the meat added above.
                        if (!eatsMeat)
                            monsterAI.m_consumeItems = new List<ItemDrop>();
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the ItemDrop of the first prefab with exactly this name, or null when no such
        /// prefab exists or it has no ItemDrop.
        /// </summary>
        private ItemDrop GetItem(List<GameObject> items, string name)
        {
            GameObject item = items.Find(x => x.name == name);
            ItemDrop drop = null;
            if(item != null)
            {
                drop = item.GetComponent<ItemDrop>();
            }
            return drop;
        }

        /// <summary>
        /// Greyling and Greyd are matched as substrings, but Abomination only as the exact name, so
        /// AbominationNew does not count here.
        /// </summary>
        private bool isGraydwarfish(string name)
        {
            return name.Contains("Greyling") || name.Contains("Greyd") || name == "Abomination";
        }

        private void greyDwarfsFeed(MonsterAI monsterAI, List<GameObject> items)
        {
            AddConsumeItem(monsterAI, GetItem(items, "Wood"));
            AddConsumeItem(monsterAI, GetItem(items, "ElderBark"));
            AddConsumeItem(monsterAI, GetItem(items, "Stone"));
            AddConsumeItem(monsterAI, GetItem(items, "RoundLog"));
            AddConsumeItem(monsterAI, GetItem(items, "FineWood"));
        }

        private void golemFeed(MonsterAI monsterAI, List<GameObject> items)
        {
            AddConsumeItem(monsterAI, GetItem(items, "Stone"));
            AddConsumeItem(monsterAI, GetItem(items, "Obsidian"));
            AddConsumeItem(monsterAI, GetItem(items, "CopperOre"));
            AddConsumeItem(monsterAI, GetItem(items, "IronOre"));
            AddConsumeItem(monsterAI, GetItem(items, "TinOre"));
            AddConsumeItem(monsterAI, GetItem(items, "SilverOre"));
            AddConsumeItem(monsterAI, GetItem(items, "Crystal"));
        }

        /// <summary>
        /// A null item is skipped, so a name missing from the item list is simply left out of the
        /// diet.
        /// </summary>
        private void AddConsumeItem(MonsterAI monster, ItemDrop item)
        {
            if(item != null)
            {
                monster.m_consumeItems.Add(item);
            }
        }

        private void chickenFeed(MonsterAI monsterAI, List<GameObject> items)
        {
            plantList(monsterAI, items);
        }
        private void boarFeed(MonsterAI monsterAI, List<GameObject> items)
        {
            plantList(monsterAI, items);
            meatList(monsterAI, items);
        }
        private void wolfFeed(MonsterAI monsterAI, List<GameObject> items)
        {
            meatList(monsterAI, items);
            AddConsumeItem(monsterAI, GetItem(items, "SerpentMeat"));
        }

        /// <summary>
        /// Shared by chickenFeed and boarFeed.
        /// </summary>
        private void plantList(MonsterAI monsterAI, List<GameObject> items)
        {
            AddConsumeItem(monsterAI, GetItem(items, "Carrot"));
            AddConsumeItem(monsterAI, GetItem(items, "Turnip"));
            AddConsumeItem(monsterAI, GetItem(items, "Potato"));
            AddConsumeItem(monsterAI, GetItem(items, "RedKelp"));
            AddConsumeItem(monsterAI, GetItem(items, "Thistle"));
            AddConsumeItem(monsterAI, GetItem(items, "Dandelion"));
            AddConsumeItem(monsterAI, GetItem(items, "Apple"));
            AddConsumeItem(monsterAI, GetItem(items, "Mushroom"));
            AddConsumeItem(monsterAI, GetItem(items, "MushroomYellow"));
            AddConsumeItem(monsterAI, GetItem(items, "Honey"));
        }

        /// <summary>
        /// Shared by boarFeed, wolfFeed and the Draugr and AbominationNew branch in setFood.
        /// </summary>
        private void meatList(MonsterAI monsterAI, List<GameObject> items)
        {
            AddConsumeItem(monsterAI, GetItem(items, "BearMeat"));
            AddConsumeItem(monsterAI, GetItem(items, "ChickenMeat"));
            AddConsumeItem(monsterAI, GetItem(items, "LoxMeat"));
            AddConsumeItem(monsterAI, GetItem(items, "RawMeat"));
            AddConsumeItem(monsterAI, GetItem(items, "DeerMeat"));
            AddConsumeItem(monsterAI, GetItem(items, "WolfMeat"));
            AddConsumeItem(monsterAI, GetItem(items, "Entrails"));
            AddConsumeItem(monsterAI, GetItem(items, "FishRaw"));
            AddConsumeItem(monsterAI, GetItem(items, "Honey"));
        }


    }
}
