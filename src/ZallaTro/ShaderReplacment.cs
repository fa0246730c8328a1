/*
 * Walks the renderers under an object and, for each shared material whose shader name contains
 * "Brivovel", maps that name to a game shader name and assigns the shader that Shader.Find
 * returns. Separately, findShadersByName collects the listed shaders that can be found into
 * shaders, a list the replacement path never reads. Renderers are left alone on a dedicated
 * server.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZallaTro;

/// <summary>
/// Swaps shaders whose names contain "Brivovel" on loaded renderers for the game's own shader with
/// the mapped name.
/// </summary>
public class ShaderReplacment
{
    /// <summary>
    /// Names that Shader.Find cannot resolve are skipped and never reach shaders.
    /// </summary>
    public string[] shaderlist = new[]
    {
        "Custom/AlphaParticle", "Custom/Blob", "Custom/Bonemass", "Custom/Clouds", "Custom/Creature",
        "Custom/Decal", "Custom/Distortion", "Custom/Flow", "Custom/FlowOpaque", "Custom/Grass",
        "Custom/GuiScroll", "Custom/Heightmap", "Custom/icon", "Custom/InteriorSide", "Custom/LitGui",
        "Custom/LitParticles", "Custom/mapshader", "Custom/ParticleDecal", "Custom/Piece", "Custom/Player", "Custom/Rug",
        "Custom/ShadowBlob", "Custom/SkyboxProcedural", "Custom/SkyObject", "Custom/StaticRock", "Custom/Tar",
        "Custom/Trilinearmap", "Custom/UI/BGBlur", "Custom/Vegetation", "Custom/Water", "Custom/WaterBottom", "Custom/WaterMask",
        "Custom/Yggdrasil", "Custom/Yggdrasil/root", "Hidden/BlitCopyHDRTonemap", "Hidden/Dof/DepthOfFieldHdr",
        "Hidden/Dof/DX11Dof", "Hidden/Internal-Loading", "Hidden/Internal-UIRDefaultWorld", "Hidden/SimpleClear",
        "Hidden/SunShaftsComposite", "Lux Lit Particles/ Bumped", "Lux Lit Particles/ Tess Bumped", "Particles/Standard Surface2",
        "Particles/Standard Unlit2", "Standard TwoSided", "ToonDeferredShading2017", "Unlit/DepthWrite", "Unlit/Lighting"
    };

    public List<Shader> shaders = new();

    public void findShadersByName()
    {
        foreach (var shaderName in shaderlist)
        {
            var shader = Shader.Find(shaderName);
            if (shader != null) shaders.Add(shader);
        }
    }

    public void ReplaceShadersInObject(GameObject gameObject)
    {
        // Renderers are left unchanged when running as a dedicated server.
        if (new ZNet().IsDedicated()) return;

        if (gameObject == null) return;
        var renderers = gameObject.GetComponentsInChildren<Renderer>();
        if (renderers == null || renderers.Length <= 0) return;

        foreach (var renderer in renderers)
        {
            // These are shared materials, so a changed shader applies to every renderer that uses
            // the same material.
            var sharedMaterials = renderer.sharedMaterials;
            if (sharedMaterials == null || sharedMaterials.Length <= 0) continue;

            fixMaterial(sharedMaterials);
        }
    }

    private void fixMaterial(Material[] shared)
    {
        foreach (var material in shared)
        {
            if (material == null) continue;
            var shader = material.shader;
            if (shader == null) continue;
            var shaderName = shader.name;
            if (shaderName == "Standard") continue;
            // Only shader names containing "Brivovel" are remapped. "Standard" is skipped before
            // the check.
            if (shaderName.Contains("Brivovel")) setProperValue(material, shaderName);
        }
    }

    private void setProperValue(Material material, string shaderName)
    {
        // Example: "Brivovel/Piece" becomes "Custom/Piece", which checkNaming leaves unchanged.
        var mappedName = checkNaming(shaderName.Replace("Brivovel", "Custom"));

        // When no shader has the mapped name, the material keeps its current shader and only a
        // warning is logged.
        var shader = Shader.Find(mappedName);
        if (shader == null)
            Debug.LogWarning("Shader not found " + mappedName);
        else
            material.shader = shader;
    }

    private string checkNaming(string name)
    {
        var uname = name;
        // Example: "Custom/ Bumped" becomes "Lux Lit Particles/ Bumped"; the Tess Bumped check on
        // the next line produces the same result.
        if (name.Contains("Bumped")) uname = name.Replace("Custom", "Lux Lit Particles");
        if (name.Contains("Tess Bumped")) uname = name.Replace("Custom", "Lux Lit Particles");
        // Example: "Custom/Standard Surface2" becomes "Particles/Standard Surface2".
        if (name.Contains("Standard Surface"))
        {
            uname = name.Replace("Custom", "Particles");
            uname = uname.Replace("Standard Surface", "Standard Surface2");
            // The extra replacement undoes the doubled suffix: "Particles/Standard Surface2" first
            // becomes "Particles/Standard Surface22", then returns to "Particles/Standard
            // Surface2".
            uname = uname.Replace("Standard Surface22", "Standard Surface2");
        }

        // Each block rebuilds uname from name, so when several blocks match, the last one wins.
        if (name.Contains("Standard Unlit"))
        {
            uname = name.Replace("Custom", "Particles");
            uname = uname.Replace("Standard Unlit", "Standard Unlit2");
            uname = uname.Replace("Standard Unlit22", "Standard Unlit2");
        }

        return uname;
    }
}
