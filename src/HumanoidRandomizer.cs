/*
 * Turns a Skeleton, Draugr or Goblin instance into a named variant that carries one
 * weighted-random item set. On Awake it checks the prefab name and gathers the Humanoid,
 * MonsterAI, VisEquipment, ZNetView and animator. It loads default sets from VariantTypeCheck when
 * none are assigned, then swaps the animator controller and picks a set. It renames the creature
 * after the set and sets the animator's weaponStance; Goblins above level 1 also get goblin armor
 * by level. The chosen set name is stored on the ZDO, so later loads of the same network object
 * reuse it instead of rolling again.
 */
using LorvoRa.Monsters;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using UnityEngine;

namespace LorvoRa
{
    [Serializable]
    public class HumanoidRandomizer : MonoBehaviour
    {
        private ZNetView m_zview;
        private MonsterAI m_monsterAI;
        private Humanoid m_humanoid;
        private VisEquipment m_visEquipment;

        /// <summary>
        /// Display name. It starts as the Humanoid's own m_name and becomes the prototype name plus
        /// the set name.
        /// </summary>
        public string newName;
        /// <summary>
        /// Candidate sets, looked up by m_name against the weighted names. If this is null or empty
        /// at Awake, it is filled from VariantTypeCheck by prefab type.
        /// </summary>
        public List<Humanoid.ItemSet> itemSets;
        private Animator m_animator;
        /// <summary>
        /// Controller placed on the creature's animator during Awake; a null value here is assigned
        /// as is.
        /// </summary>
        public RuntimeAnimatorController sourceAnimator;

        private void Awake()
        {
            // The name check runs before any GetComponent, so objects of other types leave Awake
            // without being changed.
            if(!validatePrefab())
            {
                Debug.LogWarning("I should not  be randomized: " + gameObject.name);
                return;
            }
                
            
            m_zview = GetComponent<ZNetView>();
            m_monsterAI = GetComponent<MonsterAI>();
            m_humanoid = GetComponent<Humanoid>();
            m_animator = m_humanoid.m_animator;
            m_visEquipment = GetComponent<VisEquipment>();
            newName = m_humanoid.m_name;


            // check m_visEqupment and animator for null
            if ( m_visEquipment == null || m_animator == null || m_humanoid == null || m_monsterAI == null || m_zview == null)
            {
                Debug.LogWarning("[HUMANOID RANDOMIZER]Incomplete requirments for: " + gameObject.name);
                if(m_visEquipment == null)
                {
                    Debug.LogWarning("missing: VisEquipment  script");
                }
                if (m_animator == null)
                {
                    Debug.LogWarning("missing: animator");
                }
                if (m_humanoid == null)
                {
                    Debug.LogWarning("missing: Humanoid script");
                }
                if (m_monsterAI == null)
                {
                    Debug.LogWarning("missing: MonsterAi script");
                }
                if(m_zview == null)
                {
                    Debug.LogWarning("missing: ZnetView script");
                }
                return;
            }

            if(itemSets == null || itemSets.Count == 0)
            {
                setupItemSets();
            }

            setAnimatorControler();
            // True once a set has been stored on the ZDO, so a reloaded or remote instance keeps
            // the earlier choice.
            var chosen = m_zview.m_zdo.GetBool("humanoidRandomizerActive", false);
            PickRandomSet(chosen);
            setMonsterName();
            AddArmorPieces();
            // Applied after every successful randomization, whatever the type or set.
            m_monsterAI.m_minAttackInterval = 2.0f;
        }

        private void setupItemSets()
        {
            // The switch uses the cleaned prefab name, so "Draugr_Elite(Clone)" selects
            // itemSetsDraugrElite. The list reference is assigned directly, so the list itself is
            // shared between instances.
            string actualPrefabName = editZnetName(base.name);
            switch (actualPrefabName)
            {
                case "Skeleton":
                    itemSets = VariantTypeCheck.itemSetsSkeleton;
                    break;
                case "Skeleton_NoArcher":
                    itemSets = VariantTypeCheck.itemSetsSkeletonNoArcher;
                    break;
                case "Skeleton_Poison":
                    itemSets = VariantTypeCheck.itemSetsSkeletonPoison;
                    break;
                case "Draugr":
                    itemSets = VariantTypeCheck.itemSetsDraugr;
                    break;
                case "Draugr_Elite":
                    itemSets = VariantTypeCheck.itemSetsDraugrElite;
                    break;
                case "Draugr_Ranged":
                    itemSets = VariantTypeCheck.itemSetsDraugrRanged;
                    break;
                case "Goblin":
                    itemSets = VariantTypeCheck.itemSetsGoblin;
                    break;
                case "GoblinArcher":
                    itemSets = VariantTypeCheck.itemSetsGoblinArcher;
                    break;
                case "GoblinShaman":
                    itemSets = VariantTypeCheck.itemSetsGoblinShaman;
                    break;
            }
        }

