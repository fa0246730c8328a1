/*
 * Status effect holding a health regen bonus. Its tooltip shows one more than the stored value, so
 * setHealPercent(0.5f) reads "1.5x".
 */
namespace LorvoRa;

public class SE_BonusHealthRegen : StatusEffect
{

	public float m_bonus;

	public void Awake()
	{
		m_name = "HpRegen";
		base.name = "HpRegen";
		m_tooltip = "Health Regen is increased by " + (m_bonus + 1f) + "x.";
	}

	public void setHealPercent(float bonus)
	{
		m_bonus = bonus;
		m_tooltip = "Health Regen is increased by " + (m_bonus + 1f) + "x.";
	}

	public float getHealPercent()
	{
		return m_bonus;
	}
}
