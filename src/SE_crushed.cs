/*
 * Crushed status effect that makes its character weak to blunt damage and adds base speed times
 * m_speedModifier to speed. It adds half that while swimming and never lets speed go below zero. A
 * "Bandages" effect adds five extra frame deltas to its elapsed time per update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvoRa;

public class SE_crushed : StatusEffect
{
	public float m_speedModifier;

	[Header("SE_crushed")]
	public List<HitData.DamageModPair> m_mods = new List<HitData.DamageModPair>();

	public void Awake()
	{
		m_name = "Crushed";
		base.name = "Crushed";
		HitData.DamageModPair damagePair = default(HitData.DamageModPair);
		damagePair.m_type = HitData.DamageType.Blunt;
		damagePair.m_modifier = HitData.DamageModifier.Weak;
		m_mods.Add(damagePair);
	}

	public override void Setup(Character character)
	{
		base.Setup(character);
	}

	public override void UpdateStatusEffect(float dt)
	{
		base.UpdateStatusEffect(dt);
		if (m_character.GetSEMan().HaveStatusEffect("Bandages"))
			m_time += dt * 5f;
	}

	public override void ModifyDamageMods(ref HitData.DamageModifiers modifiers)
	{
		modifiers.Apply(m_mods);
	}

	public override void ModifySpeed(float baseSpeed, ref float speed)
	{
		// With base speed 5 and modifier -0.4, speed drops by 2, or by 1 while swimming.
		if (m_character.IsSwimming())
		{
			speed += baseSpeed * m_speedModifier * 0.5f;
		}
		else
		{
			speed += baseSpeed * m_speedModifier;
		}

		if (speed < 0f)
			speed = 0f;
	}
}