        private bool validatePrefab()
        {
            string[] prefabNames = new string[] { "Skeleton", "Skeleton_NoArcher", "Skeleton_Poison", "Draugr", "Draugr_Elite", "Draugr_Ranged", "Goblin", "GoblinArcher", "GoblinShaman" };

            // Two steps: a substring test, then an exact match on the cleaned name.
            // "Skeleton_Poison(Clone)" passes both, while a name such as "SkeletonKing(Clone)"
            // passes the first and fails the second.
            bool contains = false;
            foreach(string name in prefabNames)
            {
                if (gameObject.name.Contains(name))
                {
                    contains = true;
                    break;
                }
            }

            if(!contains)
            {
                return false;
            }

            return prefabNames.Contains(editZnetName(gameObject.name));
        }

        private string editZnetName(string name)
        {
            // Example: "Goblin(Clone)" becomes "Goblin"; "Goblin (1)" is cut at the first "(" to
            // "Goblin " and trimmed to "Goblin".
            name = name.Replace("(Clone)", "");
            int index = name.IndexOf("(");

            if (index >= 0)
                name = name.Substring(0, index);


            return name.Trim();
        }

        private void setAnimatorControler()
        {
            // GetComponentInChildren checks this object itself before its children, so an Animator
            // on the root is used first.
            var childAnimator = this.gameObject.GetComponentInChildren<Animator>();

            if(childAnimator != null)
            {
                childAnimator.runtimeAnimatorController = sourceAnimator;
            }
            else
                m_animator.runtimeAnimatorController = sourceAnimator;
        }

        /// <summary>
        /// Reuses the stored name when chosen is true, and rolls otherwise. If the name is not in
        /// itemSets, it keeps rolling until a rolled name matches. Rolled names come only from
        /// VariantTypeCheck.weights, so itemSets must share at least one name with it.
        /// </summary>
        private void PickRandomSet(bool chosen = false)
        {
            string setName = "";
            
            if(chosen)
            {
                setName = m_zview.m_zdo.GetString("humanoidRandomizerSetName", "");
            }
            
            while(setName == "" || setName == null)
            {
                setName = getWeightedSetName();
            }

            if(setName == "" || setName == null)
            {
                Debug.LogWarning("No item set found");
                return;
            }


            Humanoid.ItemSet itemSet = itemSets.Find(x => x.m_name == setName) ;
            
            while( itemSet == null)
            {
                setName = getWeightedSetName();
                itemSet = itemSets.Find(x => x.m_name == setName);
            }
            
            // The name and the active flag are written to the ZDO, so the next Awake for this
            // object takes the chosen branch.
            m_zview.m_zdo.Set("humanoidRandomizerSetName", setName);
            m_itemSetName = setName;
            m_itemSetSimplified = setName;
            // m_randomSets becomes a one-element array, so this set is the only one it holds.
            m_humanoid.m_randomSets = new[] { itemSet };
            
            m_zview.m_zdo.Set("humanoidRandomizerActive", true);
        }

        /// <summary>
        /// Integer Random.Range excludes its upper bound, so roll runs from 1 to 99. Every key
        /// whose weight is above the roll becomes a candidate, and one candidate is picked
        /// uniformly. Example: with weights A=80 and B=30, a roll of 50 leaves only A, while a roll
        /// of 10 gives A or B at even odds. Higher weights therefore survive more rolls. If no
        /// weight exceeds the roll, it rolls again.
        /// </summary>
        private string getWeightedSetName()
        {
            int roll = UnityEngine.Random.Range(1, 100);
            List<string> candidates = new List<string>();

            while (candidates.Count == 0) { 
                candidates = new List<string>();

                foreach (KeyValuePair<string, int> kv in VariantTypeCheck.weights)
                {
                    if (kv.Value > roll)
                    {
                        candidates.Add(kv.Key);
                    }
                }

                if(candidates.Count == 0)
                {
                    roll = UnityEngine.Random.Range(1, 100);
                }
            }

            int index = UnityEngine.Random.Range(0, candidates.Count);

            return candidates[index];
        }

        private int weightedRoll()
        {
            return UnityEngine.Random.Range(0, itemSets.Count-1);
        }

        private void setMonsterName()
        {
            // Example: a prototype named X with set Reaper becomes "X Reaper". The name is
            // rewritten only when it differs.
            if (m_humanoid.m_name != prototypeName()+" "+m_itemSetSimplified)
            {
                newName = prototypeName() + " " + m_itemSetSimplified;
                m_humanoid.m_name = newName;
            }

            // The stance follows m_itemSetName, which PickRandomSet sets to the same value as
            // m_itemSetSimplified.
            setWeaponState(m_itemSetName);
        }

        private string prototypeName()
        {
            // Finds the registered prefab by cleaned name and uses its Humanoid m_name as the base
            // name. Skeleton_Poison gets "Rancid" instead. If no prefab matches, the current
            // m_name is returned.
            GameObject prototype = ZNetScene.instance.m_prefabs.Find(x => x.name == editZnetName(gameObject.name));
            if (prototype == null)
            {
                Debug.LogWarning("Original not found");
                return m_humanoid.m_name;
            }

            string name = prototype.GetComponent<Humanoid>().m_name;

            if (editZnetName(gameObject.name) == "Skeleton_Poison")
            {
                name = "Rancid";
            }

            return name;
        }

