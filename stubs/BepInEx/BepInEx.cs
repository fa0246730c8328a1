// Stand-in for the BepInEx mod loader: only the plugin base class, its attribute and the
// configuration namespace that the plugin imports. Finding the plugin class and adding it to a
// GameObject is the host's part (see example/).
using System;
using UnityEngine;

namespace BepInEx
{
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
    }
}
