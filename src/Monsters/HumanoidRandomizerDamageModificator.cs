/*
 * Adjusts the damage of hits dealt by certain humanoid monsters. modifyOutput reduces the prefab
 * name to a base type through editZnetName and mapName. It returns the hit unchanged unless
 * Launch.validNames holds that type and a Modificator exists for it. Otherwise it adds flat
 * elemental damage by type and by variant, and it scales every damage type by the type's
 * multiplier only when no variant is found. setup has to fill the static m_Modificators list
 * before modifyOutput runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LorvoRa.Monsters
{

    public class HumanoidRandomizerDamageModificator
    {

        /// <summary>
        /// Static and shared by every instance. setup replaces it with a fresh list, and a lookup
        /// returns the first entry whose name matches.
        /// </summary>
        public static List<Modificator> m_Modificators;
        
        public void setup()
        {
            m_Modificators = new List<Modificator>();
            
            m_Modificators.Add(new Modificator("Skeleton", 1f));
            m_Modificators.Add(new Modificator("Skeleton_NoArcher", 1f));
            m_Modificators.Add(new Modificator("Skeleton_Poison", 1.2f));
            
            m_Modificators.Add(new Modificator("Draugr", 2f));
            m_Modificators.Add(new Modificator("Draugr_Ranged", 2f));
            m_Modificators.Add(new Modificator("Draugr_Elite", 2.1f));
            
            m_Modificators.Add(new Modificator("Goblin", 3.8f));
            m_Modificators.Add(new Modificator("Surtling", 1.2f));
            
            m_Modificators.Add(new Modificator("GoblinShaman", 3f));
            m_Modificators.Add(new Modificator("GoblinArcher", 3.8f));


        }

        /// <summary>
        /// Strips the clone suffix, then everything from the first remaining parenthesis, then
        /// spaces. For example, "Skeleton (1)(Clone)" becomes "Skeleton (1)", is cut at index 9 to
        /// "Skeleton ", and is trimmed to "Skeleton".
        /// </summary>
        private string editZnetName(string name)
        {
            name = name.Replace("(Clone)", "");
            var indexOf = name.IndexOf("(");
            if (indexOf >= 0)
                name = name.Substring(0, indexOf);
            name = name.Trim();
            return name;
        }

        /// <summary>
        /// Takes the cleaned object name, removes every occurrence of the base name and of
        /// "_Variant_", and keeps what is left. For example, "Skeleton_Variant_Reaper(Clone)" with
        /// base "Skeleton" gives "Reaper". A HumanoidRandomizer component overrides that with its
        /// m_itemSetSimplified, even when the name leaves nothing. The result is "" only when there
        /// is no component and nothing is left.
        /// </summary>
        private string getClearVariantName(GameObject gameObject, string name)
        {
            var randomizer = gameObject.GetComponent<HumanoidRandomizer>();
            var clearName = editZnetName(gameObject.name);
            var replaceName = clearName.Replace(name, "");
            var replaceVariant = replaceName.Replace("_Variant_", "");
            if (randomizer == null && replaceVariant == "")
            {
                return "";
            }
            
            var currentVariant = replaceVariant;
            if (randomizer != null)
            {
                currentVariant = randomizer.m_itemSetSimplified;
            }

            return currentVariant;
        }
        
        /// <summary>
        /// Consulted only by the multiplier check in modifyOutput.
        /// </summary>
        public string[] skipVariants = new string[]{"Archer", "Firestarter", "Sharpshooter", "Coldblood", "Soulpiercer"};
        
        /// <summary>
        /// Adds a fixed bonus to one damage type of the given hit for known variant names and
        /// returns the same hit. An empty or unlisted variant, such as "Archer", leaves the hit as
        /// it was.
        /// </summary>
        private HitData modifyDamageBasedOnVariant(GameObject gameObject, HitData hitData, string name)
        {
            
            
            var currentVariant = getClearVariantName(gameObject, name);
            if (currentVariant == "")
            {
                return hitData;
            }
            
            
            switch (currentVariant)
            {
                case "Assassin":
                case "Stabber":
                    hitData.m_damage.m_poison += 5f;
                    break;
                case "Blackblade":
                    hitData.m_damage.m_poison += 10f;
                    break;
                case "Soulshreder":
                    hitData.m_damage.m_spirit += 5f;
                    break;
                case "Reaper":
                    hitData.m_damage.m_spirit += 10f;
                    break;
                case "Reaver":
                    hitData.m_damage.m_poison += 10f;
                    break;
                case "Frozenhammer":
                    hitData.m_damage.m_frost += 10f;
                    break;
                case "Icecrusher":
                case "Savage":
                    hitData.m_damage.m_frost += 5f;
                    break;
                case "Lightbringer":
                    hitData.m_damage.m_fire += 5f;
                    break;
                case "Soulcalibur":
                    hitData.m_damage.m_spirit += 10f;
                    break;
                case "Splasher":
                    hitData.m_damage.m_poison += 10f;
                    break;
                case "Sailor":
                    hitData.m_damage.m_lightning += 10f;
                    break;
                case "Scout":
                    hitData.m_damage.m_fire += 5f;
                    break;
            }
            
            return hitData;

        }
        
        /// <summary>
        /// Example: prefab "Draugr_Elite_Variant_Reaper(Clone)" is cleaned to
        /// "Draugr_Elite_Variant_Reaper" and mapped to "Draugr_Elite". A hit with damage gets 10
        /// spirit for Reaper plus 15 spirit, and the multiplier is skipped because the variant is
        /// "Reaper". A plain "Draugr_Elite(Clone)" without a randomizer gets the 15 spirit, then
        /// every damage type times 2.1, so that bonus ends as 31.5.
        /// </summary>
        public HitData modifyOutput(GameObject prefab, HitData hitData)
        {

            var name = prefab.name;
            name = editZnetName(name);
            name = mapName(name);
            
            if(!Launch.validNames.Contains(name)) {
                return hitData;
            }
            
            var modificator = GetModificatorByName(name);
            if (modificator == null)
            {
                Debug.LogWarning("NO mod found");
                return hitData;
            }

            // Each flat bonus needs total damage above zero, so hits with no damage get none.
            // Surtling adds fire without any variant lookup.
            switch (name)
            {
                case "Skeleton_NoArcher": 
                case "Skeleton":
                    if (hitData.GetTotalDamage() > 0)
                    {
                        hitData = modifyDamageBasedOnVariant(prefab, hitData, name);
                    }
                    break;
                case "Skeleton_Poison":
                    if (hitData.GetTotalDamage() > 0)
                    {
                        hitData.m_damage.m_poison += 15f;
                        hitData = modifyDamageBasedOnVariant(prefab, hitData, name);
                    }
                    break;
                case "Draugr": 
                case "Draugr_Ranged":
                    if (hitData.GetTotalDamage() > 0)
                    {
                        hitData = modifyDamageBasedOnVariant(prefab, hitData, name);
                    }
                    break;
                case "Draugr_Elite":
                    if (hitData.GetTotalDamage() > 0)
                    {
                        hitData = modifyDamageBasedOnVariant(prefab, hitData, name);
                        hitData.m_damage.m_spirit += 15f;
                    }
                    break;
                case "Goblin": 
                case "GoblinArcher": 
                case "GoblinShaman":
                    if (hitData.GetTotalDamage() > 0)
                    {
                        hitData = modifyDamageBasedOnVariant(prefab, hitData, name);
                    }
                    break;
                case "Surtling":
                    if (hitData.GetTotalDamage() > 0)
                    {
                        hitData.m_damage.m_fire += 10f;
                    }
                    break;
            }
            
            // Looked up with the base name from mapName, so a randomizer component on a plain
            // prefab still counts as a variant and blocks the multiplier.
            var variant = getClearVariantName(prefab, name);
            // Only an empty variant passes; the skipVariants check never changes the result here.
            if (variant == "" && !skipVariants.Contains(variant)) {
                hitData = applyMultiplier(modificator, hitData);
            }

            return hitData;
        }
        
        /// <summary>
        /// Scales the ten damage types by the multiplier and push force by three quarters of it.
        /// With Goblin's 3.8, 20 slash becomes 76 and push force grows 2.85 times.
        /// </summary>
        private HitData applyMultiplier(Modificator modificator, HitData hitData)
        {
            if (modificator == null)
            {
                Debug.LogWarning("There is no modificator !");
                return hitData;
            }

            if (hitData == null)
            {
                Debug.LogWarning("hit data is null !");
                return hitData;
            }

            hitData.m_damage.m_blunt *= modificator.multiplier;
            hitData.m_damage.m_chop *= modificator.multiplier;
            hitData.m_damage.m_fire *= modificator.multiplier;
            hitData.m_damage.m_frost *= modificator.multiplier;
            hitData.m_damage.m_lightning *= modificator.multiplier;
            hitData.m_damage.m_pickaxe *= modificator.multiplier;
            hitData.m_damage.m_pierce *= modificator.multiplier;
            hitData.m_damage.m_poison *= modificator.multiplier;
            hitData.m_damage.m_slash *= modificator.multiplier;
            hitData.m_damage.m_spirit *= modificator.multiplier;
            hitData.m_pushForce *= modificator.multiplier * 0.75f;

            return hitData;
        }


        /// <summary>
        /// Returns null when no entry has that name. It needs setup to have created the list first.
        /// </summary>
        private Modificator GetModificatorByName(string name)
        {
            return m_Modificators.Find(x => x.name == name);
        }

        /// <summary>
        /// Only names containing "_Variant" are mapped, and others pass through unchanged. Later
        /// checks win: "Skeleton_Poison_Variant_X" gives "Skeleton_Poison", and a Goblin name
        /// holding both "Shaman" and "Archer" ends as "GoblinArcher".
        /// </summary>
        private string mapName(string name)
        {
            var originalName = name;
            if (name.Contains("_Variant"))
            {
                if (name.Contains("Skeleton"))
                {
                    originalName = "Skeleton";
                    if (name.Contains("Poison"))
                    {
                        originalName = "Skeleton_Poison";
                    }

                    if (name.Contains("NoArcher"))
                    {
                        originalName = "Skeleton_NoArcher";
                    }
                }

                if (name.Contains("Draugr"))
                {
                    originalName = "Draugr";
                    if (name.Contains("Elite"))
                    {
                        originalName = "Draugr_Elite";
                    }

                    if (name.Contains("Ranged"))
                    {
                        originalName = "Draugr_Ranged";
                    }

                }

                if (name.Contains("Goblin"))
                {
                    originalName = "Goblin";
                    if (name.Contains("Shaman"))
                    {
                        originalName = "GoblinShaman";
                    }

                    if (name.Contains("Archer"))
                    {
                        originalName = "GoblinArcher";
                    }

                }
            }

            return originalName;
        }
        
        /// <summary>
        /// Pairs a base monster name with the multiplier that applyMultiplier uses for it.
        /// </summary>
        public class Modificator
        {
            public string name;
            public float multiplier;

            public Modificator(string name, float multiplier)
            {
                this.name = name;
                this.multiplier = multiplier;
            }
        }
    }

}