        private string simplifyName(string setName)
        {
            if (m_itemSetName.Contains("Guardian"))
            {
                return "Guardian";
            }
            else if (m_itemSetName.Contains("Marauder"))
            {
                return "Marauder";
            }
            else if (m_itemSetName.Contains("Warrior"))
            {
                return "Warrior";
            } else return setName;
        }

        private void setWeaponState(string setName)
        {
            // Reset to 0 first; names outside every case group also end at 0. The groups map to
            // stances 1 to 5, so for example Reaper gives 1 and Arbalist gives 4.
            m_animator.SetFloat("weaponStance", 0);

            switch (setName)
            {
                case "Sailor":
                case "Bonebreaker":
                case "Frozenhammer":
                case "Splasher":
                    m_animator.SetFloat("weaponStance", 3);
                    break;
                case "Swordmaster":
                case "Blackblade":
                case "Soulcalibur":
                    m_animator.SetFloat("weaponStance", 2);
                    break;
                case "Executioner":
                case "Reaper":
                case "Reaver":
                    m_animator.SetFloat("weaponStance", 1);
                    break;
                case "Arbalist":
                    m_animator.SetFloat("weaponStance", 4);
                    break;
                case "Stabber":
                case "Thief":
                case "Assassin":
                case "Cutthroat":
                case "Pugilist":
                case "Savage":
                case "Corsair":
                case "Lightbringer":
                    m_animator.SetFloat("weaponStance", 5);
                    break;
                default:
                    m_animator.SetFloat("weaponStance", 0);
                    break;
            }
        }


        public bool isNameSet = false;
        public string m_itemSetName = "";
        public string m_itemSetSimplified = "";
        public int m_weaponStance = 0;

        public void AddArmorPieces()
        {
            // Only Goblin and GoblinArcher clones above level 1 get extra armor. The check
            // compares exact names, so an instance named any other way gets none.
            if (this.m_humanoid.m_level == 1 || (this.gameObject.name != "Goblin(Clone)" && this.gameObject.name != "GoblinArcher(Clone)"))
            {
                return;
            }

            if (this.m_humanoid.m_level == 1)
            {
                return;
            }
            
            List<GameObject> itemList = new List<GameObject>();
            // Starts from the chosen set's items, so armor is appended and existing items are
            // kept.
            itemList.AddRange(this.m_humanoid.m_randomSets[0].m_items);
            GameObject goblinHelmet = ObjectDB.instance.m_items.Find(x => x.name == "GoblinHelmet");
            GameObject goblinArms = ObjectDB.instance.m_items.Find(x => x.name == "GoblinArmband");
            GameObject goblinShoulders = ObjectDB.instance.m_items.Find(x => x.name == "GoblinShoulders");
            GameObject goblinBands = ObjectDB.instance.m_items.Find(x => x.name == "GoblinLegband");
            // Armor accumulates by level: 2 adds the armband, 3 adds the legband, 4 adds the
            // helmet, and 5 to 7 also add the shoulders. An item already in the set under the same
            // name is not added twice, and levels above 7 add nothing. Example: level 3 yields the
            // set items plus GoblinArmband and GoblinLegband.
            switch (this.m_humanoid.m_level)
            {
                case 2:
                    if (itemList.Find(x => x.name == goblinArms.name) == null)
                    {
                        itemList.Add(goblinArms);
                    }
                    break;
                case 3:
                    if (itemList.Find(x => x.name == goblinArms.name) == null)
                    {
                        itemList.Add(goblinArms);
                    }
                    if (itemList.Find(x => x.name == goblinBands.name) == null)
                    {
                        itemList.Add(goblinBands);
                    }
                    break;
                case 4:
                    if (itemList.Find(x => x.name == goblinArms.name) == null)
                    {
                        itemList.Add(goblinArms);
                    }
                    if (itemList.Find(x => x.name == goblinBands.name) == null)
                    {
                        itemList.Add(goblinBands);
                    }
                    if (itemList.Find(x => x.name == goblinHelmet.name) == null)
                    {
                        itemList.Add(goblinHelmet);
                    }
                    break;
                case 5:
                case 6:
                case 7:
                    if (itemList.Find(x => x.name == goblinArms.name) == null)
                    {
                        itemList.Add(goblinArms);
                    }
                    if (itemList.Find(x => x.name == goblinBands.name) == null)
                    {
                        itemList.Add(goblinBands);
                    }
                    if (itemList.Find(x => x.name == goblinHelmet.name) == null)
                    {
                        itemList.Add(goblinHelmet);
                    }
                    if (itemList.Find(x => x.name == goblinShoulders.name) == null)
                    {
                        itemList.Add(goblinShoulders);
                    }
                    break;
            }
            // A new set object, so the set shared through VariantTypeCheck keeps its own items.
            this.m_humanoid.m_randomSets[0] = new Humanoid.ItemSet { m_name = this.m_humanoid.m_randomSets[0].m_name, m_items = itemList.ToArray() };
        }

    }
}
