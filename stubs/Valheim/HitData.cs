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
        VeryResistant,
        VeryWeak
    }

    public enum DamageType
    {
        Blunt,
        Slash,
        Pierce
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
        public DamageModifier m_spirit;

        /// <summary>
        /// Sets each pair's damage type to the pair's modifier.
        /// </summary>
        public void Apply(List<DamageModPair> pairs)
        {
            foreach (var pair in pairs)
            {
                switch (pair.m_type)
                {
                    case DamageType.Blunt:
                        m_blunt = pair.m_modifier;
                        break;
                    case DamageType.Slash:
                        m_slash = pair.m_modifier;
                        break;
                    case DamageType.Pierce:
                        m_pierce = pair.m_modifier;
                        break;
                }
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

    /// <summary>
    /// Scales each damage type that the modifiers hold by its modifier.
    /// </summary>
    public void ApplyModifiers(DamageModifiers modifiers)
    {
        m_damage.m_blunt *= Scale(modifiers.m_blunt);
        m_damage.m_slash *= Scale(modifiers.m_slash);
        m_damage.m_pierce *= Scale(modifiers.m_pierce);
        m_damage.m_chop *= Scale(modifiers.m_chop);
        m_damage.m_pickaxe *= Scale(modifiers.m_pickaxe);
        m_damage.m_fire *= Scale(modifiers.m_fire);
        m_damage.m_spirit *= Scale(modifiers.m_spirit);
    }

    private static float Scale(DamageModifier modifier)
    {
        return modifier switch
        {
            DamageModifier.Resistant => 0.5f,
            DamageModifier.Weak => 1.5f,
            DamageModifier.VeryResistant => 0.25f,
            DamageModifier.VeryWeak => 2f,
            _ => 1f
        };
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
