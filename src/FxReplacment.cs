/*
 * Swaps effect prefabs on game objects for prefabs from a supplied list that have the same name.
 * setInstance must be called first, since every lookup searches allPrefabs. Each Replace method
 * checks one object for the components it handles and passes their EffectData arrays to
 * findEffectsAndChange, which rewrites m_prefab in place. FootStep effects hold plain prefab
 * arrays, so ReplaceOnMonster rebuilds those arrays itself. Entries with no name match keep their
 * current prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvoRa;

public class FxReplacment
{
    private readonly string projectName = "[LorvoRa]";
    /// <summary>
    /// Null until setInstance; a lookup before then throws once it reaches an effect that has a
    /// prefab.
    /// </summary>
    private List<GameObject> allPrefabs;

    public void setInstance(List<GameObject> gameObjects)
    {
        // The caller's list is stored, not copied, so later changes to it affect lookups.
        allPrefabs = gameObjects;
    }

    public void ReplaceOnObject(GameObject gameObject)
    {
        // Each component type is checked on its own, so an object carrying several of them has all
        // of them processed.
        if (gameObject == null) return;
        var spawnArea = gameObject.GetComponent<SpawnArea>();
        if (spawnArea != null)
            findEffectsAndChange(spawnArea.m_spawnEffects?.m_effectPrefabs);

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
    /// Covers pickables, destructibles and both mine rock types; every component found is
    /// processed.
    /// </summary>
    public void ReplaceOnVegetation(GameObject gameObject)
    {
        var pickable = gameObject.GetComponent<Pickable>();
        if (pickable != null)
            fixPlant(pickable);

        var destructible = gameObject.GetComponent<Destructible>();
        if (destructible != null)
            fixDestructible(destructible);

        var mineRock5 = gameObject.GetComponent<MineRock5>();
        if (mineRock5 != null)
            fixMineRock5(mineRock5);

        var mineRock = gameObject.GetComponent<MineRock>();
        if (mineRock != null)
            fixMineRock(mineRock);
    }

    private void fixPlant(Pickable pickable)
    {
        findEffectsAndChange(pickable.m_pickEffector?.m_effectPrefabs);
    }

    private void fixDestructible(Destructible destructible)
    {
        findEffectsAndChange(destructible.m_hitEffect?.m_effectPrefabs);
        findEffectsAndChange(destructible.m_destroyedEffect?.m_effectPrefabs);
    }

    private void fixMineRock5(MineRock5 minerock5)
    {
        findEffectsAndChange(minerock5.m_hitEffect?.m_effectPrefabs);
        findEffectsAndChange(minerock5.m_destroyedEffect?.m_effectPrefabs);
    }

    private void fixMineRock(MineRock mineRock)
    {
        findEffectsAndChange(mineRock.m_hitEffect?.m_effectPrefabs);
        findEffectsAndChange(mineRock.m_destroyedEffect?.m_effectPrefabs);
    }

    public void ReplaceOnMonster(GameObject gameObject)
    {
        if (gameObject == null)
        {
            Debug.LogWarning(projectName + ":: GameObject not found");
            return;
        }

        var humanoid = gameObject.GetComponent<Humanoid>();
        // A missing Humanoid only logs, and the FootStep pass is skipped with it.
        if (humanoid == null)
        {
            Debug.LogWarning(projectName + ":: GameObject not found");
        }
        else
        {
            findEffectsAndChange(humanoid.m_dropEffects?.m_effectPrefabs);
            findEffectsAndChange(humanoid.m_backstabHitEffects?.m_effectPrefabs);
            findEffectsAndChange(humanoid.m_consumeItemEffects?.m_effectPrefabs);
            findEffectsAndChange(humanoid.m_critHitEffects?.m_effectPrefabs);
            findEffectsAndChange(humanoid.m_deathEffects?.m_effectPrefabs);
            findEffectsAndChange(humanoid.m_hitEffects?.m_effectPrefabs);
            findEffectsAndChange(humanoid.m_jumpEffects?.m_effectPrefabs);
            findEffectsAndChange(humanoid.m_perfectBlockEffect?.m_effectPrefabs);
            findEffectsAndChange(humanoid.m_pickupEffects?.m_effectPrefabs);
            findEffectsAndChange(humanoid.m_slideEffects?.m_effectPrefabs);
            findEffectsAndChange(humanoid.m_tarEffects?.m_effectPrefabs);
            findEffectsAndChange(humanoid.m_waterEffects?.m_effectPrefabs);
            var footStep = gameObject.GetComponent<FootStep>();
            if (footStep != null)
            {
                // Each footstep entry's array is copied into a list, matching slots are replaced,
                // and a new array is assigned back; null slots and unmatched names keep their
                // place.
                foreach (var item in footStep.m_effects)
                {
                    var prefabList = new List<GameObject>();
                    prefabList.AddRange(item.m_effectPrefabs);
                    for (var i = 0; i < prefabList.Count; i++)
                    {
                        if (prefabList[i] == null) continue;
                        var stringName = prefabList[i].name;
                        // Find returns the first object with that name, so when the list holds
                        // duplicates the earliest one wins.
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
        var itemDrop = gameObject.GetComponent<ItemDrop>();
        if (itemDrop == null)
            return;

        // Only the effect lists are null-checked here; m_itemData and m_shared are assumed
        // present.
        findEffectsAndChange(itemDrop.m_itemData.m_shared.m_hitEffect?.m_effectPrefabs);
        findEffectsAndChange(itemDrop.m_itemData.m_shared.m_hitTerrainEffect?.m_effectPrefabs);
        findEffectsAndChange(itemDrop.m_itemData.m_shared.m_holdStartEffect?.m_effectPrefabs);
        findEffectsAndChange(itemDrop.m_itemData.m_shared.m_trailStartEffect?.m_effectPrefabs);
        findEffectsAndChange(itemDrop.m_itemData.m_shared.m_blockEffect?.m_effectPrefabs);
    }

    public void ReplaceFxOnPiece(GameObject gameObject)
    {
        if (gameObject == null) return;
        var piece = gameObject.GetComponent<Piece>();
        if (piece != null)
            findEffectsAndChange(piece.m_placeEffect?.m_effectPrefabs);

        var wearNTear = gameObject.GetComponent<WearNTear>();
        if (wearNTear != null)
            findEffectsAndChange(wearNTear.m_hitEffect?.m_effectPrefabs); //damaged piece
    }

    //find and override effect on object from effect list
    private void findEffectsAndChange(EffectList.EffectData[] effects)
    {
        // Null or empty arrays are a no-op, so callers can pass the results of ?. directly.
        if (effects == null || effects.Length <= 0) return;

        foreach (var effect in effects)
        {
            if (effect.m_prefab == null) continue;
            var prefabName = effect.m_prefab.name;
            // The exact, case-sensitive name is compared: an effect whose prefab is named X gets
            // the list's first object also named X.
            var replacement = allPrefabs.Find(x => x.name == prefabName);
            //Couldn't find new prefab
            if (replacement == null) continue;
            // The EffectData object itself is changed, so anything that holds the same EffectList
            // sees the new prefab.
            effect.m_prefab = replacement;
        }
    }
}
