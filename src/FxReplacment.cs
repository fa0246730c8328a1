using System.Collections.Generic;
using UnityEngine;

namespace LorvoRa;

/// <summary>
/// Repoints effect prefab references to the same-named prefabs in the list passed to setInstance.
/// </summary>
public class FxReplacment
{
    private readonly string projectName = "[LorvoRa]";
    private List<GameObject> allPrefabs;

    /// <summary>
    /// Must run before any Replace method, because the lookups call Find on this list.
    /// </summary>
    public void setInstance(List<GameObject> gameObjects)
    {
        allPrefabs = gameObjects;
    }

    public void ReplaceOnObject(GameObject gameObject)
    {
        if (gameObject == null) return;
        var tryGetComponent = gameObject.GetComponent<SpawnArea>();
        if (tryGetComponent != null)
            findEffectsAndChange(tryGetComponent.m_spawnEffects?.m_effectPrefabs);

        var destructible = gameObject.GetComponent<Destructible>();
        if (destructible != null)
        {
            findEffectsAndChange(destructible.m_hitEffect?.m_effectPrefabs);
            findEffectsAndChange(destructible.m_destroyedEffect?.m_effectPrefabs);
        }

        var projectile = gameObject.GetComponent<Projectile>();
        if (projectile != null)
        {
            findEffectsAndChange(projectile.m_hitEffects?.m_effectPrefabs);
            findEffectsAndChange(projectile.m_hitWaterEffects?.m_effectPrefabs);
            findEffectsAndChange(projectile.m_spawnOnHitEffects?.m_effectPrefabs);
        }
    }

    /// <summary>
    /// Unlike the other entry points, this one does not check gameObject for null.
    /// </summary>
    public void ReplaceOnVegetation(GameObject gameObject)
    {
        var comp_pickable = gameObject.GetComponent<Pickable>();
        if (comp_pickable != null)
            fixPlant(comp_pickable);

        var comp_desctructable = gameObject.GetComponent<Destructible>();
        if (comp_desctructable != null)
            fixPDestructable(comp_desctructable);

        var comp_rock5 = gameObject.GetComponent<MineRock5>();
        if (comp_rock5 != null)
            fixMineRock5(comp_rock5);

        var comp_mineRock = gameObject.GetComponent<MineRock>();
        if (comp_mineRock != null)
            fixMineRock(comp_mineRock);
    }

    private void fixPlant(Pickable pickable)
    {
        findEffectsAndChange(pickable.m_pickEffector?.m_effectPrefabs);
    }

    private void fixPDestructable(Destructible minerock5)
    {
        findEffectsAndChange(minerock5.m_hitEffect?.m_effectPrefabs);
        findEffectsAndChange(minerock5.m_destroyedEffect?.m_effectPrefabs);
    }

    private void fixMineRock5(MineRock5 minerock5)
    {
        findEffectsAndChange(minerock5.m_hitEffect?.m_effectPrefabs);
        findEffectsAndChange(minerock5.m_destroyedEffect?.m_effectPrefabs);
    }

    private void fixMineRock(MineRock minerock5)
    {
        findEffectsAndChange(minerock5.m_hitEffect?.m_effectPrefabs);
        findEffectsAndChange(minerock5.m_destroyedEffect?.m_effectPrefabs);
    }

