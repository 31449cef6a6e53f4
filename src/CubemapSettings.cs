/*
 * Points the reflection cubemap slots on car materials, and the _env slot on scene materials, at
 * this object's cubemaps, and sets the global colour lookup texture for shaders. Each car slot's
 * replacement is chosen from the name suffix of the texture it held before. changedMaterials
 * records the shared materials a pass has already handled, so a material used by several renderers
 * is processed once; each pass starts a fresh list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CubemapSettings : MonoBehaviour
{
	public Cubemap diffuse;
	public Cubemap blur;
	public Cubemap sharp;
	public Texture2D textureLUT;
	public Matrix4x4 ctm = Matrix4x4.identity;

    private List<Material> changedMaterials = null;

    public void Init(GameObject car)
	{
        SetLUT(textureLUT, ctm);

        SetCubemaps(car);
        ChangeLayoutCubemaps();
    }

    private void SetLUT(Texture2D tex, Matrix4x4 ctm)
    {
		if (tex == null)
		{
			Debug.LogError("No LUT Texture is assigned", this);
			return;
		}
		
        // The LUT width is the square of the cube side: a 256-texel strip gives side 16, _ScaleRG
        // 15/256 and _Offset 0.5/256, half a texel.
        float _Width = tex.width;
        float _Height = Mathf.Sqrt(_Width);

		// Clamp stops lookups at the strip ends from wrapping to the opposite side.
		tex.wrapMode = TextureWrapMode.Clamp;
		
		// Set shader constants.
		Shader.SetGlobalFloat("_ScaleRG", (_Height - 1.0f) / _Width);
		Shader.SetGlobalFloat("_Dim", _Height);
		Shader.SetGlobalFloat("_Offset", 0.5f / _Width);
		Shader.SetGlobalTexture("_LUT", tex);
		Shader.SetGlobalMatrix("_CTM", ctm);
	}
	
	private static void UpdateCubemap(Material mat, string cubemapName, CubemapSettings levelCube)
	{
		// Materials without this slot are left unchanged.
		if(!mat.HasProperty(cubemapName))
		{
			return;
		}

		// "_sharp" maps to sharp, "_diff" or "_diffuse" to diffuse and "_blur" to blur; a missing
		// or unknown texture logs an error and falls back to sharp.
		Texture newTexture = null;
		Texture oldTexture = mat.GetTexture(cubemapName);

		if(oldTexture == null)
        {
			Debug.LogError("Old cubemap texture is null on material " + mat.name + " - it's not clear what it has to be replaced with");
            
            newTexture = levelCube.sharp;
		}
		else if(oldTexture.name.EndsWith("_sharp"))
		{
			newTexture = levelCube.sharp;
		}
		else if(oldTexture.name.EndsWith("_diff") || oldTexture.name.EndsWith("_diffuse"))
		{
			newTexture = levelCube.diffuse;
		}
		else if(oldTexture.name.EndsWith("_blur"))
		{
			newTexture = levelCube.blur;
		}
		else
		{
			Debug.LogError("Unrecognized cubemap texture name '" + oldTexture.name + "' on material " + mat.name + " - it's not clear what it has to be replaced with");
            
            newTexture = levelCube.sharp;
        }
		
		mat.SetTexture(cubemapName, newTexture);
	}

    public void ChangeLayoutCubemaps()
    {
        changedMaterials = new List<Material>();

        Renderer[] rends = FindSceneObjectsOfType(typeof(Renderer)) as Renderer[];
        foreach (var rend in rends)
        {
            // Works on sharedMaterial, so every renderer in the scene that uses the material sees
            // the new _env texture.
            if (rend.sharedMaterial!= null && rend.sharedMaterial.HasProperty("_env") && !IsChanged(rend.sharedMaterial))
            {
                rend.sharedMaterial.SetTexture("_env", diffuse);
                changedMaterials.Add(rend.sharedMaterial);
            }
        }
    }

    public void SetCubemaps(GameObject carModel)
    {
        changedMaterials = new List<Material>();

        // Only the car's own renderers are changed, again through their shared materials.
        Renderer[] rends = carModel.GetComponentsInChildren<Renderer>();
        foreach (var rend in rends)
        {
            if (rend.sharedMaterial == null || IsChanged(rend.sharedMaterial))
                continue;
    
            Material m = rend.sharedMaterial;
            UpdateCubemap(m, "_Refl1_CubeMap", this);
            UpdateCubemap(m, "_Refl2_CubeMap", this);
            UpdateCubemap(m, "_refl_diffuse_cubemap", this);
            rend.sharedMaterial = m;
            changedMaterials.Add(m);
        }
    }

    private bool IsChanged(Material mat)
    {
        if(changedMaterials == null)
        {
            return false;
        }
        return changedMaterials.Contains(mat);
    }
}
