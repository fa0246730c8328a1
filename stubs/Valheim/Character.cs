// Stand-in for the game's own code (assembly_valheim): the creatures - Character, Humanoid and
// Player, the player's Inventory and Skills - with only the members the mod and its host use.
// A hit goes through the "RPC_Damage" RPC; the character's damage modifiers scale it and the
// status effects see it before health is taken.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Character : MonoBehaviour
{
    public enum Faction
    {
        AnimalsVeg,
        ForestMonsters,
        Undead,
        Demon,
        MountainMonsters,
        SeaMonsters,
        PlainsMonsters,
        Boss,
        MistlandsMonsters,
        Dverger
    }

    public string m_name = "";
    public Faction m_faction;
    public bool m_boss;
    public string m_defeatSetGlobalKey = "";

    /// <summary>
    /// The base max health.
    /// </summary>
    public float m_health = 10f;

    public int m_level = 1;
    public bool m_tamed;

    /// <summary>
    /// Stand-in state the host or a test sets: a dodge in progress, PvP switched on, swimming.
    /// </summary>
    public bool m_dodgeInvincible;
    public bool m_pvp;
    public bool m_swimming;

    public HitData.DamageModifiers m_damageModifiers;

    public EffectList m_hitEffects = new EffectList();
    public EffectList m_critHitEffects = new EffectList();
    public EffectList m_backstabHitEffects = new EffectList();
    public EffectList m_deathEffects = new EffectList();
    public EffectList m_waterEffects = new EffectList();
    public EffectList m_tarEffects = new EffectList();
    public EffectList m_slideEffects = new EffectList();
    public EffectList m_jumpEffects = new EffectList();

    public ZNetView m_nview;

    /// <summary>
    /// Taken from the children at Awake unless a prefab already wires one.
    /// </summary>
    public Animator m_animator;

    public Action m_onDeath;

    private SEMan m_seman;
    private float m_currentHealth;
    private bool m_dead;

    protected virtual void Awake()
    {
        m_nview = GetComponent<ZNetView>();
        if (m_animator == null)
        {
            m_animator = GetComponentInChildren<Animator>();
        }

        m_seman = new SEMan(this);
        m_currentHealth = GetMaxHealth();
        if (m_nview != null)
        {
            m_nview.Register<HitData>("RPC_Damage", RPC_Damage);
        }
    }

    public int GetLevel()
    {
        return m_level;
    }

    public void SetLevel(int level)
    {
        m_level = level;
    }

    public float GetHealth()
    {
        return m_currentHealth;
    }

    public void SetHealth(float health)
    {
        m_currentHealth = health;
    }

    public float GetMaxHealth()
    {
        return m_health;
    }

    public float GetHealthPercentage()
    {
        var max = GetMaxHealth();
        return max > 0f ? m_currentHealth / max : 0f;
    }

    public void Heal(float hp, bool showText = true)
    {
        if (m_dead || hp <= 0f)
        {
            return;
        }

        m_currentHealth = Mathf.Clamp(m_currentHealth + hp, 0f, GetMaxHealth());
    }

    public void RPC_Heal(long sender, float hp, bool showText)
    {
        Heal(hp, showText);
    }

    public bool IsDead()
    {
        return m_dead;
    }

    public virtual bool IsPlayer()
    {
        return false;
    }

    public bool IsBoss()
    {
        return m_boss;
    }

    public bool IsTamed()
    {
        return m_tamed;
    }

    public bool IsDebugFlying()
    {
        return false;
    }

    public bool IsTeleporting()
    {
        return false;
    }

    public bool InCutscene()
    {
        return false;
    }

    public bool IsDodgeInvincible()
    {
        return m_dodgeInvincible;
    }

    public bool IsPVPEnabled()
    {
        return m_pvp;
    }

    public bool IsSwimming()
    {
        return m_swimming;
    }

    public Vector3 GetCenterPoint()
    {
        return transform.position + Vector3.up * 1f;
    }

    public Vector3 GetTopPoint()
    {
        return transform.position + Vector3.up * 2f;
    }

    public float GetRadius()
    {
        return 0.5f;
    }

    public virtual Skills GetSkills()
    {
        return null;
    }

    public SEMan GetSEMan()
    {
        return m_seman;
    }

    /// <summary>
    /// Sends the hit to the object's owner, which is this peer.
    /// </summary>
    public void Damage(HitData hit)
    {
        if (m_nview == null || !m_nview.IsValid())
        {
            return;
        }

        m_nview.InvokeRPC("RPC_Damage", hit);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RPC_Damage(long sender, HitData hit)
    {
        if (m_dead || hit == null)
        {
            return;
        }

        // The modifiers, as the status effects leave them, scale the hit; then the status effects
        // see it, so a shield can absorb it.
        var modifiers = m_damageModifiers;
        m_seman.ModifyDamageMods(ref modifiers);
        hit.ApplyModifiers(modifiers);
        m_seman.OnDamaged(hit, hit.GetAttacker());

        m_currentHealth -= hit.GetTotalDamage();
        if (m_currentHealth <= 0f)
        {
            m_currentHealth = 0f;
            OnDeath();
        }
    }

    private void OnDeath()
    {
        m_dead = true;
        m_onDeath?.Invoke();
    }
}

public class Humanoid : Character
{
    [Serializable]
    public class ItemSet
    {
        public string m_name = "";
        public GameObject[] m_items = new GameObject[0];
    }

    public GameObject[] m_defaultItems = new GameObject[0];
    public GameObject[] m_randomWeapon = new GameObject[0];
    public GameObject[] m_randomArmor = new GameObject[0];
    public GameObject[] m_randomShield = new GameObject[0];
    public ItemSet[] m_randomSets = new ItemSet[0];
    public ItemDrop m_unarmedWeapon;

    public EffectList m_consumeItemEffects = new EffectList();
    public EffectList m_dropEffects = new EffectList();
    public EffectList m_perfectBlockEffect = new EffectList();
    public EffectList m_pickupEffects = new EffectList();
}

public class Player : Humanoid
{
    public Inventory m_inventory = new Inventory();

    /// <summary>
    /// The last message shown to this player.
    /// </summary>
    public string m_lastMessage;

    public override bool IsPlayer()
    {
        return true;
    }

    public Inventory GetInventory()
    {
        return m_inventory;
    }

    public void Message(MessageHud.MessageType type, string msg)
    {
        m_lastMessage = msg;
    }

    public override Skills GetSkills()
    {
        return GetComponent<Skills>();
    }
}

[Serializable]
public class Inventory
{
    [SerializeField]
    private List<ItemDrop.ItemData> m_inventory = new List<ItemDrop.ItemData>();

    public bool AddItem(ItemDrop.ItemData item)
    {
        if (item == null)
        {
            return false;
        }

        m_inventory.Add(item);
        return true;
    }

    public bool RemoveItem(ItemDrop.ItemData item)
    {
        return m_inventory.Remove(item);
    }

    public List<ItemDrop.ItemData> GetAllItems()
    {
        return m_inventory;
    }
}

public class Skills : MonoBehaviour
{
    public enum SkillType
    {
        None
    }

    public void RaiseSkill(SkillType skill, float factor = 1f)
    {
    }
}
