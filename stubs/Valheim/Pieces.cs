// Stand-in for the game's own code (assembly_valheim): build pieces - Piece, WearNTear, Door,
// CraftingStation, StationExtension and Container - with only the members the mod and its host
// use. A door keeps its state in its ZDO, set through its "UseDoor" RPC.
using UnityEngine;

public class Piece : MonoBehaviour
{
    public bool m_primaryTarget;
    public EffectList m_placeEffect = new EffectList();
}

public class WearNTear : MonoBehaviour
{
    public enum MaterialType
    {
        Wood,
        Stone,
        Iron,
        HardWood
    }

    public MaterialType m_materialType;
    public HitData.DamageModifiers m_damages;
    public EffectList m_hitEffect = new EffectList();
}

public class Door : MonoBehaviour
{
    public ZNetView m_nview;

    private void Awake()
    {
        m_nview = GetComponent<ZNetView>();
        if (m_nview == null)
        {
            return;
        }

        m_nview.Register<long, bool>("UseDoor", RPC_UseDoor);
    }

    /// <summary>
    /// A closed door opens forward (state 1) or backward (state -1); an open one closes (0).
    /// </summary>
    private void RPC_UseDoor(long sender, long uid, bool forward)
    {
        var zdo = m_nview.GetZDO();
        if (zdo == null)
        {
            return;
        }

        var state = zdo.GetInt("state", 0);
        if (state == 0)
        {
            zdo.Set("state", forward ? 1 : -1);
        }
        else
        {
            zdo.Set("state", 0);
        }
    }
}

public class CraftingStation : MonoBehaviour
{
}

public class StationExtension : MonoBehaviour
{
}

public class Container : MonoBehaviour
{
}
