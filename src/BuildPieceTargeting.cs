/*
 * Adjusts building pieces in a list of prefabs. Each object with a WearNTear component may have
 * its Piece flagged as a primary target, and then has its chop, pickaxe and fire damage modifiers
 * rewritten from its material type. changePieceTargeting is the only public entry point.
 * shouldBePrimaryTarget decides targeting from the components present, and setResistances calls
 * the three material lookups. Changes are made in place on the passed objects, so a second run
 * gives the same result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LorvoRa
{
    public class BuildPieceTargeting
    {
        /// <summary>
        /// Object names that force primary targeting. They are matched exactly against
        /// GameObject.name, so an instance name with a "(Clone)" suffix would not match a plain
        /// entry.
        /// </summary>
        static string[] names = new string[0];

        public void changePieceTargeting(List<GameObject> gameObjects)
        {
            // Only objects with WearNTear are processed; any other object in the list is left
            // untouched, including its Piece.
            List<GameObject> pieces = gameObjects.FindAll(x => x.GetComponent<WearNTear>() != null);
            foreach (GameObject gameobject in pieces){
                Piece piece = gameobject.GetComponent<Piece>();
                // Either test can set m_primaryTarget to true, but neither ever sets it to false,
                // so a piece that is already flagged stays flagged.
                if(piece != null && names.Contains(gameobject.name))
                {
                    piece.m_primaryTarget = true;
                }
                if (piece != null && shouldBePrimaryTarget(gameobject))
                {
                    piece.m_primaryTarget = true;
                }

                // Resistances are rewritten whenever WearNTear exists, even if the object has no
                // Piece component.
                this.setResistances(gameobject);
            }
        }
        /// <summary>
        /// Doors, crafting stations and station extensions count as primary targets; every other
        /// piece, containers included, returns false.
        /// </summary>
        private bool shouldBePrimaryTarget(GameObject gameObject)
        {
            if(gameObject.GetComponent<Door>() != null)
            {
                return true;
            }
            if (gameObject.GetComponent<CraftingStation>() != null)
            {
                return true;
            }
            if (gameObject.GetComponent<StationExtension>() != null)
            {
                return true;
            }

            if (gameObject.GetComponent<Container>() != null)
            {
                return false;
            }
            return false;
        }
        private void setResistances(GameObject gameObject)
        {
            WearNTear wearNTear = gameObject.GetComponent<WearNTear>();
            if(wearNTear != null)
            {
                // Example: a Stone piece ends with chop Resistant, pickaxe VeryWeak and fire
                // VeryResistant; an Iron piece ends with VeryResistant, Weak and Normal.
                wearNTear.m_damages.m_chop = this.setChopDamageResistance(wearNTear);
                wearNTear.m_damages.m_pickaxe = this.setPickaxeDamageResistance(wearNTear);
                wearNTear.m_damages.m_fire = this.setFireDamageResistance(wearNTear);
            }
        }
        /// <summary>
        /// The result replaces whatever modifier the prefab had. A material not listed in the
        /// switch gets Normal rather than keeping its old value.
        /// </summary>
        private HitData.DamageModifier setChopDamageResistance(WearNTear wearNTear)
        {
            switch (wearNTear.m_materialType)
            {
                case WearNTear.MaterialType.Wood: 
                    return HitData.DamageModifier.VeryWeak;
                case WearNTear.MaterialType.HardWood: 
                    return HitData.DamageModifier.Weak;
                case WearNTear.MaterialType.Stone: 
                    return HitData.DamageModifier.Resistant;
                case WearNTear.MaterialType.Iron:
                    return HitData.DamageModifier.VeryResistant;
            }
            return HitData.DamageModifier.Normal;
        }
        private HitData.DamageModifier setPickaxeDamageResistance(WearNTear wearNTear)
        {
            switch (wearNTear.m_materialType)
            {
                case WearNTear.MaterialType.Wood:
                    return HitData.DamageModifier.Normal;
                case WearNTear.MaterialType.HardWood:
                    return HitData.DamageModifier.Resistant;
                case WearNTear.MaterialType.Stone:
                    return HitData.DamageModifier.VeryWeak;
                case WearNTear.MaterialType.Iron:
                    return HitData.DamageModifier.Weak;
            }
            return HitData.DamageModifier.Normal;
        }
        private HitData.DamageModifier setFireDamageResistance(WearNTear wearNTear)
        {
            switch (wearNTear.m_materialType)
            {
                case WearNTear.MaterialType.Wood:
                    return HitData.DamageModifier.VeryWeak;
                case WearNTear.MaterialType.HardWood:
                    return HitData.DamageModifier.Weak;
                case WearNTear.MaterialType.Stone:
                    return HitData.DamageModifier.VeryResistant;
                case WearNTear.MaterialType.Iron:
                    return HitData.DamageModifier.Normal;
            }
            return HitData.DamageModifier.Normal;
        }
    }
}
