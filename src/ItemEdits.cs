/*
 * Sets the spirit damage of enemy attack items from a fixed name table. editItems walks
 * itemEditNames and looks up each name in the supplied prefab list through FindItem. It passes
 * every prefab it finds to CheckStats, which picks an amount by the prefab's name.
 * editSpiritDamageStat then writes that amount onto the shared damage data of the prefab's
 * ItemDrop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvoRa
{
	public class ItemEdits
	{
		/// <summary>
		/// The order here only sets the lookup order; the damage each name receives comes from the
		/// cases in CheckStats.
		/// </summary>
		private string[] itemEditNames = new string[] { "draugr_sword", "draugr_bow", "draugr_axe", "skeleton_bow", "skeleton_mace", "skeleton_sword2", "skeleton_bow2", "skeleton_sword2",

			"imp_fireball_attack","Ghost_attack","gd_king_shoot","Greydwarf_shaman_attack","GoblinKing_Beam",
			"GoblinShaman_attack_fireball","wraith_melee"};

		/// <summary>
		/// List.Find returns the first prefab whose name matches exactly, or null, which is
		/// reported as a warning.
		/// </summary>
		private GameObject FindItem(List<GameObject> list, string name)
		{
			var item = list.Find(x => x.name == name);
			if (item != null)
			{
				return item;
			}
			else
			{
				Debug.LogWarning("LorvoRa: Item Not Found: " + name);
				return null;
			}
		}

		/// <summary>
		/// A name missing from the list is skipped with a warning, so one absent prefab does not
		/// stop the rest from being edited.
		/// </summary>
		public void editItems(List<GameObject> list)
		{

			foreach (string name in itemEditNames)
			{
				GameObject item = FindItem(list, name);
				if (item == null)
				{
					Debug.LogWarning("Could not find: " + name);
					continue;
				}
				CheckStats(item);
			}

		}

		private void CheckStats(GameObject gameObject)
		{
			// Exact, case-sensitive match on the prefab name; a name with no case leaves the item
			// untouched.
			switch (gameObject.name)
			{
				// Example: draugr_sword and wraith_melee both end with a spirit damage of 25.
				case "draugr_sword":
				case "wraith_melee":
					editSpiritDamageStat(gameObject, 25);
					break;
				case "draugr_bow":
					editSpiritDamageStat(gameObject, 15);
					break;
				case "draugr_axe":
					editSpiritDamageStat(gameObject, 15);
					break;
				//skeleton
				case "skeleton_bow":
				case "skeleton_sword":
				case "Ghost_attack":
					editSpiritDamageStat(gameObject, 10);
					break;
				case "skeleton_bow2":
				case "skeleton_mace":
				case "skeleton_sword2":
				case "gd_king_shoot":
				case "Greydwarf_shaman_attack":
				case "GoblinKing_Beam":
				case "GoblinShaman_attack_fireball":
					editSpiritDamageStat(gameObject, 20);
					break;
				// This name is matched but the item is left unchanged.
				case "imp_fireball_attack":
					break;
			}
		}
		private void editSpiritDamageStat(GameObject gameObject, int spiritDamage)
		{
			ItemDrop itemDrop = gameObject.GetComponent<ItemDrop>();
			// The spirit value is assigned, replacing any previous amount rather than adding to
			// it.
			itemDrop.m_itemData.m_shared.m_damages.m_spirit = spiritDamage;
			// For these two names the same amount is also added to blunt damage, so skeleton_mace
			// at 20 gets spirit 20 and a blunt value 20 higher than before.
			if (gameObject.name == "skeleton_mace" || gameObject.name == "imp_fireball_attack")
			{
				itemDrop.m_itemData.m_shared.m_damages.m_blunt += spiritDamage;
			}

		}
		/// <summary>
		/// -99 marks "keep the current value"; for example editFoodStat(item, hp: 40) changes only
		/// m_food and leaves stamina, eitr, regen and burn time as they were.
		/// </summary>
		private void editFoodStat(GameObject gameObject, int hp = -99, int stam = -99, int eitr = -99, int time = -99, int regen = -99)
		{
			ItemDrop itemDrop = gameObject.GetComponent<ItemDrop>();
			itemDrop.m_itemData.m_shared.m_food = (hp == -99) ? itemDrop.m_itemData.m_shared.m_food : hp;
			itemDrop.m_itemData.m_shared.m_foodStamina = (stam == -99) ? itemDrop.m_itemData.m_shared.m_foodStamina : stam;
			itemDrop.m_itemData.m_shared.m_foodEitr = (eitr == -99) ? itemDrop.m_itemData.m_shared.m_foodEitr : eitr;
			itemDrop.m_itemData.m_shared.m_foodRegen = (regen == -99) ? itemDrop.m_itemData.m_shared.m_foodRegen : regen;
			itemDrop.m_itemData.m_shared.m_foodBurnTime = (time == -99) ? itemDrop.m_itemData.m_shared.m_foodBurnTime : time;
		}
	}
}
