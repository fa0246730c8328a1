// Stand-in for the game's own code (assembly_valheim): the session and network side - Game, ZNet,
// ZNetScene, ZNetView and ZDO - with only the members the mod and its host use. There is one peer
// here, so a ZNetView owns its object and an RPC runs its handler on this peer at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Game : MonoBehaviour
{
    public static Game instance;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        instance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RequestRespawn(float delay)
    {
        // The respawn itself (loading the player back in after the delay) is not modelled here.
    }
}

public class ZNet : MonoBehaviour
{
    /// <summary>
    /// Whether this process is a dedicated server; false unless a host or test sets it.
    /// </summary>
    public static bool m_isDedicated = false;

    public bool IsDedicated()
    {
        return m_isDedicated;
    }
}

public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance;

    /// <summary>
    /// Every prefab that can be spawned, found by name.
    /// </summary>
    public List<GameObject> m_prefabs = new List<GameObject>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        instance = this;
    }
}

public class ZNetView : MonoBehaviour
{
    /// <summary>
    /// Stand-in only: the id this single peer sends as the sender of every RPC.
    /// </summary>
    public const long LocalPeerID = 1L;

    /// <summary>
    /// Not copied by Instantiate, so each spawned object gets its own. A host may hand an object a
    /// stored ZDO before it wakes, as a reloaded object gets its saved one.
    /// </summary>
    [NonSerialized]
    public ZDO m_zdo;

    private Dictionary<string, Action<long, object[]>> m_functions = new Dictionary<string, Action<long, object[]>>();

    private void Awake()
    {
        if (m_zdo == null)
        {
            m_zdo = new ZDO();
        }
    }

    public ZDO GetZDO()
    {
        return m_zdo;
    }

    public bool IsValid()
    {
        return this != null && m_zdo != null;
    }

    public bool IsOwner()
    {
        return IsValid() && m_zdo.IsOwner();
    }

    public void Register<T>(string name, Action<long, T> f)
    {
        Functions()[name] = (sender, args) => f(sender, Argument<T>(args, 0));
    }

    public void Register<T1, T2>(string name, Action<long, T1, T2> f)
    {
        Functions()[name] = (sender, args) => f(sender, Argument<T1>(args, 0), Argument<T2>(args, 1));
    }

    /// <summary>
    /// Calls the handler registered under the name on this peer, with the arguments converted to
    /// its parameter types; an unknown name does nothing.
    /// </summary>
    public void InvokeRPC(string method, params object[] parameters)
    {
        if (Functions().TryGetValue(method, out var function))
        {
            function(LocalPeerID, parameters);
        }
    }

    private Dictionary<string, Action<long, object[]>> Functions()
    {
        if (m_functions == null)
        {
            m_functions = new Dictionary<string, Action<long, object[]>>();
        }

        return m_functions;
    }

    private static T Argument<T>(object[] args, int index)
    {
        if (args == null || index >= args.Length || args[index] == null)
        {
            return default;
        }

        var value = args[index];
        if (value is T typed)
        {
            return typed;
        }

        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
        {
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        return (T)value;
    }
}

/// <summary>
/// The networked state of one object: named values kept by type. A bool is kept as an int.
/// </summary>
public class ZDO
{
    private readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
    private readonly Dictionary<string, string> m_strings = new Dictionary<string, string>();
    private long m_owner = ZNetView.LocalPeerID;

    /// <summary>
    /// Hands the object to another peer; only the owner applies what happens to it.
    /// </summary>
    public void SetOwner(long uid)
    {
        m_owner = uid;
    }

    public bool IsOwner()
    {
        return m_owner == ZNetView.LocalPeerID;
    }

    public bool GetBool(string name, bool defaultValue = false)
    {
        return m_ints.TryGetValue(name, out var value) ? value != 0 : defaultValue;
    }

    public int GetInt(string name, int defaultValue = 0)
    {
        return m_ints.TryGetValue(name, out var value) ? value : defaultValue;
    }

    public string GetString(string name, string defaultValue = "")
    {
        return m_strings.TryGetValue(name, out var value) ? value : defaultValue;
    }

    public void Set(string name, bool value)
    {
        m_ints[name] = value ? 1 : 0;
    }

    public void Set(string name, int value)
    {
        m_ints[name] = value;
    }

    public void Set(string name, string value)
    {
        m_strings[name] = value;
    }
}
