/*
 * Lets a creature gain experience once per second, level up at a threshold, and, when it dies,
 * hand kill experience to nearby creatures of other factions. It can also steal one item from a
 * player who collides with it and drop that item on death. Awake reads Humanoid, MonsterAI and
 * ZNetView from the same object, registers the "Steal" RPC and the death handlers, and starts the
 * repeating CheckLeveling tick. The threshold is baseGrowthToLevel times the current level and is
 * recomputed after every level up or reset. The theft, the RPC handler and DropStolen all share
 * itemStolen and stolenItem.
 */
using System.Linq;
using UnityEngine;

namespace LorvoRa;

public class HumanoidExtend : MonoBehaviour
{
    private bool itemStolen;
    private MonsterAI monster;
    private Humanoid humanoid;
    private ZNetView m_nview;
    private int currentLevel;
    /// <summary>
    /// Holds the growthToLevel value seen at Awake and serves as the threshold per level.
    /// </summary>
    private int baseGrowthToLevel;
    public GameObject levelUpEffect;
    public GameObject stealEffect;

    /// <summary>
    /// Added once per tick, and the tick runs every second, so at the default threshold level 1
    /// takes 40000 seconds without kill experience.
    /// </summary>
    private int growthAmount = 1; //1
    /// <summary>
    /// Level ups stop at this level, but currentGrowth keeps increasing.
    /// </summary>
    private int maxLevel = 7;

    public bool canSteal = false; //default false
    public bool levelingEnabled = true; //default true
    public bool expOnKillEnabled = true; //default true
    public bool bossLeveling = false; //default false
    public int chanceToSteal = 25; //default 25

    public int currentGrowth;
    public int growthToLevel = 40000; //default 40000
    public int expForKill = 500; //default 500

    public ItemDrop.ItemData stolenItem;
    public bool toggleReset = false;
    private SphereCollider collider;

    private void Awake()
    {
        humanoid = GetComponent<Humanoid>();
        monster = GetComponent<MonsterAI>();
        m_nview = GetComponent<ZNetView>();

        currentLevel = humanoid.GetLevel();
        // The radius 3 trigger sphere is added only to untamed creatures; CheckTamed destroys it
        // once the creature becomes tamed.
        if (!monster.m_character.IsTamed())
        {
            collider = monster.gameObject.AddComponent<SphereCollider>();
            collider.radius = 3f;
            collider.isTrigger = true;
        }

        m_nview.Register<string, int>("Steal", RPC_StolenItem);

        // Bosses never gain passive growth unless bossLeveling was already true before Awake.
        if (humanoid.IsBoss() && !bossLeveling)
        {
            levelingEnabled = false;
            bossLeveling = false;
        }

        // On death the creature rewards others around its own position; the second handler drops
        // any stolen item.
        monster.m_character.m_onDeath += () => { detectKill(monster.transform); };

        monster.m_character.m_onDeath += DropStolen;
        baseGrowthToLevel = growthToLevel;
        // Example: with a base of 40000, a level 2 creature needs 80000.
        setMaxExpToLevel();
        InvokeRepeating(nameof(CheckLeveling), 1f, 1f);
    }

    private void CheckTamed()
    {
        if (monster.m_character.IsTamed()) DestroyImmediate(collider);
    }

    private void CheckLeveling()
    {
        // The reset runs before the active check, so it takes effect even while the object is
        // inactive.
        ResetLevel();
        CheckTamed();
        if (!gameObject.activeInHierarchy) return;
        if (levelingEnabled)
        {
            currentGrowth += growthAmount;
        }

        // At most one level is gained per tick, even if the growth covers several thresholds.
        if (currentGrowth >= growthToLevel && currentLevel < maxLevel)
        {
            TransferExpOnLevel();
            monsterLevelUp();
            setMaxExpToLevel();
        }
    }

    private void TransferExpOnLevel()
    {
        // Example: growth 80500 against a threshold of 80000 leaves 500; an exact match resets
        // growth to 0.
        if (currentGrowth > growthToLevel)
        {
            var extraGrowth = currentGrowth - growthToLevel;
            if (extraGrowth > 0)
            {
                currentGrowth = extraGrowth;
            }
        }
        else
        {
            currentGrowth = 0;
        }
    }

    private void setMaxExpToLevel()
    {
        growthToLevel = baseGrowthToLevel * currentLevel;
    }

    private void monsterLevelUp()
    {
        currentLevel++;

        // The effect and heal run only when the humanoid's stored level is below the new counter,
        // so a level already raised elsewhere only moves the counter.
        if (levelUpEffect != null && humanoid.GetLevel() < currentLevel)
            Instantiate(levelUpEffect, transform.position, transform.rotation);

        if (humanoid.GetLevel() < currentLevel)
        {
            humanoid.SetLevel(currentLevel);
            // Heals to the maximum health reported after the level change.
            humanoid.RPC_Heal(humanoid.GetInstanceID(), humanoid.GetMaxHealth(), false);
        }
    }

