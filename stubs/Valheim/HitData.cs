// Stand-in for the game's own code (assembly_valheim): HitData - one hit's damage by type, its
// push, point and direction, and its attacker - with the damage types and modifier tables, with
// only the members the mod and its host use.
using System;
using System.Collections.Generic;
using UnityEngine;

public class HitData
{
    public enum DamageModifier
    {
        Normal,
        Resistant,
        Weak,
        Immune,
        Ignore,
        VeryResistant,
        VeryWeak
    }

    [Flags]
    public enum DamageType
    {
        Damage = 1,
        Blunt = 2,
        Slash = 4,
        Pierce = 8,
        Chop = 16,
        Pickaxe = 32,
        Fire = 64,
        Frost = 128,
        Lightning = 256,
        Poison = 512,
        Spirit = 1024
    }

    [Serializable]
    public struct DamageModPair
    {
        public DamageType m_type;
        public DamageModifier m_modifier;
    }

    [Serializable]
    public struct DamageTypes
    {
        public float m_damage;
        public float m_blunt;
        public float m_slash;
        public float m_pierce;
        public float m_chop;
        public float m_pickaxe;
        public float m_fire;
        public float m_frost;
        public float m_lightning;
        public float m_poison;
        public float m_spirit;
    }

    [Serializable]
    public struct DamageModifiers
    {
        public DamageModifier m_blunt;
        public DamageModifier m_slash;
        public DamageModifier m_pierce;
        public DamageModifier m_chop;
        public DamageModifier m_pickaxe;
        public DamageModifier m_fire;
        public DamageModifier m_frost;
        public DamageModifier m_lightning;
        public DamageModifier m_poison;
        public DamageModifier m_spirit;

        /// <summary>
        /// Sets each pair's damage type (every type named in its flags) to the pair's modifier.
        /// </summary>
        public void Apply(List<DamageModPair> pairs)
        {
            if (pairs == null)
            {
                return;
            }

            foreach (var pair in pairs)
            {
                var type = pair.m_type;
                var modifier = pair.m_modifier;
                if ((type & DamageType.Blunt) != 0)
                {
                    m_blunt = modifier;
                }

                if ((type & DamageType.Slash) != 0)
                {
                    m_slash = modifier;
                }

                if ((type & DamageType.Pierce) != 0)
                {
                    m_pierce = modifier;
                }

                if ((type & DamageType.Chop) != 0)
                {
                    m_chop = modifier;
                }

                if ((type & DamageType.Pickaxe) != 0)
                {
                    m_pickaxe = modifier;
                }

                if ((type & DamageType.Fire) != 0)
                {
                    m_fire = modifier;
                }

                if ((type & DamageType.Frost) != 0)
                {
                    m_frost = modifier;
                }

                if ((type & DamageType.Lightning) != 0)
                {
                    m_lightning = modifier;
                }

                if ((type & DamageType.Poison) != 0)
                {
                    m_poison = modifier;
                }

                if ((type & DamageType.Spirit) != 0)
                {
                    m_spirit = modifier;
                }
            }
        }

        /// <summary>
        /// The modifier for one damage type; plain damage has none and is Normal.
        /// </summary>
        public DamageModifier GetModifier(DamageType type)
        {
            switch (type)
            {
                case DamageType.Blunt:
                    return m_blunt;
                case DamageType.Slash:
                    return m_slash;
                case DamageType.Pierce:
                    return m_pierce;
                case DamageType.Chop:
                    return m_chop;
                case DamageType.Pickaxe:
                    return m_pickaxe;
                case DamageType.Fire:
                    return m_fire;
                case DamageType.Frost:
                    return m_frost;
                case DamageType.Lightning:
                    return m_lightning;
                case DamageType.Poison:
                    return m_poison;
                case DamageType.Spirit:
                    return m_spirit;
                default:
                    return DamageModifier.Normal;
            }
        }
    }

    public DamageTypes m_damage;
    public float m_pushForce;
    public Vector3 m_point;
    public Vector3 m_dir;
    public bool m_dodgeable;
    public bool m_ignorePVP;

    private Character m_attacker;
    private bool m_haveAttacker;

    /// <summary>
    /// The sum of all damage types.
    /// </summary>
    public float GetTotalDamage()
    {
        return m_damage.m_damage + m_damage.m_blunt + m_damage.m_slash + m_damage.m_pierce + m_damage.m_chop +
               m_damage.m_pickaxe + m_damage.m_fire + m_damage.m_frost + m_damage.m_lightning + m_damage.m_poison +
               m_damage.m_spirit;
    }

    /// <summary>
    /// Scales every damage type by the multiplier.
    /// </summary>
    public void ApplyModifier(float multiplier)
    {
        m_damage.m_damage *= multiplier;
        m_damage.m_blunt *= multiplier;
        m_damage.m_slash *= multiplier;
        m_damage.m_pierce *= multiplier;
        m_damage.m_chop *= multiplier;
        m_damage.m_pickaxe *= multiplier;
        m_damage.m_fire *= multiplier;
        m_damage.m_frost *= multiplier;
        m_damage.m_lightning *= multiplier;
        m_damage.m_poison *= multiplier;
        m_damage.m_spirit *= multiplier;
    }

    public void SetAttacker(Character attacker)
    {
        m_attacker = attacker;
        m_haveAttacker = !ReferenceEquals(attacker, null);
    }

    /// <summary>
    /// The attacker, or null when none was set or it has since been destroyed.
    /// </summary>
    public Character GetAttacker()
    {
        return m_attacker != null ? m_attacker : null;
    }

    /// <summary>
    /// Whether an attacker was set, even one since destroyed.
    /// </summary>
    public bool HaveAttacker()
    {
        return m_haveAttacker;
    }
}
