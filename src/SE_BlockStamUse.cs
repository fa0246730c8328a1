/*
 * Status effect holding a block stamina bonus, readable through getBlockStaminaUse.
 * setBlockStaminaUse stores the bonus and rebuilds the tooltip with it.
 */
namespace LorvoRa;

public class SE_BlockStamUse : StatusEffect
{

	public float m_bonus;

	public float m_baseConsumption;

	public void Awake()
	{
		m_name = "BlockStaminaUse";
		base.name = "BlockStaminaUse";
		m_tooltip = "Block Stamina Use decreased by " + m_bonus + "x";
	}

	public void setBlockStaminaUse(float bonus)
	{
		m_bonus = bonus;
		m_tooltip = "Block Stamina Use decreased by " + bonus + "x";
	}

	public float getBlockStaminaUse()
	{
		return m_bonus;
	}
}
