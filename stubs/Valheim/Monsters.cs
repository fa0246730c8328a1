// Stand-in for the game's own code (assembly_valheim): what a creature carries besides its
// Character - BaseAI, MonsterAI, Tameable and CharacterDrop - with only the members the mod and
// its host use. CharacterDrop rolls its drops for real, scaled by the character's level.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BaseAI : MonoBehaviour
{
    public Character m_character;
    public Animator m_animator;

    protected virtual void Awake()
    {
        m_character = GetComponent<Character>();
        if (m_animator == null)
        {
            m_animator = GetComponentInChildren<Animator>();
        }
    }
}

public class MonsterAI : BaseAI
{
    public float m_minAttackInterval;

    public List<ItemDrop> m_consumeItems = new List<ItemDrop>();
    public float m_consumeRange;
    public float m_consumeSearchInterval;
    public float m_consumeSearchRange;

    /// <summary>
    /// Called with the item the creature has eaten.
    /// </summary>
    public Action<ItemDrop> m_onConsumedItem;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Awake()
    {
        base.Awake();
        if (m_onConsumedItem == null)
        {
            m_onConsumedItem = item => { };
        }
    }
}

public class Tameable : MonoBehaviour
{
    /// <summary>
    /// Seconds a fed creature stays fed.
    /// </summary>
    public float m_fedDuration = 30f;
}

public class CharacterDrop : MonoBehaviour
{
    [Serializable]
    public class Drop
    {
        public GameObject m_prefab;
        public int m_amountMin;
        public int m_amountMax;
        public float m_chance;
        public bool m_onePerPlayer;
        public bool m_levelMultiplier;
    }

    public List<Drop> m_drops = new List<Drop>();

    public Character m_character;

    private void Awake()
    {
        m_character = GetComponent<Character>();
    }

    /// <summary>
    /// Rolls each drop against its chance; an amount between its min and max, times the
    /// character's level where the drop scales with it. Only amounts above 0 are listed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<KeyValuePair<GameObject, int>> GenerateDropList()
    {
        var dropList = new List<KeyValuePair<GameObject, int>>();
        var level = m_character != null ? m_character.GetLevel() : 1;
        foreach (var drop in m_drops)
        {
            if (drop == null || drop.m_prefab == null)
            {
                continue;
            }

            if (UnityEngine.Random.value > drop.m_chance)
            {
                continue;
            }

            var amount = UnityEngine.Random.Range(drop.m_amountMin, drop.m_amountMax + 1);
            if (drop.m_levelMultiplier)
            {
                amount *= level;
            }

            if (amount > 0)
            {
                dropList.Add(new KeyValuePair<GameObject, int>(drop.m_prefab, amount));
            }
        }

        return dropList;
    }
}
