// Stand-in for the game's own code (assembly_valheim): effects and looks - EffectList, LevelEffects,
// VisEquipment and FootStep - with only the members the mod and its host use. EffectList.Create
// spawns its prefabs for real, so the effects the mod plays can be seen in the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EffectList
{
    [Serializable]
    public class EffectData
    {
        public GameObject m_prefab;
        public bool m_enabled;
        public int m_variant;
        public bool m_attach;
        public bool m_scale;
        public string m_childTransform = "";
    }

    public EffectData[] m_effectPrefabs = new EffectData[0];

    /// <summary>
    /// Instantiates each enabled prefab at the point, under
    /// the parent (or its named child) when the effect attaches, and scaled when it scales.
    /// </summary>
    public GameObject[] Create(Vector3 basePos, Quaternion baseRot, Transform baseParent = null, float scale = 1f, int variant = -1)
    {
        var created = new List<GameObject>();
        if (m_effectPrefabs == null)
        {
            return created.ToArray();
        }

        foreach (var effect in m_effectPrefabs)
        {
            if (effect == null || !effect.m_enabled || effect.m_prefab == null)
            {
                continue;
            }

            GameObject instance = UnityEngine.Object.Instantiate(effect.m_prefab, basePos, baseRot);
            if (effect.m_attach && baseParent != null)
            {
                var parent = baseParent;
                if (!string.IsNullOrEmpty(effect.m_childTransform))
                {
                    var child = baseParent.Find(effect.m_childTransform);
                    if (child != null)
                    {
                        parent = child;
                    }
                }

                instance.transform.SetParent(parent);
            }

            if (effect.m_scale)
            {
                instance.transform.localScale = instance.transform.localScale * scale;
            }

            created.Add(instance);
        }

        return created.ToArray();
    }
}

public class LevelEffects : MonoBehaviour
{
    [Serializable]
    public class LevelSetup
    {
        public float m_scale;
        public float m_hue;
        public float m_saturation;
        public float m_value;
        public bool m_setEmissiveColor;
        public Color m_emissiveColor;
        public GameObject m_enableObject;
    }

    public Renderer m_mainRender;
    public Character m_character;
    public List<LevelSetup> m_levelSetups = new List<LevelSetup>();
}

public class VisEquipment : MonoBehaviour
{
    public Transform m_leftHand;
    public Transform m_rightHand;
    public Transform m_backAtgeir;
    public Transform m_backBow;
    public Transform m_backMelee;
    public Transform m_backShield;
    public Transform m_backTool;
    public Transform m_backTwohandedMelee;
}

public class FootStep : MonoBehaviour
{
    [Serializable]
    public class StepEffect
    {
        public GameObject[] m_effectPrefabs = new GameObject[0];
    }

    public List<StepEffect> m_effects = new List<StepEffect>();
}
