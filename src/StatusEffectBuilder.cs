/*
 * Configures status-effect instances and collects them. Each set method writes icon, duration,
 * tooltip and animation onto the effect passed in and appends it to statusEffects. cloneShield
 * derives named SE_Shield variants with a new absorb amount. The static setupVisualsForStatus
 * looks up effect prefabs by name in a supplied prefab list and fills the level shield's break,
 * hit and start effect lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvoRa
{
    public class StatusEffectBuilder
    {
        /// <summary>
        /// Filled in call order; List.Add does not check for duplicates, so calling a setter twice
        /// adds the same instance twice.
        /// </summary>
        public List<StatusEffect> statusEffects = new();
        
        public void setShieldStatus(SE_LevelShield statusEffect, Sprite icon)
        {
            statusEffect.m_icon = icon;
            // 4 * 10 gives a ttl of 40.
            statusEffect.m_ttl = 4 * 10;
            statusEffect.name = "SE_LevelShield";
            // This m_name is the value setupVisualsForStatus matches to attach the shield effects.
            statusEffect.m_name = "Shield_MonsterRandomizer";
            statusEffect.m_tooltip = "You been shielded";
            statusEffect.m_activationAnimation = "";
            statusEffects.Add(statusEffect);
        }

        public void setBleedingStatus(SE_bleed statusEffect, Sprite icon)
        {
			statusEffect.m_icon = icon;
			statusEffect.m_ttl = 1 * 60;
			statusEffect.m_tooltip = "You been slashed open. Any more cuts will hurt more";
			statusEffect.m_activationAnimation = "encumbered";
			statusEffects.Add(statusEffect);
		}

        public void setPiercedStatus(SE_pierced statusEffect, Sprite icon)
        {
			statusEffect.m_icon = icon;
			statusEffect.m_ttl = 1 * 60;
			statusEffect.m_tooltip = "You been pierced. Another stab like that will be more fatal";
			statusEffect.m_activationAnimation = "encumbered";
			statusEffects.Add(statusEffect);
		}

		public void setCrushedStatus(SE_crushed statusEffect, Sprite icon)
		{
			statusEffect.m_icon = icon;
			statusEffect.m_ttl = 1 * 60;
			statusEffect.m_tooltip = "Your bone was crushed. Another blunt hit will be fatal";
			statusEffect.m_activationAnimation = "encumbered";
			statusEffects.Add(statusEffect);
		}

        public void setBandagesStatus(StatusEffect statusEffect, Sprite icon)
        {
			// The cast throws InvalidCastException unless the effect passed in is an SE_Bandages.
			SE_Bandages se = (SE_Bandages)statusEffect;
			se.m_icon = icon;
			se.m_name = "First Aid";
			se.m_category = "bandages";
			se.name = "Bandages";
			se.m_ttl = 2 * 60;
			se.m_tooltip = "Applied first aid. This will help mend the pain";
			se.m_healthOverTimeInterval = 5;
			// Heal over time spans the whole 120 ttl, healing 3 per tick at a 5 interval.
			se.m_healthOverTimeDuration = se.m_ttl;
			se.m_healthOverTimeTickHP = 3;
			se.m_activationAnimation = "equipping";
			statusEffects.Add(se);
		}
		
        public StatusEffect cloneShield(StatusEffect shield, int absorb, string name)
        {
            // The cast throws unless Clone returns an SE_Shield; both the display name and object
            // name are set so each variant can be told apart.
            SE_Shield se = (SE_Shield)shield.Clone();
            se.m_absorbDamage = absorb;
            se.m_name = name;
            se.name = name;
            return se;
        }

        public static void setupVisualsForStatus(StatusEffect statusEffect, List<GameObject> list)
        {
			if (statusEffect == null)
			{
				Debug.LogWarning("Status Effect is null!");
				return;
			}
			// Only Shield_MonsterRandomizer gets effect lists here; any name without a case
			// returns.
			switch (statusEffect.m_name)
            {
				case "Bleeding":
					SE_bleed bleeding = (SE_bleed)statusEffect;
					break;
				case "Crushed":
					SE_crushed crushed = (SE_crushed)statusEffect;
					break;
				case "Pierced":
					SE_pierced pierced = (SE_pierced)statusEffect;
					break;
				case "Shield_MonsterRandomizer":
					List<EffectList.EffectData> breakEffects = new List<EffectList.EffectData>();
					SE_LevelShield shield = (SE_LevelShield)statusEffect;
					breakEffects.Add(createEffectData(list, "fx_GoblinShieldBreak", false, "", true));
					// A prefab missing from the list leaves m_prefab null, and RemoveAll drops
					// that entry, so the array can end up empty but never holds a null prefab.
					breakEffects.RemoveAll(x => x.m_prefab == null);
					shield.m_breakEffects.m_effectPrefabs = breakEffects.ToArray();					
					List<EffectList.EffectData> hitEffects = new List<EffectList.EffectData>();
					hitEffects.Add(createEffectData(list, "fx_GoblinShieldHit"));
					hitEffects.RemoveAll(x => x.m_prefab == null);
					shield.m_hitEffects.m_effectPrefabs = hitEffects.ToArray();
					List<EffectList.EffectData> startEffects = new List<EffectList.EffectData>();
                    // The start effect is attached and scaled, the break effect only scaled, and
                    // the hit effect keeps the defaults of neither.
                    startEffects.Add(createEffectData(list, "vfx_GoblinShield",true,"",true));
					startEffects.RemoveAll(x => x.m_prefab == null);
					shield.m_startEffects.m_effectPrefabs = startEffects.ToArray();
					break;
				default:
					return;
			}
			
		}

        private static EffectList.EffectData createEffectData(List<GameObject> list, string name, bool attach = false, string attachName = "",bool scale = false)
        {
			EffectList.EffectData effectData = new EffectList.EffectData();
			effectData.m_variant = -1;
			effectData.m_prefab = FindEffect(list, name);
			effectData.m_enabled = true;
			effectData.m_attach = attach;
            effectData.m_scale = scale;
			// An empty attachName leaves m_childTransform as an empty string.
			effectData.m_childTransform = attachName;
			return effectData;
		}

		/// <summary>
		/// Unlike the FindItem methods, a missing name returns null without logging a warning.
		/// </summary>
		private static GameObject FindEffect(List<GameObject> list, string name)
		{
			var item = list.Find(x => x.name == name);
			if (item != null)
			{
				return item;
			}
			else
			{
				return null;
			}
		}
	}
}
