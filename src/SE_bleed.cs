/*
 * Bleeding status effect that makes its character weak to slash damage while active. Each update,
 * if the character also has a "Bandages" effect, its elapsed time advances by an extra five times
 * the frame delta.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvoRa;

public class SE_bleed : StatusEffect
{
	[Header("SE_bleed")]
	public List<HitData.DamageModPair> m_mods = new List<HitData.DamageModPair>();

	public void Awake()
	{
		m_name = "Bleeding";
		base.name = "Bleeding";
		HitData.DamageModPair damagePair = default(HitData.DamageModPair);
		damagePair.m_type = HitData.DamageType.Slash;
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
