/*
 * Pierced status effect that makes its character weak to pierce damage while active. Each update,
 * if the character also has a "Bandages" effect, its elapsed time advances by an extra five times
 * the frame delta.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvoRa;

public class SE_pierced : StatusEffect
{
	[Header("SE_pierced")]
	public List<HitData.DamageModPair> m_mods = new List<HitData.DamageModPair>();

	public void Awake()
	{
		m_name = "Pierced";
		base.name = "Pierced";
		HitData.DamageModPair damagePair = default(HitData.DamageModPair);
		damagePair.m_type = HitData.DamageType.Pierce;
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
}
