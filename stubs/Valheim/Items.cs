// Stand-in for the game's own code (assembly_valheim): items and the item database - ItemDrop
// with its ItemData, Recipe and ObjectDB - with only the members the mod and its host use.
// ObjectDB indexes its items by name hash, as GetItemPrefab and the mod's reflection expect.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
    [Serializable]
    public class ItemData
    {
        public enum ItemType
        {
            Material,
            OneHandedWeapon,
            TwoHandedWeapon,
            Bow,
            Shield,
            Torch
        }

        [Serializable]
        public class SharedData
        {
            public string m_name = "";
            public ItemType m_itemType;
            public int m_maxStackSize = 1;
            public HitData.DamageTypes m_damages;

            public float m_food;
            public float m_foodStamina;
            public float m_foodEitr;
            public float m_foodRegen;
            public float m_foodBurnTime;

            public StatusEffect m_equipStatusEffect;

            public EffectList m_hitEffect = new EffectList();
            public EffectList m_hitTerrainEffect = new EffectList();
            public EffectList m_holdStartEffect = new EffectList();
            public EffectList m_trailStartEffect = new EffectList();
            public EffectList m_blockEffect = new EffectList();
        }

        public SharedData m_shared = new SharedData();

        /// <summary>
        /// The prefab this item is dropped as; ObjectDB.Awake points it at the item's own prefab.
        /// </summary>
        public GameObject m_dropPrefab;

        public int m_stack = 1;
        public int m_quality = 1;
        public int m_variant;
        public bool m_equipped;

        public bool IsWeapon()
        {
            switch (m_shared.m_itemType)
            {
                case ItemType.OneHandedWeapon:
                case ItemType.TwoHandedWeapon:
                case ItemType.Bow:
                case ItemType.Torch:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A copy of this item; the shared data stays shared.
        /// </summary>
        public ItemData Clone()
        {
            return (ItemData)MemberwiseClone();
        }
    }

    public ItemData m_itemData = new ItemData();
}

public class Recipe : ScriptableObject
{
    public ItemDrop m_item;
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB m_instance;

    public static ObjectDB instance => m_instance;

    public List<GameObject> m_items = new List<GameObject>();
    public List<Recipe> m_recipes = new List<Recipe>();
    public List<StatusEffect> m_StatusEffects = new List<StatusEffect>();

    private Dictionary<int, GameObject> m_itemByHash = new Dictionary<int, GameObject>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        m_instance = this;
        UpdateItemHashes();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyOtherDB(ObjectDB other)
    {
        m_items = new List<GameObject>(other.m_items);
        m_recipes = new List<Recipe>(other.m_recipes);
        m_StatusEffects = new List<StatusEffect>(other.m_StatusEffects);
        UpdateItemHashes();
    }

    /// <summary>
    /// Points each item's drop prefab at the item's prefab and indexes the items by
    /// name.GetHashCode().
    /// </summary>
    private void UpdateItemHashes()
    {
        if (m_itemByHash == null)
        {
            m_itemByHash = new Dictionary<int, GameObject>();
        }

        m_itemByHash.Clear();
        foreach (var item in m_items)
        {
            if (item == null)
            {
                continue;
            }

            var itemDrop = item.GetComponent<ItemDrop>();
            if (itemDrop != null)
            {
                itemDrop.m_itemData.m_dropPrefab = item;
            }

            m_itemByHash[item.name.GetHashCode()] = item;
        }
    }

    public GameObject GetItemPrefab(string name)
    {
        if (name == null || m_itemByHash == null)
        {
            return null;
        }

        return m_itemByHash.TryGetValue(name.GetHashCode(), out var item) ? item : null;
    }

    /// <summary>
    /// A recipe whose item has the same shared name as the given item, or null.
    /// </summary>
    public Recipe GetRecipe(ItemDrop.ItemData item)
    {
        if (item == null)
        {
            return null;
        }

        foreach (var recipe in m_recipes)
        {
            if (recipe == null || recipe.m_item == null)
            {
                continue;
            }

            if (recipe.m_item.m_itemData.m_shared.m_name == item.m_shared.m_name)
            {
                return recipe;
            }
        }

        return null;
    }
}
