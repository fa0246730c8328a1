// Stand-in for the game's own code (assembly_valheim): the screen side - EnemyHud, MessageHud and
// the Terminal log - with only the members the mod and its host use. EnemyHud builds a creature's
// bar from its base HUD object as the game does, so objects parented under the base come along.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class EnemyHud : MonoBehaviour
{
    public class HudData
    {
        public Character m_character;
        public GameObject m_gui;
        public Transform m_level2;
        public Transform m_healthFast;
        public bool m_isMount;
        public float m_hoverTimer;
    }

    public GameObject m_hudRoot;
    public GameObject m_baseHud;
    public GameObject m_baseHudBoss;

    /// <summary>
    /// Seconds a bar stays shown after the creature was last hovered.
    /// </summary>
    public float m_hoverShowDuration = 60f;

    public Dictionary<Character, HudData> m_huds = new Dictionary<Character, HudData>();

    /// <summary>
    /// Shows the creature's bar: a copy of the base HUD (the boss one for a boss) under the HUD
    /// root, with its "level_2" star and "Health/health_fast" bar. A shown bar is hovered again.
    /// </summary>
    public void ShowHud(Character c)
    {
        if (m_huds.TryGetValue(c, out var existing))
        {
            existing.m_hoverTimer = 0f;
            return;
        }

        var baseHud = c.IsBoss() ? m_baseHudBoss : m_baseHud;
        var gui = m_hudRoot != null
            ? Object.Instantiate(baseHud, m_hudRoot.transform)
            : Object.Instantiate(baseHud);

        var hud = new HudData
        {
            m_character = c,
            m_gui = gui,
            m_level2 = gui.transform.Find("level_2"),
            m_healthFast = gui.transform.Find("Health/health_fast"),
            m_hoverTimer = 0f
        };
        m_huds[c] = hud;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateHuds(Player player, float dt)
    {
        foreach (var hud in m_huds.Values)
        {
            hud.m_hoverTimer += dt;
        }
    }
}

public class MessageHud : MonoBehaviour
{
    public enum MessageType
    {
        Center
    }
}

public class Terminal : MonoBehaviour
{
    public static void Log(string text)
    {
        Debug.Log(text);
    }
}
