/*
 * Status effect holding a stamina regen bonus. Its tooltip shows the stored value itself as a
 * percentage, so SetRegenPercent(15) reads "15%".
 */
namespace LorvoRa;

public class SE_BonusStaminaRegen : StatusEffect
{

	public float m_bonus;

	public void Awake()
	{
		m_name = "StaminaRegen";
		base.name = "StaminaRegen";
		m_tooltip = "Stamina Regen is increased by " + m_bonus + "%.";
	}

	public void SetRegenPercent(float bonus)
	{
		m_bonus = bonus;
		m_tooltip = "Stamina Regen is increased by " + m_bonus + "%.";
	}

	public float GetRegenPercent()
	{
		return m_bonus;
	}
}
