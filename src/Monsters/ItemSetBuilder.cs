/*
 * Builds fixed-equipment variants of humanoid monster prefabs from a list of item prefabs looked
 * up by name. After setup supplies that list, CreateItemSets strips the source monster's own
 * equipment and makes sure it has a HumanoidRandomizer that holds the given animator controller.
 * It then picks named ItemSets by the monster's name and records them in a matching static
 * VariantTypeCheck list and on the randomizer. Finally GeneratePrefabs clones the monster once per
 * set. CreateSet turns a set name into an item array, with changes for goblins, the goblin shaman
 * and Draugr_Elite. The clones pile up in prefabs across calls, while itemSets is scratch space
 * emptied at the end of each CreateItemSets; fixAllReferences separately adjusts the hand attach
 * points of certain models in the same item list.
 */
using static Humanoid;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoRa.Monsters
{
    public class ItemSetBuilder
    {
        /// <summary>
        /// Scratch list that one CreateItemSets call fills and empties at its end. The ItemSet
        /// objects it held stay reachable through the randomizer's list and the static
        /// VariantTypeCheck lists, which received copies of the references.
        /// </summary>
        public List<ItemSet> itemSets = new List<ItemSet>();
        /// <summary>
        /// The filtered branches of CreateItemSets walk this array in order, so the built sets
        /// follow this order. A name that a VariantTypeCheck list contains but this array lacks is
        /// never built. CreateSet has a case for each name here, and also one for "Arbalist", which
        /// this array does not contain.
        /// </summary>
        public static string[] setNames = new string[]
        {"Guardian", "Protector","Vanguard","Defender", "Sentry", "Warden", "Archer",
        "Firestarter", "Sharpshooter", "Coldblood", "Soulpiercer", "Hunter", "Assassin",
        "Cutthroat", "Brute", "Duelist", "Berserker", "Bonebreaker", "Swordmaster","Executioner",
        "Marauder", "Mercenary", "Fighter","Warrior","Bruiser","Solider","Thug","Scout","Savage","Pugilist",
        "Corsair","Sailor","Stabber","Thief","Lightbringer","Reaper","Frozenhammer","Icecrusher",
        "Soulshreder","Blackblade","Soulcalibur","Splasher","Pyromancer","Cryomancer","Thundercaller",
        "Venomancer","Cultist","Mage","Cleric","Reaver"};
        /// <summary>
        /// Starts empty and is replaced wholesale by setup, so any FindItem call made before setup
        /// finds nothing and returns null.
        /// </summary>
        private List<GameObject> items = new List<GameObject>();
        /// <summary>
        /// Every variant clone from every GeneratePrefabs call is appended here, and nothing in
        /// this class clears it.
        /// </summary>
        public List<GameObject> prefabs = new List<GameObject>();

        /// <summary>
        /// Exact object names that fixAllReferences looks for in the item list.
        /// </summary>
        private string[] modelsToChange = { "Draugr", "Draugr_ragdoll", "Draugr_Elite", "Draugr_elite_ragdoll", "Draugr_Ranged", "Draugr_ranged_ragdoll" };
        /// <summary>
        /// For each name in modelsToChange, the first object in items with that exact name has its
        /// hand attach points adjusted by fixAttach. A name with no match is only logged, so the
        /// method depends on setup having run first.
        /// </summary>
        public void fixAllReferences()
        {
            foreach (string name in modelsToChange)
            {
                // List.Find returns null when no element matches, which leads to the warning
                // branch below.
                GameObject modelToFix = items.Find(x => x.name == name);

                if (modelToFix != null)
                {
                    fixAttach(modelToFix);
                }
                else
                {
                    Debug.LogWarning("Model to fix attach not found: " + name);
                }
            }
        }

        /// <summary>
        /// Keeps a reference to the caller's list rather than a copy, so later changes the caller
        /// makes to that list are seen by FindItem and fixAllReferences.
        /// </summary>
        public void setup(List<GameObject> itemList)
        {
            items = itemList;
        }

        /// <summary>
        /// The order of steps matters. ClearEq changes the source monster before any cloning, so
        /// clones start without its original equipment. The randomizer and controller are set on
        /// the source, the sets are built, and then GeneratePrefabs clones that same source. A null
        /// monster is logged and nothing else changes.
        /// </summary>
        public void CreateItemSets(GameObject monster, RuntimeAnimatorController runtimeAnimatorController)
        {
            if (monster == null)
            {
                Debug.LogWarning("monster not found");
                return;
            }

            // ClearEq also calls GetComponent on the attack_punch_bal item it finds, so the list
            // given to setup must contain an item with that name.
            ClearEq(monster);

            // An existing randomizer is reused, so a second call for the same monster does not add
            // a second component.
            HumanoidRandomizer randomizer = monster.GetComponent<HumanoidRandomizer>();

            if (randomizer == null)
            {
                randomizer = monster.AddComponent<HumanoidRandomizer>();
            }

            // A null controller is only logged and leaves the randomizer's previous value. This
            // method carries on, and GeneratePrefabs later hands that same null to each clone's
            // Animator.
            setAnimatorControler(runtimeAnimatorController, randomizer);

            // Sets are chosen by exact monster name. An unlisted name builds no sets;
            // GeneratePrefabs then logs "No list set" and makes no clones, while the randomizer
            // still receives an empty list.
            switch (monster.name)
            {
                // Goblin archers get a fixed list instead of a filter. The bow sets pick goblin
                // bows inside CreateSet, and every set for this monster also begins with the
                // GoblinLoin item.
                case "GoblinArcher":
                    itemSets.Add(CreateSet("Archer", monster.name));
                    itemSets.Add(CreateSet("Firestarter", monster.name));
                    itemSets.Add(CreateSet("Sharpshooter", monster.name));
                    itemSets.Add(CreateSet("Coldblood", monster.name));
                    itemSets.Add(CreateSet("Soulpiercer", monster.name));
                    itemSets.Add(CreateSet("Cleric", monster.name));

                    // The static lists are appended to, not replaced, so calling again for the
                    // same monster adds its sets a second time.
                    VariantTypeCheck.itemSetsGoblinArcher.AddRange(itemSets);

                    break;
                case "Goblin":
                    // A name is built only if it is both in setNames and in
                    // VariantTypeCheck.goblinTypes, and the resulting order follows setNames.
                    foreach (var setName in setNames)
                    {
                        if (VariantTypeCheck.goblinTypes.Contains(setName))
                            itemSets.Add(CreateSet(setName, monster.name));
                    }

                    // Each goblin set starts with GoblinLoin, because CreateSet adds it for the
                    // names Goblin and GoblinArcher before choosing weapons.
                    VariantTypeCheck.itemSetsGoblin.AddRange(itemSets);

                    break;
                case "Draugr":
                    // Same filter as the goblin branch, using VariantTypeCheck.draugrTypes. The
                    // bow and heal choices in CreateSet resolve to the draugr items for this name.
                    foreach (var setName in setNames)
                    {
                        if (VariantTypeCheck.draugrTypes.Contains(setName))
                            itemSets.Add(CreateSet(setName, monster.name));
                    }

                    VariantTypeCheck.itemSetsDraugr.AddRange(itemSets);

                    break;
                // Nine fixed sets. The bow sets use draugr bows, and the caster sets get both
                // spell hands because the name is not Draugr_Elite.
                case "Draugr_Ranged":
                    itemSets.Add(CreateSet("Archer", monster.name));
                    itemSets.Add(CreateSet("Firestarter", monster.name));
                    itemSets.Add(CreateSet("Sharpshooter", monster.name));
                    itemSets.Add(CreateSet("Coldblood", monster.name));
                    itemSets.Add(CreateSet("Soulpiercer", monster.name));
                    itemSets.Add(CreateSet("Cleric", monster.name));
                    itemSets.Add(CreateSet("Venomancer", monster.name));
                    itemSets.Add(CreateSet("Cultist", monster.name));
                    itemSets.Add(CreateSet("Cryomancer", monster.name));

                    VariantTypeCheck.itemSetsDraugrRanged.AddRange(itemSets);

                    break;
                // For this name, CreateSet leaves out left-hand and shield items, and in most of
                // those cases adds attack_kick_unarmed_bal instead.
                case "Draugr_Elite":
                    foreach (var setName in setNames)
                    {
                        if (VariantTypeCheck.draugrEliteTypes.Contains(setName))
                            itemSets.Add(CreateSet(setName, monster.name));
                    }

                    VariantTypeCheck.itemSetsDraugrElite.AddRange(itemSets);

                    break;
                // Both skeleton names share the skeletonTypes filter. CreateSet's bow switches
                // have no case for Skeleton_NoArcher, so bow sets built for it hold no bow; the
                // removals below drop them along with the caster sets.
                case "Skeleton":
                case "Skeleton_NoArcher":
                    foreach (var setName in setNames)
                    {
                        if (VariantTypeCheck.skeletonTypes.Contains(setName))
                            itemSets.Add(CreateSet(setName, monster.name));
                    }

                    if (monster.name == "Skeleton_NoArcher")
                    {

                        // Each RemoveAll drops sets by exact name, and a name not present removes
                        // nothing. The removals run before the AddRange below, so the static list
                        // receives only the remaining sets.
                        itemSets.RemoveAll(x => x.m_name == "Archer");
                        itemSets.RemoveAll(x => x.m_name == "Firestarter");
                        itemSets.RemoveAll(x => x.m_name == "Sharpshooter");
                        itemSets.RemoveAll(x => x.m_name == "Coldblood");
                        itemSets.RemoveAll(x => x.m_name == "Soulpiercer");
                        itemSets.RemoveAll(x => x.m_name == "Cleric");
                        itemSets.RemoveAll(x => x.m_name == "Venomancer");
                        itemSets.RemoveAll(x => x.m_name == "Cultist");
                        itemSets.RemoveAll(x => x.m_name == "Cryomancer");
                        VariantTypeCheck.itemSetsSkeletonNoArcher.AddRange(itemSets);
                    }
                    else
                        VariantTypeCheck.itemSetsSkeleton.AddRange(itemSets);

                    break;
                // Bow sets here use skeleton bows. GeneratePrefabs renames clones of this monster
                // with a "Rancid" prefix.
                case "Skeleton_Poison":
                    foreach (var setName in setNames)
                    {
                        if (VariantTypeCheck.skeletonGreenTypes.Contains(setName))
                            itemSets.Add(CreateSet(setName, monster.name));
                    }

                    VariantTypeCheck.itemSetsSkeletonPoison.AddRange(itemSets);

                    break;
                // For this name, CreateSet gives caster sets the bone staff, and most of them also
                // get cast_protect_caster_bal in place of spell hands. No loin item is added,
                // because that check matches only Goblin and GoblinArcher.
                case "GoblinShaman":
                    foreach (var setName in setNames)
                    {
                        if (VariantTypeCheck.goblinShaman.Contains(setName))
                            itemSets.Add(CreateSet(setName, monster.name));
                    }
                    VariantTypeCheck.itemSetsGoblinShaman.AddRange(itemSets);

                    break;
            }


            // Drops any set named "Arbalist" before the sets are handed to the randomizer and to
            // GeneratePrefabs.
            itemSets.RemoveAll(x => x.m_name == "Arbalist");
            // A fresh list is filled here because itemSets is cleared at the end of this method.
            // Assigning itemSets itself would leave the randomizer holding an empty list.
            randomizer.itemSets = new List<ItemSet>();
            randomizer.itemSets.AddRange(itemSets);

            // This must run before the Clear below, since it iterates the same list.
            GeneratePrefabs(monster, itemSets, runtimeAnimatorController);

            // Only the scratch list is emptied; the ItemSet objects live on in the randomizer and
            // the static lists.
            itemSets.Clear();
        }

        /// <summary>
        /// Makes one clone of gameObject per set and appends each to prefabs. A null object or an
        /// empty list is logged and nothing is made. Sets with a null or empty name, failed clones
        /// and clones without a Humanoid are logged and skipped, while the other sets are still
        /// processed.
        /// </summary>
        public void GeneratePrefabs(GameObject gameObject, List<ItemSet> list, RuntimeAnimatorController runtimeAnimatorController)
        {
            if (gameObject == null)
            {
                Debug.LogWarning("No game object to work with");
                return;
            }
            if (list == null || list.Count == 0)
            {
                Debug.LogWarning("No list set");
                return;
            }

            foreach (var set in list)
            {
                if (set.m_name == null || set.m_name == "")
                {
                    Debug.LogWarning("No set name: " + gameObject.name);
                    continue;
                }

                // The clone's name joins the source name and the set name, for example "Draugr"
                // and "Archer" give "Draugr_Variant_Archer".
                GameObject cloned = Launch.cloneMe(gameObject, gameObject.name + "_Variant_" + set.m_name);
                if (cloned == null)
                {
                    Debug.LogWarning("Unable to clone: " + gameObject.name);
                    continue;
                }

                var humanoid = cloned.GetComponent<Humanoid>();

                if (humanoid == null)
                {
                    Debug.LogWarning("Unable to getHumanoid: " + cloned.name);
                    continue;
                }

                // Assigns the set's array itself, so this ItemSet and the clone's Humanoid share
                // one array.
                humanoid.m_defaultItems = set.m_items;

                //remove randomizer from prefab
                HumanoidRandomizer randomizer = cloned.GetComponent<HumanoidRandomizer>();
                // Object.Destroy in Unity takes effect at the end of the frame, so the component
                // is still attached while the rest of this iteration runs.
                if (randomizer != null)
                {
                    Object.Destroy(randomizer);
                }

                // For this monster the display name is replaced before the suffix is added; for
                // example, the "Archer" set gives "Rancid Archer".
                if (gameObject.name == "Skeleton_Poison")
                {
                    humanoid.m_name = "Rancid";
                }

                // Other monsters keep their inherited m_name, followed by a space and the set
                // name.
                humanoid.m_name = humanoid.m_name + " " + set.m_name;

                // The controller passed to CreateItemSets goes to the first Animator found on the
                // clone or its children.
                Animator animator = cloned.GetComponentInChildren<Animator>();
                animator.runtimeAnimatorController = runtimeAnimatorController;

                // The stance follows the set name, for example "Blackblade" gives 2 and "Hunter"
                // falls to the default 0.
                animator.SetFloat("weaponStance", getWeaponStance(set.m_name));

                prefabs.Add(cloned);
                Debug.Log("Generated variant: " + cloned.name);
            }
        }

        /// <summary>
        /// The animator's weaponStance value for a set's weapon, used by both GeneratePrefabs
        /// methods.
        /// </summary>
        public static float getWeaponStance(string setName)
        {
            // Matching is exact and case-sensitive. Any set name not listed gets 0, so a new
            // two-handed set needs a case here to get a different stance. Savage and Pugilist both
            // map to 5.
            switch (setName)
            {
                case "Sailor":
                case "Bonebreaker":
                case "Frozenhammer":
                case "Splasher":
                    return 3; //2x2m sledge
                case "Swordmaster":
                case "Blackblade":
                case "Soulcalibur":
                    return 2; //2x2m bastard sword
                case "Executioner":
                case "Reaper":
                case "Reaver":
                    return 1; //2x2m axe
                case "Arbalist":
                    return 4;
                case "Assassin":
                case "Cutthroat":
                case "Corsair":
                case "Savage":
                case "Pugilist":
                    return 5;
                default:
                    return 0; //1x1m
            }
        }

        /// <summary>
        /// Changes the source monster itself, before any clone is made. Default items, random
        /// shields, random weapons and random sets are emptied. Random armor is replaced only for
        /// GoblinShaman, so other monsters keep whatever random armor they already had. The unarmed
        /// weapon becomes the ItemDrop of attack_punch_bal.
        /// </summary>
        private void ClearEq(GameObject gameObject)
        {
            var humanoid = gameObject.GetComponent<Humanoid>();
            humanoid.m_defaultItems = new GameObject[] { };
            if (gameObject.name == "GoblinShaman")
            {
                List<GameObject> listArmor = new List<GameObject>();

                // FindItem returns null for a missing name, and that null would be stored in the
                // armor array.
                listArmor.Add(FindItem("GoblinShaman_Headdress_antlers"));
                listArmor.Add(FindItem("GoblinShaman_Headdress_feathers"));

                humanoid.m_randomArmor = listArmor.ToArray();
            }
            humanoid.m_randomShield = new GameObject[] { };
            humanoid.m_randomWeapon = new GameObject[] { };
            humanoid.m_randomSets = new ItemSet[] { };
            humanoid.m_unarmedWeapon = FindItem("attack_punch_bal").GetComponent<ItemDrop>();
        }

        /// <summary>
        /// Stores the controller on the randomizer only when it is not null; otherwise the
        /// randomizer keeps its previous sourceAnimator.
        /// </summary>
        private void setAnimatorControler(RuntimeAnimatorController runtimeAnimatorController, HumanoidRandomizer randomizer)
        {
            if (runtimeAnimatorController == null)
            {
                Debug.LogWarning("ANimator not found!");
                return;
            }

            randomizer.sourceAnimator = runtimeAnimatorController;
        }

        /// <summary>
        /// Renames the VisEquipment's two hand transforms and moves them. Both get the same y
        /// offset, and the z offsets are mirrored: +0.0002 for the left hand and -0.0002 for the
        /// right.
        /// </summary>
        private void fixAttach(GameObject gameObject)
        {
            var visEq = gameObject.GetComponent<VisEquipment>();

            visEq.m_leftHand.name = "LeftHand_Attach";
            visEq.m_leftHand.localPosition = new Vector3(0, 0.0009f, 0.0002f);

            visEq.m_rightHand.name = "RightHand_Attach";
            visEq.m_rightHand.localPosition = new Vector3(0, 0.0009f, -0.0002f);
        }

        /// <summary>
        /// Builds one ItemSet by looking up items by name, in the order added. An unknown set name
        /// yields only the goblin loin, or an empty array for other monsters. A missing item name
        /// adds a null entry, because FindItem returns null when nothing matches.
        /// </summary>
        private ItemSet CreateSet(string setName, string monsterName)
        {
            ItemSet itemSet = new ItemSet();
            itemSet.m_name = setName;
            List<GameObject> pickedItems = new List<GameObject>();

            // GoblinShaman does not match this check, so shaman sets get no loin.
            if (monsterName == "Goblin" || monsterName == "GoblinArcher")
            {
                pickedItems.Add(FindItem("GoblinLoin"));
            }

            switch (setName)
            {
                // Caster sets share three paths. GoblinShaman gets the bone staff plus the protect
                // cast. Draugr_Elite gets one right-hand item. Every other monster gets a
                // right-hand and a left-hand item. For Cleric, that pair is the poison spell hand
                // plus the base staff, while Draugr_Elite gets only the right-hand staff.
                case "Cleric":
                    if (monsterName != "GoblinShaman")
                    {
                        if (monsterName != "Draugr_Elite")
                        {
                            pickedItems.Add(FindItem("spellhand_right_poison_bal"));
                            pickedItems.Add(FindItem("base_staff_left_bal"));
                        }
                        else
                        {
                            pickedItems.Add(FindItem("base_staff_right_bal"));
                        }
                    }
                    else
                    {
                        pickedItems.Add(FindItem("GoblinShaman_Staff_Bones"));
                        pickedItems.Add(FindItem("cast_protect_caster_bal"));
                    }

                    // The heal item depends on the monster, for example Draugr_Ranged gets
                    // heal_draugr_bal and Skeleton gets heal_base_bal.
                    pickedItems.Add(FindItem(getHealName(monsterName)));
                    pickedItems.Add(FindItem("thunderbolt_bal"));
                    pickedItems.Add(FindItem("spiritbolt_bal"));
                    break;

                // Same hand pattern as Cleric, with fire spell hands; every Pyromancer gets the
                // three fire attacks below, whatever the monster.
                case "Pyromancer":
                    if (monsterName != "GoblinShaman")
                    {
                        pickedItems.Add(FindItem("spellhand_right_fire_bal"));

                        if (monsterName != "Draugr_Elite")
                        {
                            pickedItems.Add(FindItem("spellhand_left_fire_bal"));
                        }
                    }
                    else
                    {
                        pickedItems.Add(FindItem("GoblinShaman_Staff_Bones"));
                        pickedItems.Add(FindItem("cast_protect_caster_bal"));
                    }

                    pickedItems.Add(FindItem("fireball_bal"));
                    pickedItems.Add(FindItem("fire_spray_bal"));
                    pickedItems.Add(FindItem("firebomb_bal"));
                    break;
                // Cryomancer follows the same hand pattern, with one spell item.
                case "Cryomancer":
                    if (monsterName != "GoblinShaman")
                    {
                        pickedItems.Add(FindItem("spellhand_right_ice_bal"));

                        if (monsterName != "Draugr_Elite")
                        {
                            pickedItems.Add(FindItem("spellhand_left_ice_bal"));
                        }
                    }
                    else
                    {
                        pickedItems.Add(FindItem("GoblinShaman_Staff_Bones"));
                        pickedItems.Add(FindItem("cast_protect_caster_bal"));
                    }
                    pickedItems.Add(FindItem("frostbolt_bal"));
                    break;
                // Thundercaller: same hand pattern, with thunder spell hands and one bolt.
                case "Thundercaller":
                    if (monsterName != "GoblinShaman")
                    {
                        pickedItems.Add(FindItem("spellhand_right_thunder_bal"));

                        if (monsterName != "Draugr_Elite")
                        {
                            pickedItems.Add(FindItem("spellhand_left_thunder_bal"));
                        }
                    }
                    else
                    {
                        pickedItems.Add(FindItem("GoblinShaman_Staff_Bones"));
                        pickedItems.Add(FindItem("cast_protect_caster_bal"));
                    }

                    pickedItems.Add(FindItem("thunderbolt_bal"));
                    break;
                // Venomancer: same hand pattern, with poison spell hands, a bolt and a spray.
                case "Venomancer":
                    if (monsterName != "GoblinShaman")
                    {
                        pickedItems.Add(FindItem("spellhand_right_poison_bal"));

                        if (monsterName != "Draugr_Elite")
                        {
                            pickedItems.Add(FindItem("spellhand_left_poison_bal"));
                        }
                    }
                    else
                    {
                        pickedItems.Add(FindItem("GoblinShaman_Staff_Bones"));
                        pickedItems.Add(FindItem("cast_protect_caster_bal"));
                    }

                    pickedItems.Add(FindItem("poisonbolt_bal"));
                    pickedItems.Add(FindItem("poison_spray_bal"));
                    break;
                // Cultist: same hand pattern, with spirit spell hands, a spray and a bolt.
                case "Cultist":
                    if (monsterName != "GoblinShaman")
                    {
                        pickedItems.Add(FindItem("spellhand_right_spirit_bal"));

                        if (monsterName != "Draugr_Elite")
                        {
                            pickedItems.Add(FindItem("spellhand_left_spirit_bal"));
                        }
                    }
                    else
                    {
                        pickedItems.Add(FindItem("GoblinShaman_Staff_Bones"));
                        pickedItems.Add(FindItem("cast_protect_caster_bal"));
                    }

                    pickedItems.Add(FindItem("spirit_spray_bal"));
                    pickedItems.Add(FindItem("spiritbolt_bal"));
                    break;
                // Unlike the other caster sets, the shaman's Mage set gets the bone staff without
                // the protect cast. Every monster's Mage set ends with the same nine spell items.
                case "Mage":
                    if (monsterName != "GoblinShaman")
                    {
                        pickedItems.Add(FindItem("spellhand_right_mage_bal"));

                        if (monsterName != "Draugr_Elite")
                        {
                            pickedItems.Add(FindItem("spellhand_left_mage_bal"));
                        }
                    }
                    else
                    {
                        pickedItems.Add(FindItem("GoblinShaman_Staff_Bones"));
                    }

                    pickedItems.Add(FindItem("spiritbolt_bal"));
                    pickedItems.Add(FindItem("poisonbolt_bal"));
                    pickedItems.Add(FindItem("thunderbolt_bal"));
                    pickedItems.Add(FindItem("frostbolt_bal"));
                    pickedItems.Add(FindItem("fireball_bal"));
                    pickedItems.Add(FindItem("fire_spray_bal"));
                    pickedItems.Add(FindItem("poison_spray_bal"));
                    pickedItems.Add(FindItem("spirit_spray_bal"));
                    pickedItems.Add(FindItem("firebomb_bal"));
                    break;
                // The bow depends on the monster. Names without a case here, such as Draugr_Elite,
                // GoblinShaman or Skeleton_NoArcher, get no bow, which leaves an empty set for
                // those three.
                case "Archer":
                    switch (monsterName)
                    {
                        case "Draugr":
                        case "Draugr_Ranged":
                            pickedItems.Add(FindItem("draugr_bow_base_bal"));
                            break;

                        case "Goblin":
                        case "GoblinArcher":

                            pickedItems.Add(FindItem("goblin_bow_base_bal"));
                            break;
                        case "Skeleton":
                        case "Skeleton_Poison":
                            pickedItems.Add(FindItem("skeleton_bow_base_bal"));
                            break;
                    }
                    break;
                case "Firestarter":
                    switch (monsterName)
                    {
                        case "Draugr":
                        case "Draugr_Ranged":
                            pickedItems.Add(FindItem("draugr_bow_fire_bal"));
                            break;

                        case "Goblin":
                        case "GoblinArcher":

                            pickedItems.Add(FindItem("goblin_bow_fire_bal"));
                            break;
                        case "Skeleton":
                        case "Skeleton_Poison":
                            pickedItems.Add(FindItem("skeleton_bow_fire_bal"));
                            break;
                    }
                    break;
                case "Sharpshooter":
                    switch (monsterName)
                    {
                        case "Draugr":
                        case "Draugr_Ranged":
                            pickedItems.Add(FindItem("draugr_bow_poison_bal"));
                            break;

                        case "Goblin":
                        case "GoblinArcher":
                            pickedItems.Add(FindItem("goblin_bow_poison_bal"));
                            break;
                        case "Skeleton":
                        case "Skeleton_Poison":
                            pickedItems.Add(FindItem("skeleton_bow_poison_bal"));
                            break;
                    }
                    break;
                case "Coldblood":
                    switch (monsterName)
                    {
                        case "Draugr":
                        case "Draugr_Ranged":
                            pickedItems.Add(FindItem("draugr_bow_frost_bal"));
                            break;

                        case "Goblin":
                        case "GoblinArcher":

                            pickedItems.Add(FindItem("goblin_bow_frost_bal"));
                            break;
                        case "Skeleton":
                        case "Skeleton_Poison":
                            pickedItems.Add(FindItem("skeleton_bow_frost_bal"));
                            break;
                    }
                    break;
                case "Soulpiercer":
                    switch (monsterName)
                    {
                        case "Draugr":
                        case "Draugr_Ranged":
                            pickedItems.Add(FindItem("draugr_bow_spirit_bal"));
                            break;

                        case "Goblin":
                        case "GoblinArcher":

                            pickedItems.Add(FindItem("goblin_bow_spirit_bal"));
                            break;
                        case "Skeleton":
                        case "Skeleton_Poison":
                            pickedItems.Add(FindItem("skeleton_bow_spirit_bal"));
                            break;
                    }
                    break;
                // Crossbow plus its shot item; CreateItemSets removes any set with this name
                // before it reaches the randomizer or the clones.
                case "Arbalist":

                    pickedItems.Add(FindItem("base_arbalest_bal"));
                    pickedItems.Add(FindItem("arbalest_shoot_bal"));
                    break;
                // Spear set. Every monster except Draugr_Elite gets the buckler and shield slam,
                // Draugr_Elite gets a kick instead, and all end with the punch.
                case "Hunter":
                    pickedItems.Add(FindItem("base_spear_bal"));
                    pickedItems.Add(FindItem("spear_throw_bal"));
                    pickedItems.Add(FindItem("dual_pierce_bal"));

                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("ShieldBronzeBuckler"));
                        pickedItems.Add(FindItem("shield_slam_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    pickedItems.Add(FindItem("attack_punch_bal"));
                    break;
                case "Corsair":
                    pickedItems.Add(FindItem("base_saber_right_bal"));

                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("base_saber_left_bal"));
                        pickedItems.Add(FindItem("dual_pierce_bal"));
                        pickedItems.Add(FindItem("dual_pierce_slash_bal"));
                        pickedItems.Add(FindItem("left_blade_bal"));
                        pickedItems.Add(FindItem("left_special_bal"));
                    }

                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    break;
                // Guardian, Defender, Warden, Protector, Vanguard and Sentry share one layout: a
                // right-hand weapon with its attacks, kick and punch. They differ only in the
                // weapon and the shield. Draugr_Elite gets no shield and one more kick entry
                // instead.
                case "Guardian":
                    pickedItems.Add(FindItem("base_mace_right_bal"));
                    pickedItems.Add(FindItem("right_blunt_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("right_specialBlunt_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("ShieldBronzeBuckler"));
                        pickedItems.Add(FindItem("shield_slam_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    break;
                case "Defender":
                    pickedItems.Add(FindItem("base_mace_right_bal"));
                    pickedItems.Add(FindItem("right_blunt_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("right_specialBlunt_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("ShieldIronTower"));
                        pickedItems.Add(FindItem("shield_slam_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    break;
                case "Warden":
                    pickedItems.Add(FindItem("base_sword_right_bal"));
                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("ShieldWood"));
                        pickedItems.Add(FindItem("shield_slam_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    break;
                case "Protector":
                    pickedItems.Add(FindItem("base_sword_right_bal"));
                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("ShieldBoneTower"));
                        pickedItems.Add(FindItem("shield_slam_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    break;
                case "Vanguard":
                    pickedItems.Add(FindItem("base_axe_right_bal"));
                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("ShieldBanded"));
                        pickedItems.Add(FindItem("shield_slam_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    break;
                case "Sentry":
                    pickedItems.Add(FindItem("base_axe_right_bal"));
                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("ShieldIronBuckler"));
                        pickedItems.Add(FindItem("shield_slam_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    break;
                // Savage and Pugilist build identical item lists, and getWeaponStance gives both
                // 5, so their variants differ only by name.
                case "Savage":
                    pickedItems.Add(FindItem("dual_claws_attack_bal"));
                    pickedItems.Add(FindItem("dual_claws_kick_bal"));
                    pickedItems.Add(FindItem("dual_claws_pierce_bal"));
                    break;
                case "Pugilist":
                    pickedItems.Add(FindItem("dual_claws_attack_bal"));
                    pickedItems.Add(FindItem("dual_claws_kick_bal"));
                    pickedItems.Add(FindItem("dual_claws_pierce_bal"));
                    break;
                // Assassin and Cutthroat build identical dual-dagger lists and share stance 5.
                case "Assassin":
                    pickedItems.Add(FindItem("dual_dagger_base_bal"));
                    pickedItems.Add(FindItem("dual_dagger_kick_bal"));
                    pickedItems.Add(FindItem("dual_dagger_slash_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    break;
                case "Cutthroat":
                    pickedItems.Add(FindItem("dual_dagger_base_bal"));
                    pickedItems.Add(FindItem("dual_dagger_kick_bal"));
                    pickedItems.Add(FindItem("dual_dagger_slash_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    break;
                // Dual-wield layout: the right weapon is always added. The left weapon and its
                // left-hand and dual attacks are added only for monsters other than Draugr_Elite,
                // which gets a kick entry instead. The right-hand attacks follow for all.
                case "Brute":
                    pickedItems.Add(FindItem("base_mace_right_bal"));

                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("base_mace_left_bal"));
                        pickedItems.Add(FindItem("left_blunt_bal"));
                        pickedItems.Add(FindItem("left_specialBlunt_bal"));
                        pickedItems.Add(FindItem("dual_slashBLUNT_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    pickedItems.Add(FindItem("right_blunt_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("right_specialBlunt_bal"));

                    break;
                // Same layout as Brute, with frost maces.
                case "Icecrusher":
                    pickedItems.Add(FindItem("base_mace_frost_bal"));

                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("base_mace_left_frost_bal"));
                        pickedItems.Add(FindItem("left_blunt_bal"));
                        pickedItems.Add(FindItem("left_specialBlunt_bal"));
                        pickedItems.Add(FindItem("dual_slashBLUNT_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    pickedItems.Add(FindItem("right_blunt_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("right_specialBlunt_bal"));
                    break;
                // Same dual-wield layout with swords, using pierce attacks for the dual moves.
                case "Duelist":
                    pickedItems.Add(FindItem("base_sword_right_bal"));

                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("base_sword_left_bal"));
                        pickedItems.Add(FindItem("dual_pierce_bal"));
                        pickedItems.Add(FindItem("dual_pierce_slash_bal"));
                        pickedItems.Add(FindItem("left_blade_bal"));
                        pickedItems.Add(FindItem("left_special_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));

                    break;
                // Same dual-wield layout with axes and the slash dual attack; Soulshreder below
                // repeats it with curse axes.
                case "Berserker":
                    pickedItems.Add(FindItem("base_axe_right_bal"));

                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("base_axe_left_bal"));
                        pickedItems.Add(FindItem("dual_slashSLASH_bal"));
                        pickedItems.Add(FindItem("left_blade_bal"));
                        pickedItems.Add(FindItem("left_special_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));

                    break;
                case "Soulshreder":
                    pickedItems.Add(FindItem("base_curse_axe_right_bal"));

                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("base_curse_axe_left_bal"));
                        pickedItems.Add(FindItem("dual_slashSLASH_bal"));
                        pickedItems.Add(FindItem("left_blade_bal"));
                        pickedItems.Add(FindItem("left_special_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    break;
                // The two-handed sledge sets share three blunt attacks and differ by base weapon;
                // getWeaponStance gives them 3.
                case "Bonebreaker":
                    pickedItems.Add(FindItem("base_sledge_bal"));
                    pickedItems.Add(FindItem("twoHand_swingBlunt_bal"));
                    pickedItems.Add(FindItem("twoHand_slamBlunt_bal"));
                    pickedItems.Add(FindItem("twoHand_uppercutBlunt_bal"));
                    break;
                case "Frozenhammer":
                    pickedItems.Add(FindItem("base_sledge_frost_bal"));
                    pickedItems.Add(FindItem("twoHand_swingBlunt_bal"));
                    pickedItems.Add(FindItem("twoHand_slamBlunt_bal"));
                    pickedItems.Add(FindItem("twoHand_uppercutBlunt_bal"));
                    break;
                case "Splasher":
                    pickedItems.Add(FindItem("base_sledge_poison_bal"));
                    pickedItems.Add(FindItem("twoHand_swingBlunt_bal"));
                    pickedItems.Add(FindItem("twoHand_slamBlunt_bal"));
                    pickedItems.Add(FindItem("twoHand_uppercutBlunt_bal"));
                    break;
                // Anchor set: mixes spin, swing and uppercut attacks from both the blunt and slash
                // groups, and getWeaponStance also gives it 3.
                case "Sailor":
                    pickedItems.Add(FindItem("base_anchor_bal"));
                    pickedItems.Add(FindItem("twoHand_spinBlunt_bal"));
                    pickedItems.Add(FindItem("twoHand_swingBlunt_bal"));
                    pickedItems.Add(FindItem("twoHand_spin_bal"));
                    pickedItems.Add(FindItem("twoHand_uppercutSlash_bal"));
                    pickedItems.Add(FindItem("twoHand_uppercutBlunt_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    break;
                // The bastard-sword sets share five two-handed attacks and differ by base weapon;
                // getWeaponStance gives them 2.
                case "Swordmaster":
                    pickedItems.Add(FindItem("base_bastard_bal"));
                    pickedItems.Add(FindItem("twoHand_sword_bal"));
                    pickedItems.Add(FindItem("twoHand_slash_bal"));
                    pickedItems.Add(FindItem("twoHand_Pierce_bal"));
                    pickedItems.Add(FindItem("twoHand_spin_bal"));
                    pickedItems.Add(FindItem("twoHand_uppercutSlash_bal"));
                    break;
                case "Blackblade":
                    pickedItems.Add(FindItem("base_bastard_poison_bal"));
                    pickedItems.Add(FindItem("twoHand_sword_bal"));
                    pickedItems.Add(FindItem("twoHand_slash_bal"));
                    pickedItems.Add(FindItem("twoHand_Pierce_bal"));
                    pickedItems.Add(FindItem("twoHand_spin_bal"));
                    pickedItems.Add(FindItem("twoHand_uppercutSlash_bal"));
                    break;
                case "Soulcalibur":
                    pickedItems.Add(FindItem("base_bastard_spirit_bal"));
                    pickedItems.Add(FindItem("twoHand_sword_bal"));
                    pickedItems.Add(FindItem("twoHand_slash_bal"));
                    pickedItems.Add(FindItem("twoHand_Pierce_bal"));
                    pickedItems.Add(FindItem("twoHand_spin_bal"));
                    pickedItems.Add(FindItem("twoHand_uppercutSlash_bal"));
                    break;
                // The battleaxe sets get stance 1. Reaper and Reaver build identical lists.
                case "Executioner":
                    pickedItems.Add(FindItem("base_battleaxe_bal"));
                    pickedItems.Add(FindItem("twoHand_swing_bal"));
                    pickedItems.Add(FindItem("twoHand_slash_bal"));
                    pickedItems.Add(FindItem("twoHand_uppercutSlash_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    break;
                case "Reaper":
                    pickedItems.Add(FindItem("base_battleaxe_spirit_bal"));
                    pickedItems.Add(FindItem("twoHand_swing_bal"));
                    pickedItems.Add(FindItem("twoHand_slash_bal"));
                    pickedItems.Add(FindItem("twoHand_uppercutSlash_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    break;
                case "Reaver":
                    pickedItems.Add(FindItem("base_battleaxe_spirit_bal"));
                    pickedItems.Add(FindItem("twoHand_swing_bal"));
                    pickedItems.Add(FindItem("twoHand_slash_bal"));
                    pickedItems.Add(FindItem("twoHand_uppercutSlash_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    break;
                // Mixed dual wield: Marauder, Mercenary and Fighter differ only in the right-hand
                // weapon. Monsters other than Draugr_Elite get a left mace with blunt attacks, and
                // Draugr_Elite gets a kick instead.
                case "Marauder":
                    pickedItems.Add(FindItem("base_knife_right_bal"));

                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("base_mace_left_bal"));
                        pickedItems.Add(FindItem("dual_slashSLASH_bal"));
                        pickedItems.Add(FindItem("left_blunt_bal"));
                        pickedItems.Add(FindItem("left_specialBlunt_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    break;
                case "Mercenary":
                    pickedItems.Add(FindItem("base_axe_right_bal"));

                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("base_mace_left_bal"));
                        pickedItems.Add(FindItem("dual_slashSLASH_bal"));
                        pickedItems.Add(FindItem("left_blunt_bal"));
                        pickedItems.Add(FindItem("left_specialBlunt_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    break;
                case "Fighter":
                    pickedItems.Add(FindItem("base_sword_right_bal"));

                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("base_mace_left_bal"));
                        pickedItems.Add(FindItem("dual_slashSLASH_bal"));
                        pickedItems.Add(FindItem("left_blunt_bal"));
                        pickedItems.Add(FindItem("left_specialBlunt_bal"));
                    }

                    if (monsterName == "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    }

                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    break;
                // One-handed sets with no shield and no Draugr_Elite branch: a right weapon with
                // blade or blunt attacks, kick and punch.
                case "Warrior":
                    pickedItems.Add(FindItem("base_sword_right_bal"));
                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    break;
                case "Solider":
                    pickedItems.Add(FindItem("base_axe_right_bal"));
                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    break;
                case "Bruiser":
                    pickedItems.Add(FindItem("base_mace_right_bal"));
                    pickedItems.Add(FindItem("right_blunt_bal"));
                    pickedItems.Add(FindItem("right_specialBlunt_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    break;
                case "Thug":
                    pickedItems.Add(FindItem("base_knife_right_bal"));
                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    break;
                // Thief puts the buckler and slam first for monsters other than Draugr_Elite, then
                // follows the one-handed knife layout.
                case "Thief":
                    if (monsterName != "Draugr_Elite")
                    {
                        pickedItems.Add(FindItem("ShieldBronzeBuckler"));
                        pickedItems.Add(FindItem("shield_slam_bal"));
                    }

                    pickedItems.Add(FindItem("base_knife_right_bal"));
                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("attack_punch_bal"));
                    break;
                // Scout, Stabber and Lightbringer have no Draugr_Elite check, so Draugr_Elite also
                // receives their left-hand items.
                case "Scout":
                    pickedItems.Add(FindItem("base_axe_right_bal"));
                    pickedItems.Add(FindItem("base_torch_bal"));
                    pickedItems.Add(FindItem("left_blunt_bal"));
                    pickedItems.Add(FindItem("left_specialBlunt_bal"));
                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    break;
                case "Stabber":
                    pickedItems.Add(FindItem("base_knife_right_bal"));
                    pickedItems.Add(FindItem("base_sword_left_bal"));
                    pickedItems.Add(FindItem("dual_slashSLASH_bal"));
                    pickedItems.Add(FindItem("left_blade_bal"));
                    pickedItems.Add(FindItem("left_special_bal"));
                    pickedItems.Add(FindItem("right_blade_bal"));
                    pickedItems.Add(FindItem("right_special_bal"));
                    break;
                case "Lightbringer":
                    pickedItems.Add(FindItem("base_torch_right_bal"));
                    pickedItems.Add(FindItem("base_torch_bal"));
                    pickedItems.Add(FindItem("dual_slashBLUNT_bal"));
                    pickedItems.Add(FindItem("left_blunt_bal"));
                    pickedItems.Add(FindItem("left_specialBlunt_bal"));
                    pickedItems.Add(FindItem("right_blunt_bal"));
                    pickedItems.Add(FindItem("attack_kick_unarmed_bal"));
                    pickedItems.Add(FindItem("right_specialBlunt_bal"));
                    break;
            }

            // ToArray copies the picked items, so the set's array is independent of the local
            // list.
            itemSet.m_items = pickedItems.ToArray();

            return itemSet;
        }

        /// <summary>
        /// Starts from the base heal; "Draugr" and then "Goblin" are substring checks. For example,
        /// "GoblinShaman" gives heal_goblin_bal, "Draugr_Elite" gives heal_draugr_bal and
        /// "Skeleton_Poison" keeps heal_base_bal. A name containing both words ends on the goblin
        /// heal, because that check runs last.
        /// </summary>
        private string getHealName(string monsterName)
        {
            string healName = "heal_base_bal";
            if (monsterName.Contains("Draugr"))
            {
                healName = "heal_draugr_bal";
            }

            if (monsterName.Contains("Goblin"))
            {
                healName = "heal_goblin_bal";
            }

            return healName;
        }

        /// <summary>
        /// Returns the first item whose name matches exactly, or null if none does.
        /// </summary>
        private GameObject FindItem(string name)
        {
            return items.Find(x => x.name == name);
        }

        /// <summary>
        /// Appends to the list passed in and returns that same list. The right-hand item is always
        /// added, and the left one only when left is not an empty string.
        /// </summary>
        private List<GameObject> FindAttackForHands(List<GameObject> pickedItems, string right, string monsterName = "", string left = "")
        {
            pickedItems.Add(FindItem(right));

            if (left != "")
            {
                pickedItems.Add(FindItem(left));
            }

            return pickedItems;
        }

        /// <summary>
        /// The integer overload of Random.Range excludes its upper bound, so the index is 0 to 3
        /// and each of the four names is equally likely.
        /// </summary>
        private string FindRandomRight()
        {
            string[] randomRight = { "base_axe_right", "base_knife_right", "base_mace_right", "base_sword_right" };
            int index = UnityEngine.Random.Range(0, randomRight.Length);
            return randomRight[index];
        }

        /// <summary>
        /// Same as FindRandomRight, over the four left-hand names.
        /// </summary>
        private string FindRandomLeft()
        {
            string[] randomLeft = { "base_axe_left", "base_knife_left", "base_mace_left", "base_sword_left" };
            int index = UnityEngine.Random.Range(0, randomLeft.Length);
            return randomLeft[index];
        }
    }
}
