// Stand-in for the game's own code (assembly_valheim): status effects - StatusEffect, SE_Stats,
// SE_Shield and a character's SEMan - with only the members the mod and its host use. The host
// ticks a character's effects through SEMan.Update, which drops those that are done.
using System.Collections.Generic;
using UnityEngine;

public class StatusEffect : ScriptableObject
{
    public string m_name = "";
    public string m_category = "";
    public Sprite m_icon;
    public string m_tooltip = "";
    public string m_activationAnimation = "";

    /// <summary>
    /// The duration in seconds; 0 or less never runs out.
    /// </summary>
    public float m_ttl;

    /// <summary>
    /// The time the effect has run.
    /// </summary>
    public float m_time;

    public EffectList m_startEffects = new EffectList();

    public Character m_character;

    /// <summary>
    /// Starts the effect on the character and plays its start effects there.
    /// </summary>
    public virtual void Setup(Character character)
    {
        m_character = character;
        if (character != null && m_startEffects != null)
        {
            m_startEffects.Create(character.GetCenterPoint(), character.transform.rotation, character.transform);
        }
    }

    public virtual void UpdateStatusEffect(float dt)
    {
        m_time += dt;
    }

    public virtual bool IsDone()
    {
        return m_ttl > 0f && m_time > m_ttl;
    }

    public virtual void OnDamaged(HitData hit, Character attacker)
    {
    }

    public virtual void SetLevel(int itemLevel, float skillLevel)
    {
    }

    public virtual string GetTooltipString()
    {
        return m_tooltip;
    }

    public virtual void ModifyDamageMods(ref HitData.DamageModifiers modifiers)
    {
    }

    public virtual void ModifySpeed(float baseSpeed, ref float speed)
    {
    }

    /// <summary>
    /// A memberwise copy, which keeps the object's name.
    /// </summary>
    public StatusEffect Clone()
    {
        return (StatusEffect)MemberwiseClone();
    }
}

public class SE_Stats : StatusEffect
{
    public float m_tickInterval;
    public float m_tickTimer;
    public float m_healthPerTick;
    public float m_healthPerTickMinHealthPercentage;

    public float m_healthOverTimeInterval;
    public float m_healthOverTimeDuration;
    public float m_healthOverTimeTickHP;
    public int m_healthOverTimeTicks;
    public float m_healthOverTimeTimer;

    /// <summary>
    /// Works out the number of heal-over-time ticks: the duration over the interval.
    /// </summary>
    public override void Setup(Character character)
    {
        base.Setup(character);
        if (m_healthOverTimeInterval > 0f)
        {
            m_healthOverTimeTicks = (int)(m_healthOverTimeDuration / m_healthOverTimeInterval);
        }
    }
}

public class SE_Shield : StatusEffect
{
    public float m_absorbDamage;
}

/// <summary>
/// A character's status effects.
/// </summary>
public class SEMan
{
    private readonly List<StatusEffect> m_statusEffects = new List<StatusEffect>();
    private readonly Character m_character;

    public SEMan(Character character)
    {
        m_character = character;
    }

    /// <summary>
    /// Adds a copy of the effect and sets it up on the character. One with the same name already
    /// there is returned instead, its time reset when asked.
    /// </summary>
    public StatusEffect AddStatusEffect(StatusEffect statusEffect, bool resetTime = false, int itemLevel = 0, float skillLevel = 0f)
    {
        if (statusEffect == null)
        {
            return null;
        }

        foreach (var existing in m_statusEffects)
        {
            if (existing.name == statusEffect.name)
            {
                if (resetTime)
                {
                    existing.m_time = 0f;
                }

                return existing;
            }
        }

        var clone = statusEffect.Clone();
        m_statusEffects.Add(clone);
        clone.Setup(m_character);
        clone.SetLevel(itemLevel, skillLevel);
        return clone;
    }

    public bool HaveStatusEffect(string name)
    {
        foreach (var statusEffect in m_statusEffects)
        {
            if (statusEffect.name == name)
            {
                return true;
            }
        }

        return false;
    }

    public List<StatusEffect> GetStatusEffects()
    {
        return m_statusEffects;
    }

    public void OnDamaged(HitData hit, Character attacker)
    {
        foreach (var statusEffect in m_statusEffects.ToArray())
        {
            statusEffect.OnDamaged(hit, attacker);
        }
    }

    public void ModifyDamageMods(ref HitData.DamageModifiers modifiers)
    {
        foreach (var statusEffect in m_statusEffects)
        {
            statusEffect.ModifyDamageMods(ref modifiers);
        }
    }

    public void ModifySpeed(float baseSpeed, ref float speed)
    {
        foreach (var statusEffect in m_statusEffects)
        {
            statusEffect.ModifySpeed(baseSpeed, ref speed);
        }
    }

    /// <summary>
    /// The host's tick: each effect runs on by dt, then the ones that are done are removed.
    /// </summary>
    public void Update(float dt)
    {
        var done = new List<StatusEffect>();
        foreach (var statusEffect in m_statusEffects.ToArray())
        {
            statusEffect.UpdateStatusEffect(dt);
            if (statusEffect.IsDone())
            {
                done.Add(statusEffect);
            }
        }

        foreach (var statusEffect in done)
        {
            m_statusEffects.Remove(statusEffect);
        }
    }
}
