/*
 * Registers items, recipes and status effects into the running ObjectDB. Each public method walks
 * its list and hands each entry to a private add method. That method first checks that ObjectDB
 * looks loaded, then appends the entry only if no equivalent is already present, so repeated calls
 * do not duplicate entries. When the database is not ready, entries are skipped without any log,
 * so these calls belong after the game's item database is populated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoRa
{
    public class DatabaseAddMethods
    {
        public void AddItems(List<GameObject> items)
        {
            foreach(GameObject gameobject in items) {
                this.AddItem(gameobject);
            }
            
        }

        public void AddRecipes(List<Recipe> recipes)
        {
            foreach(Recipe recipe in recipes)
            {
                this.AddRecipe(recipe);
            }
        }
        public void AddStatuseffects(List<StatusEffect> statusEffects)
        {
            foreach(StatusEffect statusEffect in statusEffects)
            {
                this.AddStatus(statusEffect);
            }
        }

        private bool IsObjectDBValid()
        {
            // ObjectDB counts as ready only when the instance exists, both the item and recipe
            // lists are non-empty, and the Amber prefab can be found. Failing any one of these
            // returns false.
            if(ObjectDB.instance != null && ObjectDB.instance.m_items.Count != 0 && ObjectDB.instance.m_recipes.Count != 0 && ObjectDB.instance.GetItemPrefab("Amber") != null)
            {
                return true;
            }
            return false;
        }

        private void AddStatus(StatusEffect status)
        {
            if (!this.IsObjectDBValid())
            {
                return;
            }
            if (status != null)
            {
                // Duplicates are detected by the status effect's object name, so a second effect
                // with the same name is ignored.
                if (ObjectDB.instance.m_StatusEffects.Find(x => x.name == status.name) == null)
                {
                    ObjectDB.instance.m_StatusEffects.Add(status);

                }
            }
            else
            {
                Debug.LogError("LorvoRa:  Status not found");
            }
        }
        private void AddRecipe(Recipe recipe)
        {
            if (!this.IsObjectDBValid())
            {
                return;
            }
            if (recipe != null)
            {
                // A recipe is skipped if ObjectDB already holds one for the same item data.
                if (ObjectDB.instance.GetRecipe(recipe.m_item.m_itemData) == null)
                {
                    ObjectDB.instance.m_recipes.Add(recipe);

                }
            }
            else
            {
                Debug.LogError("LorvoRa:  Recipe not found");
            }
        }
        private void AddItem(GameObject newPrefab)
        {
            if (!this.IsObjectDBValid())
            {
                return;
            }
            ItemDrop itemDrop = newPrefab.GetComponent<ItemDrop>();
            if (itemDrop != null)
            {
                if (ObjectDB.instance.GetItemPrefab(newPrefab.name) == null)
                {
                    ObjectDB.instance.m_items.Add(newPrefab);
                    // Besides m_items, the prefab is written into ObjectDB's private m_itemByHash
                    // dictionary via reflection, keyed by its name's GetHashCode. An existing
                    // entry with that key is overwritten.
                    Dictionary<int, GameObject> itemByHash = (Dictionary<int, GameObject>)typeof(ObjectDB).GetField("m_itemByHash", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ObjectDB.instance);
                    itemByHash[newPrefab.name.GetHashCode()] = newPrefab;
                }
            }
            else
            {
                Debug.LogError("LorvoRa:  " + newPrefab.name + " - ItemDrop not found on prefab");
            }
        }
    }
}