    public void detectKill(Transform transform)
    {
        if (!expOnKillEnabled) return;
        // Searches 3 units on the "character" layer; the dying creature shares its own faction, so
        // it never rewards itself, and neither do same-faction neighbours.
        var hitColliders = Physics.OverlapSphere(transform.position, 3, LayerMask.GetMask("character"));

        foreach (var hitCollider in hitColliders)
            if (hitCollider.TryGetComponent(out HumanoidExtend collided))
            {
                var colHum = collided.GetComponent<Humanoid>();
                if (!(colHum.m_faction == humanoid.m_faction))
                {
                    addExpToFound(collided);
                }
            }
    }

    private void ResetLevel()
    {
        if (!toggleReset) return;
        // Level and threshold go back to level 1, but currentGrowth is kept.
        humanoid.SetLevel(1);
        currentLevel = 1;
        setMaxExpToLevel();
        toggleReset = false;
        return;
    }

    private void addExpToFound(HumanoidExtend humanoidExtend)
    {
        humanoidExtend.currentGrowth += expForKill;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The int Range upper bound is exclusive, so this gives 1 to 99. A value of chanceToSteal
        // or less steals, so the default 25 is 25 of 99.
        var probability = UnityEngine.Random.Range(1, 100);

        // itemStolen is never cleared, so a creature steals at most once.
        if (!itemStolen && probability <= chanceToSteal && canSteal)
            if (collision.gameObject.TryGetComponent(out Player player))
            {
                if (!player.m_nview.IsValid()) return;

                CustomSteal(monster, player);
                itemStolen = true;
            }
    }

    private void CustomSteal(MonsterAI monster, Player player)
    {
        var inventory = player.GetInventory();

        FindItemToSteal(inventory, player);
    }

    private void FindItemToSteal(Inventory inventory, Player player)
    {
        var allItems = inventory.GetAllItems();
        // && binds tighter than ||, so any item whose drop prefab name contains "Torch" qualifies
        // even if it is equipped, upgraded or a weapon.
        var itemsToSteal = allItems.FindAll(x => !x.m_equipped && x.m_quality == 1 && x.m_variant == 0 && !x.IsWeapon() ||
                                                 x.m_dropPrefab.name.Contains("Torch"));

        if (itemsToSteal.Count > 0)
        {
            var index = UnityEngine.Random.Range(0, itemsToSteal.Count);
            var itemToSteal = itemsToSteal[index];
            Debug.Log("STOLEN ITEM: " + itemToSteal.m_dropPrefab.name);
            player.Message(MessageHud.MessageType.Center, itemToSteal.m_shared.m_name + " was stolen!");
            stolenItem = itemToSteal;
            inventory.RemoveItem(itemToSteal);
            // Only the prefab name and stack size are sent; the handler rebuilds the item from
            // ObjectDB.
            m_nview.InvokeRPC("Steal", itemToSteal.m_dropPrefab.name, itemToSteal.m_stack);
        }
        else
        {
            Debug.Log("There was nothing to steal");
        }
    }

    private void RPC_StolenItem(long sender, string name, int amount)
    {
        var itemPrefab = ObjectDB.instance.m_items.Find(x => x != null && x.name == name);
        if (itemPrefab == null) return;
        var itemDrop = itemPrefab.GetComponent<ItemDrop>();
        if (itemDrop == null) return;
        stolenItem = itemDrop.m_itemData.Clone();
        itemStolen = true;
        // Example: an amount of 0 becomes 1, and a max stack size of 0 still allows 1.
        stolenItem.m_stack = Mathf.Clamp(amount, 1, Mathf.Max(1, stolenItem.m_shared.m_maxStackSize));
        if (stealEffect != null)
            Instantiate(stealEffect, transform.position, transform.rotation);
    }

    public void CustomDoorInteract(Transform character, Door door)
    {
        var toCharacter = (character.transform.position - transform.position).normalized;
        // forward is true when the character stands behind this creature.
        var forward = Vector3.Dot(transform.forward, toCharacter) < 0f;
        door.m_nview.InvokeRPC("UseDoor", humanoid.GetComponent<ZNetView>().GetInstanceID(), forward);
    }


    private void DropStolen()
    {
        // Needs itemStolen, which the theft and the "Steal" RPC both set.
        if (!canSteal || !itemStolen || stolenItem == null) return;

        // The drop is a fresh prefab instance with only the stack size copied, so other item data
        // comes from the prefab.
        var droppedItem = Instantiate(stolenItem.m_dropPrefab, transform.position, transform.rotation).GetComponent<ItemDrop>();
        droppedItem.m_itemData.m_stack = stolenItem.m_stack;
    }
}
