/*
 * Status effect holding a health bonus. Its tooltip shows one more than the stored value, so
 * SetHealthBonus(4) reads "5 points".
 */
namespace LorvoRa;

public class SE_BonusHealth : StatusEffect
{

	public float m_bonus;

	public void Awake()
	{
		m_name = "BonusHealth";
		base.name = "BonusHealth";
		m_tooltip = "Health is increased by " + (m_bonus + 1f) + " points.";
	}

	public void SetHealthBonus(float bonus)
	{
		m_bonus = bonus;
		m_tooltip = "Health is increased by " + (m_bonus + 1f) + " points.";
	}

	public float getHealthBonus()
	{
		return m_bonus;
	}
}
