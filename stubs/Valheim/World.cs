// Stand-in for the game's own code (assembly_valheim): world objects - SpawnArea, DropOnDestroyed
// and its DropTable, Destructible, Pickable, MineRock, MineRock5 and Projectile - as the fields
// the mod reads and writes, with plain bodies.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In the game, SpawnArea spawns its prefabs on a timer while players are near; this stub has
/// fields only and no Update, so nothing here ever spawns.
/// </summary>
public class SpawnArea : MonoBehaviour
{
    [Serializable]
    public class SpawnData
    {
        public GameObject m_prefab;
        public float m_weight;
        public int m_minLevel;
        public int m_maxLevel;
    }

    public List<SpawnData> m_prefabs = new List<SpawnData>();
    public float m_levelupChance;
    public float m_spawnIntervalSec;
    public float m_triggerDistance;
    public float m_spawnRadius;
    public float m_nearRadius;
    public float m_farRadius;
    public int m_maxNear;
    public int m_maxTotal;
    public EffectList m_spawnEffects = new EffectList();
}

[Serializable]
public class DropTable
{
    [Serializable]
    public struct DropData
    {
        public GameObject m_item;
        public int m_stackMin;
        public int m_stackMax;
        public float m_weight;
    }

    public List<DropData> m_drops = new List<DropData>();
    public int m_dropMin;
    public int m_dropMax;
}

public class DropOnDestroyed : MonoBehaviour
{
    public DropTable m_dropWhenDestroyed = new DropTable();
    public float m_spawnYOffset;
    public float m_spawnYStep;
}

public class Destructible : MonoBehaviour
{
    public float m_health;
    public EffectList m_hitEffect = new EffectList();
    public EffectList m_destroyedEffect = new EffectList();
}

public class Pickable : MonoBehaviour
{
    public EffectList m_pickEffector = new EffectList();
}

public class MineRock : MonoBehaviour
{
    public EffectList m_hitEffect = new EffectList();
    public EffectList m_destroyedEffect = new EffectList();
}

public class MineRock5 : MonoBehaviour
{
    public EffectList m_hitEffect = new EffectList();
    public EffectList m_destroyedEffect = new EffectList();
}

public class Projectile : MonoBehaviour
{
    public EffectList m_hitEffects = new EffectList();
    public EffectList m_hitWaterEffects = new EffectList();
    public EffectList m_spawnOnHitEffects = new EffectList();
}
