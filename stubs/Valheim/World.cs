// Stand-in for the game's own code (assembly_valheim): world objects - SpawnArea, DropOnDestroyed
// and its DropTable, Destructible, Pickable, MineRock, MineRock5 and Projectile - as the fields
// the mod reads and writes, with plain bodies.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnArea : MonoBehaviour
{
    [Serializable]
    public class SpawnData
    {
        public GameObject m_prefab;
        public float m_weight;
        public int m_minLevel = 1;
        public int m_maxLevel = 1;
    }

    public List<SpawnData> m_prefabs = new List<SpawnData>();
    public float m_levelupChance = 15f;
    public float m_spawnIntervalSec = 30f;
    public float m_triggerDistance = 256f;
    public float m_spawnRadius = 2f;
    public float m_nearRadius = 10f;
    public float m_farRadius = 1000f;
    public int m_maxNear = 3;
    public int m_maxTotal = 20;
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
    public int m_dropMin = 1;
    public int m_dropMax = 1;
}

public class DropOnDestroyed : MonoBehaviour
{
    public DropTable m_dropWhenDestroyed = new DropTable();
    public float m_spawnYOffset = 0.5f;
    public float m_spawnYStep = 0.3f;
}

public class Destructible : MonoBehaviour
{
    public float m_health = 1f;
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
