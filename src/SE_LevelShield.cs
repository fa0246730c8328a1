/*
 * Absorbs all damage on its character until the damage taken passes a capacity based on level and
 * monster type. Setup reads the character's level and sets m_absorbDamage from a per-type bonus.
 * SetLevel adds the skill-based part to form the total and can set the duration. OnDamaged zeroes
 * each hit while counting it, and IsDone ends the effect once the count passes the total, playing
 * break effects and optionally raising a skill. Setup has to precede SetLevel, or the total starts
 * from the default of 20.
 */
using UnityEngine;

namespace LorvoRa;

public class SE_LevelShield : StatusEffect
{
	[Header("SE_LevelShield")]
	public float m_baseAbsorbDamage = 10f;
	private int level = 1;
	private int bonusShield = 10;
	public float m_absorbDamage = 20f;

	public Skills.SkillType m_levelUpSkillOnBreak;

	public int m_ttlPerItemLevel;

	public float m_absorbDamagePerSkillLevel;

	public float m_levelUpSkillFactor = 1f;

	public EffectList m_breakEffects = new EffectList();

	public EffectList m_hitEffects = new EffectList();

	private float m_totalAbsorbDamage;

	private float m_damage;

	public override void Setup(Character character)
	{
		base.name = "SE_LevelShield";
		m_name = "Shield_MonsterRandomizer";
		base.Setup(character);
		level = m_character.m_level;
		CharacterType();
	}
	private void CharacterType()
	{
		string currentName = m_character.gameObject.name.Replace("(Clone)", "");
		switch (currentName)
		{
			case "Skeleton_NoArcher": 
			case "Skeleton":
				bonusShield = 15;
				break;
			case "Skeleton_Poison":
				bonusShield = 20;
				break;
			case "Draugr": 
			case "Draugr_Ranged":
				bonusShield = 25;
				break;
			case "Draugr_Elite":
				bonusShield = 30;
				break;
			case "Goblin": 
			case "GoblinArcher": 
			case "GoblinShaman":
				bonusShield = 35;
				break;
			case "Surtling":
				bonusShield = 20;
				break;
		}

		// Example: a level 2 "Draugr_Elite" gets 2 × (30 + 10) = 80, while a name outside the list
		// keeps 10, so level 1 gives 20. Only "(Clone)" is stripped, so a name such as "Skeleton
		// (1)" matches no case.
		m_absorbDamage = (level * (bonusShield + m_baseAbsorbDamage));
	}
	public override bool IsDone()
	{
		// Equal damage does not break the shield; only a count strictly above the total does.
		if (!(m_damage > m_totalAbsorbDamage))
		{
			return base.IsDone();
		}
		
		m_breakEffects.Create(m_character.GetCenterPoint(), m_character.transform.rotation, m_character.transform, m_character.GetRadius() * 2f, -1);

		if (m_levelUpSkillOnBreak != 0)
		{
			var skills = m_character.GetSkills();
			if (skills != null)
			{
				skills.RaiseSkill(m_levelUpSkillOnBreak, m_levelUpSkillFactor);
				Terminal.Log($"{m_name} is leveling up {m_levelUpSkillOnBreak} at factor {m_levelUpSkillFactor}");
			}
		}
		
		return true;
	}
	
	public override void OnDamaged(HitData hit, Character attacker)
	{
		m_damage += hit.GetTotalDamage();
		// Zeroing the hit means the character takes nothing, even from the hit that breaks the
		// shield.
		hit.ApplyModifier(0f);
		m_hitEffects.Create(hit.m_point, Quaternion.LookRotation(-hit.m_dir), m_character.transform, 1f, -1);
	}

	public override void SetLevel(int itemLevel, float skillLevel)
	{
		if (m_ttlPerItemLevel > 0)
		{
			// Example: 30 per item level at item level 3 gives a duration of 90.
			m_ttl = m_ttlPerItemLevel * itemLevel;
		}

		m_totalAbsorbDamage = m_absorbDamage + m_absorbDamagePerSkillLevel * skillLevel;
		
		Terminal.Log($"Shield setting itemlevel: {itemLevel} = ttl: {m_ttl}, skilllevel: {skillLevel} = absorb: {m_totalAbsorbDamage}");
		base.SetLevel(itemLevel, skillLevel);
	}

	public override string GetTooltipString()
	{
		return base.GetTooltipString() + "\n$se_shield_ttl <color=orange>" + m_ttl.ToString("0") + "</color>\n$se_shield_damage <color=orange>" + m_totalAbsorbDamage.ToString("0") + "</color>";
	}
}
