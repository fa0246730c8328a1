/*
 * Captures the scale, colour shifts and enabled object of a creature's level setup from a
 * LevelEffects component, or derives level values from the transform scale when no usable setup
 * exists. For objects named "Deer" it also records the first two setups' objects and points both
 * setups at a sibling child named "Antler1". getSetup is the entry point, and the other methods
 * only fill the same public fields.
 */
using System.Linq;
using UnityEngine;

namespace LorvoRa;

public class BaseLevelEffectSetupValue
{
    /// <summary>
    /// These starting values survive when setValues gets a count other than 0, 1 or 2, which
    /// happens when the list has more than two entries and its last entry is null.
    /// </summary>
    public float scale = 1.1f;
    public float saturation = 0.5f;
    public float hue = -0.1f;
    public float value = -0.1f;
    public LevelEffects.LevelSetup setup = null;
    public GameObject enabledObject = null;
    public GameObject enabledObjectLevel2 = null;
    public GameObject enabledObjectLevel3 = null;
    public bool setEmmisive = false;
    public Color emissive = Color.white;
    public float sumValue = 0.05f;

    public void getSetup(LevelEffects levelEffects)
    {
        if (levelEffects == null)
        {
            Debug.LogWarning("I should not be here i am null");
            return;
        }

        var count = 0;
        if (levelEffects.m_levelSetups is { Count: > 0 })
        {
            count = levelEffects.m_levelSetups.Count;
            // Only the last entry is copied into the fields; earlier entries are read only by
            // EditDeer.
            setup = levelEffects.m_levelSetups.Last();
        }

        if (count != 0 && setup != null)
        {
            scale = setup.m_scale;
            saturation = setup.m_saturation;
            hue = setup.m_hue;
            value = setup.m_value;

            enabledObject = setup.m_enableObject;
            emissive = setup.m_emissiveColor;
            setEmmisive = setup.m_setEmissiveColor;

            // Both level slots get the same object here; EditDeer overwrites them for deer.
            enabledObjectLevel2 = enabledObject;
            enabledObjectLevel3 = enabledObject;
        }
        else
        {
            setValues(count, levelEffects);
        }

        if (levelEffects.m_character != null)
        {
            // The name comparison is exact, so any other name, including one with a suffix, skips
            // both edits.
            if (levelEffects.m_character.gameObject.name == "Deer")
                EditDeer(levelEffects);
            if (levelEffects.m_character.gameObject.name == "Boar")
                EditBoar(levelEffects);
        }
    }

    private void EditDeer(LevelEffects levelEffects)
    {
        //Level 2 antlers and level 3 antlers
        var oldAntlers2 = levelEffects.m_levelSetups[0].m_enableObject;
        // Needs at least two level setups: index 0 is kept as the level 2 object and index 1 as
        // the level 3 object.
        var oldAntlers3 = levelEffects.m_levelSetups[1].m_enableObject;

        enabledObjectLevel2 = oldAntlers2;
        enabledObjectLevel3 = oldAntlers3;

        var parent = oldAntlers2.transform.parent;
        // Find searches only direct children of the old antlers' parent; if "Antler1" is absent,
        // reading gameObject throws.
        var newAntlers = parent.Find("Antler1").gameObject;

        enabledObject = newAntlers;

        // After this both setups enable the same Antler1 object, while the original objects stay
        // reachable through enabledObjectLevel2 and enabledObjectLevel3.
        levelEffects.m_levelSetups[0].m_enableObject = newAntlers;
        levelEffects.m_levelSetups[1].m_enableObject = newAntlers;
    }

    private void EditBoar(LevelEffects levelEffects)
    {
    }

    private void setValues(int levels, LevelEffects levelEffects)
    {
        // Example: localScale.y of 1.0 with levels 1 gives scale 1.05, and with levels 2 gives
        // 1.1.
        var localScale = levelEffects.transform.localScale.y;

        if (levels == 0)
        {
            scale = localScale;
            saturation = 0f;
            hue = 0f;
            value = 0f;
        }

        if (levels == 1)
        {
            scale = localScale + 0.05f;
            saturation = 0.5f;
            hue = -0.05f;
            value = -0.05f;
        }

        if (levels == 2)
        {
            scale = localScale + 0.1f;
            saturation = 0.5f;
            hue = -0.1f;
            value = -0.1f;
        }
    }
}