    /// <summary>
    /// A missing object and a missing Humanoid both log the same warning.
    /// </summary>
    public void ReplaceOnMonster(GameObject gameObject)
    {
        if (gameObject == null)
        {
            Debug.LogWarning(projectName + ":: GameObject not found");
            return;
        }

        var tryGetComponent = gameObject.GetComponent<Humanoid>();
        if (tryGetComponent == null)
        {
            Debug.LogWarning(projectName + ":: GameObject not found");
        }
        else
        {
            findEffectsAndChange(tryGetComponent.m_dropEffects?.m_effectPrefabs);
            findEffectsAndChange(tryGetComponent.m_backstabHitEffects?.m_effectPrefabs);
            findEffectsAndChange(tryGetComponent.m_consumeItemEffects?.m_effectPrefabs);
            findEffectsAndChange(tryGetComponent.m_critHitEffects?.m_effectPrefabs);
            findEffectsAndChange(tryGetComponent.m_deathEffects?.m_effectPrefabs);
            findEffectsAndChange(tryGetComponent.m_hitEffects?.m_effectPrefabs);
            findEffectsAndChange(tryGetComponent.m_jumpEffects?.m_effectPrefabs);
            findEffectsAndChange(tryGetComponent.m_perfectBlockEffect?.m_effectPrefabs);
            findEffectsAndChange(tryGetComponent.m_pickupEffects?.m_effectPrefabs);
            findEffectsAndChange(tryGetComponent.m_slideEffects?.m_effectPrefabs);
            findEffectsAndChange(tryGetComponent.m_tarEffects?.m_effectPrefabs);
            findEffectsAndChange(tryGetComponent.m_waterEffects?.m_effectPrefabs);
            var other = gameObject.GetComponent<FootStep>();
            if (other != null)
            {
                var fx_step = other.m_effects;
                // FootStep holds plain GameObject arrays rather than EffectData, so each array is
                // rebuilt and reassigned here.
                foreach (var item in fx_step)
                {
                    var item1 = item.m_effectPrefabs;
                    var prefabList = new List<GameObject>();
                    prefabList.AddRange(item1);
                    for (var i = 0; i < prefabList.Count; i++)
                    {
                        // Null slots stay in place, so the array keeps its length and order.
                        if (prefabList[i] == null) continue;
                        var stringName = prefabList[i].name;
                        var prefab = allPrefabs.Find(x => x.name == stringName);
                        if (prefab == null) continue;
                        prefabList[i] = prefab;
                    }

                    item.m_effectPrefabs = prefabList.ToArray();
                }
            }
        }
    }

    public void ReplaceOnItem(GameObject gameObject)
    {
        if (gameObject == null) return;
        var firstComponent = gameObject.GetComponent<ItemDrop>();
        if (firstComponent == null)
            return;

        // Only the effect lists are null-checked. m_itemData and m_shared must already exist.
        findEffectsAndChange(firstComponent.m_itemData.m_shared.m_hitEffect?.m_effectPrefabs);
        findEffectsAndChange(firstComponent.m_itemData.m_shared.m_hitTerrainEffect?.m_effectPrefabs);
        findEffectsAndChange(firstComponent.m_itemData.m_shared.m_holdStartEffect?.m_effectPrefabs);
        findEffectsAndChange(firstComponent.m_itemData.m_shared.m_trailStartEffect?.m_effectPrefabs);
        findEffectsAndChange(firstComponent.m_itemData.m_shared.m_blockEffect?.m_effectPrefabs);
    }

    public void ReplaceFxOnPiece(GameObject gameObject)
    {
        if (gameObject == null) return;
        var tryComponent1 = gameObject.GetComponent<Piece>();
        if (tryComponent1 != null)
            findEffectsAndChange(tryComponent1.m_placeEffect?.m_effectPrefabs);

        var tryComponent2 = gameObject.GetComponent<WearNTear>();
        if (tryComponent2 != null)
            findEffectsAndChange(tryComponent2.m_hitEffect?.m_effectPrefabs); //damaged piece
    }

    //find and override effect on object from effect list
    private void findEffectsAndChange(EffectList.EffectData[] effects)
    {
        // A null or empty list is a no-op.
        if (effects == null || effects.Length <= 0) return;

        foreach (var tmp in effects)
        {
            if (tmp.m_prefab == null) continue;
            var bprefab = tmp.m_prefab.name;
            // Matches by exact prefab name, and the first match wins when names repeat.
            var fxmob = allPrefabs.Find(x => x.name == bprefab);
            //Couldn't find new prefab
            if (fxmob == null) continue;
            // Writes into the prefab's own EffectData, so every later instance uses the
            // replacement.
            tmp.m_prefab = fxmob;
        }
    }
}
