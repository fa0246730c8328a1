/*
 * Status effect holding a stamina bonus. Its tooltip shows one more than the stored value, so
 * SetStaminaBonus(10) reads "11 points".
 */
namespace LorvoRa;

public class SE_BonusStamina : StatusEffect
{

	public float m_bonus;

	public void Awake()
	{
		m_name = "BonusStamina";
		base.name = "BonusStamina";
		m_tooltip = "Stamina is increased by " + (m_bonus + 1f) + " points.";
	}

	public void SetStaminaBonus(float bonus)
	{
		m_bonus = bonus;
		m_tooltip = "Stamina is increased by " + (m_bonus + 1f) + " points.";
	}

	public float GetStaminaBonus()
	{
		return m_bonus;
	}
}
