/*
 * Healing status effect built on SE_Stats. Each update runs the base update, then its own per-tick
 * heal or damage and heal-over-time steps. It then advances m_time by an extra 50×dt, or 60×dt
 * while Pierced, Bleeding or Crushed is active.
 */
using UnityEngine;

namespace LorvoRa
{
    public class SE_Bandages : SE_Stats
	{
        [Header("SE_Bandages")]
        public float m_damageInterval = 0.5f;
        public float m_waterDamage;

		public override void Setup(Character character)
		{
			base.Setup(character);
		}

		public override void UpdateStatusEffect(float dt)
		{
			base.UpdateStatusEffect(dt);
			if (m_tickInterval > 0)
			{
				m_tickTimer += dt;
				if (m_tickTimer >= m_tickInterval)
				{
					// The timer is reset to zero rather than reduced by the interval, so leftover
					// time past the interval is dropped.
					m_tickTimer = 0f;
					if (m_character.GetHealthPercentage() >= m_healthPerTickMinHealthPercentage)
					{
						if (m_healthPerTick > 0)
						{
							m_character.Heal(m_healthPerTick);
						}
						else
						{
							// A negative per-tick value is applied as positive damage at the
							// character's top point.
							m_character.Damage(new HitData
							{
								m_damage = 
								{ 
									m_damage = -m_healthPerTick
								},
								m_point = m_character.GetTopPoint()
							});
						}
					}
				}
			}

			if (m_healthOverTimeTicks > 0)
			{

				m_healthOverTimeTimer += dt;
                // Strict comparison: with an interval of 5 a heal happens only once the timer
                // passes 5 seconds, using up one remaining tick.
                if (m_healthOverTimeTimer > m_healthOverTimeInterval)
                {
                    m_healthOverTimeTimer = 0;
                    m_healthOverTimeTicks--;
                    m_character.Heal(m_healthOverTimeTickHP);
                }
			}
			// Example: at dt = 0.02 m_time gains 1.0 per frame, or 1.2 while Bleeding is active.
			if (m_character.GetSEMan().HaveStatusEffect("Pierced") || m_character.GetSEMan().HaveStatusEffect("Bleeding") || m_character.GetSEMan().HaveStatusEffect("Crushed"))
				m_time += dt * 10f;
            m_time += dt*50f;
		}
        
			
		
	}
}
