/*
 * Builds LevelEffects data for creatures. Two methods attach a LevelEffects component to a visual
 * transform and link a skinned mesh renderer and the Humanoid on the transform's parent.
 * CreateVisuals then tops an existing LevelEffects up to six level setups. Each added setup starts
 * from the values that BaseLevelEffectSetupValue reads, then shifts hue, saturation, value and
 * emission by a step that grows with its position. The object to enable is picked from how many
 * setups are being added.
 */
using UnityEngine;

namespace LorvoRa
{
    public class LevelEffectGenerator
    {
        /// <summary>
        /// Refreshed by getSetup at the start of each CreateVisuals, then read by createSetup and
        /// pickEnabledObject.
        /// </summary>
        private BaseLevelEffectSetupValue baseLevelEffectSetupValue = new BaseLevelEffectSetupValue();

        public void CreateVisuals(LevelEffects levelEffects)
        {
            baseLevelEffectSetupValue.getSetup(levelEffects);

            int setupCount = 0;
            if(levelEffects.m_levelSetups != null)
            {
                setupCount = levelEffects.m_levelSetups.Count;
            }

            // Existing setups are kept, and only the gap up to six is filled; with six or more,
            // nothing is added. Example: two existing setups lead to four new ones, with steps of
            // sumValue times 1 to 4.
            int setupsToAdd = 6 - setupCount;
            for (int i = 0; i < setupsToAdd; i++)
            {
                var setup = createSetup(baseLevelEffectSetupValue.scale, baseLevelEffectSetupValue.saturation, baseLevelEffectSetupValue.hue, baseLevelEffectSetupValue.value, baseLevelEffectSetupValue.setEmmisive, baseLevelEffectSetupValue.emissive, baseLevelEffectSetupValue.sumValue*(i+1), setupsToAdd, i+1);
                // If m_levelSetups is null, setupCount stays 0 and this Add throws, since nothing
                // creates the list here.
                levelEffects.m_levelSetups.Add(setup);
            }
        }
        public LevelEffects CreateLevelEffectAt(Transform visual, SkinnedMeshRenderer meshRenderer)
        {
            // visual must have a parent, because both the warning and the Humanoid lookup read
            // visual.parent.
            if (meshRenderer == null)
            {
                Debug.LogWarning("NO renderer to create Visual Effects:" + visual.parent.name);
                return null;
            }

            if (meshRenderer != null)
            {
                LevelEffects levelEffects = visual.gameObject.AddComponent<LevelEffects>();
                levelEffects.m_mainRender = meshRenderer;
                levelEffects.m_character = visual.parent.gameObject.GetComponent<Humanoid>();

                return levelEffects;

            }
            return null;


        }
        public LevelEffects CreateLevelEffectComponent(Transform visual)
        {
            SkinnedMeshRenderer[] skinnedMeshRenderers = visual.GetComponentsInChildren<SkinnedMeshRenderer>();

            // Needs exactly one SkinnedMeshRenderer under visual, itself included. More than one
            // logs a warning; none returns null without a log.
            if (skinnedMeshRenderers.Length > 1)
            {
                Debug.LogWarning("To many renderers to create Visual Effects:" + visual.parent.name);
                return null;
            }

            if (skinnedMeshRenderers.Length == 1)
            {
                LevelEffects levelEffects = visual.gameObject.AddComponent<LevelEffects>();
                levelEffects.m_mainRender = skinnedMeshRenderers[0];
                levelEffects.m_character = visual.parent.gameObject.GetComponent<Humanoid>();
                return levelEffects;

            }

            return null;


        }

        private LevelEffects.LevelSetup createSetup(float scale, float saturation, float hue, float value, bool isEmmisive, Color emission, float changeValue, int maxAmount, int lvl)
        {
            LevelEffects.LevelSetup levelSetup = new LevelEffects.LevelSetup();

            levelSetup.m_scale = scale;

            // changeValue is added to saturation, hue, value and each emissive color channel,
            // while alpha and scale are copied unchanged. Example: with sumValue 0.1, the third
            // added setup gets a changeValue of 0.3.
            levelSetup.m_saturation = saturation + changeValue;
            levelSetup.m_hue = hue + changeValue;
            levelSetup.m_value = value + changeValue;
            levelSetup.m_enableObject = this.pickEnabledObject(maxAmount, lvl);

            levelSetup.m_setEmissiveColor = isEmmisive;
            levelSetup.m_emissiveColor = new Color(emission.r + changeValue, emission.g + changeValue, emission.b + changeValue, emission.a);

            return levelSetup;
        }

        /// <summary>
        /// Chooses by how many setups are being added. With six: levels 1–2 get enabledObject, 3–4
        /// enabledObjectLevel2, 5–6 enabledObjectLevel3. With three: 1 base, 2 Level2, 3 Level3.
        /// With one or two: 1 Level2, 2 Level3. With four or five, every level falls through to
        /// enabledObject.
        /// </summary>
        private GameObject pickEnabledObject(int maxAmount, int lvl)
        {

            if (maxAmount == 6)
            {
                if (lvl > 4)
                {
                    return baseLevelEffectSetupValue.enabledObjectLevel3;
                }

                if (lvl > 2)
                {
                    return baseLevelEffectSetupValue.enabledObjectLevel2;
                }



            }

            if (maxAmount == 3)
            {
                if (lvl > 2)
                {
                    return baseLevelEffectSetupValue.enabledObjectLevel3;
                }

                if (lvl > 1)
                {
                    return baseLevelEffectSetupValue.enabledObjectLevel2;
                }

            }

            if (maxAmount < 3)
            {
                if (lvl == 2)
                {
                    return baseLevelEffectSetupValue.enabledObjectLevel3;
                }
                if(lvl == 1)
                {
                    return baseLevelEffectSetupValue.enabledObjectLevel2;
                }

            }

            return baseLevelEffectSetupValue.enabledObject;
        }
        
    }
}
