/*
 * Limits a monster's food healing with a per-second timer. Awake caches components, takes the
 * timer length from Tameable's fed duration when that component exists, and starts Hunger ticking
 * every second. MonsterFoodHeal heals and consumes only while canEat is true, then resets the
 * count so eating waits another hungerTime ticks.
 */
using System;
using UnityEngine;

namespace LorvoRa
{
    [Serializable]
    class MonsterHunger : MonoBehaviour
    {
        MonsterAI monsterAI;
        ZNetView zNetView;
        Tameable tameable;
        Humanoid humanoid;

        /// <summary>
        /// Number of one-second ticks before eating is allowed again; replaced by
        /// Tameable.m_fedDuration when that component exists.
        /// </summary>
        public float hungerTime = 600.0f;
        public bool canEat = true;

        private float currentHunger = 0;
        public ItemDrop itemToConsume = null;

        private void Awake()
        {
            monsterAI = GetComponent<MonsterAI>();
            zNetView = GetComponent<ZNetView>();
            tameable = GetComponent<Tameable>();
            humanoid = GetComponent<Humanoid>();

            if(tameable != null)
            {
                hungerTime = tameable.m_fedDuration;
            }

            InvokeRepeating("Hunger", 1, 1);
        }

        public void MonsterFoodHeal()
        {
            if (canEat)
            {
                // Heals a fifth of max health, for example 40 out of 200.
                monsterAI.m_character.Heal(monsterAI.m_character.GetMaxHealth() / 5);
                monsterAI.m_onConsumedItem(this.itemToConsume);
                humanoid.m_consumeItemEffects.Create(this.transform.position, Quaternion.identity);
                monsterAI.m_animator.SetTrigger("consume");
                this.itemToConsume = null;
                canEat = false;
                currentHunger = 0;
            }
        }

        private void Hunger()
        {
            currentHunger = currentHunger + 1;
            if (currentHunger >= hungerTime)
            {
                canEat = true;
            }
        }
    }

   
}
