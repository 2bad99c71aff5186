// A working replacement of NGUI's UIAtlas written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of named sprites drawn with one material. An atlas can hand everything on to a
/// replacement atlas, as NGUI's reference atlases do.
/// </summary>
public class UIAtlas : MonoBehaviour
{
    /// <summary>One sprite of the atlas.</summary>
    [Serializable]
    public class Sprite
    {
        public string name = "";
    }

    [SerializeField] private Material material;
    [SerializeField] private List<Sprite> sprites = new List<Sprite>();
    [SerializeField] private UIAtlas mReplacement;

    /// <summary>The material the sprites are drawn with (the replacement's, if there is one).</summary>
    public Material spriteMaterial
    {
        get { return mReplacement != null ? mReplacement.spriteMaterial : material; }
        set
        {
            if (mReplacement != null)
            {
                mReplacement.spriteMaterial = value;
            }
            else if (material != value)
            {
                material = value;
                MarkAsDirty();
            }
        }
    }

    /// <summary>The sprites of the atlas (the replacement's, if there is one).</summary>
    public List<Sprite> spriteList
    {
        get { return mReplacement != null ? mReplacement.spriteList : sprites; }
    }

    /// <summary>The texture of the sprite material, or null.</summary>
    public Texture texture
    {
        get
        {
            Material mat = spriteMaterial;
            return mat != null ? mat.mainTexture : null;
        }
    }

    /// <summary>
    /// The atlas this one hands everything on to. An atlas cannot replace itself, and two atlases
    /// never replace each other.
    /// </summary>
    public UIAtlas replacement
    {
        get { return mReplacement; }
        set
        {
            UIAtlas rep = value;
            if (rep == this)
            {
                rep = null;
            }
            if (mReplacement != rep)
            {
                if (rep != null && rep.replacement == this)
                {
                    rep.replacement = null;
                }
                mReplacement = rep;
                MarkAsDirty();
            }
        }
    }

    /// <summary>The sprite with this name, or null.</summary>
    public Sprite GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        foreach (Sprite s in spriteList)
        {
            if (s != null && s.name == name)
            {
                return s;
            }
        }
        return null;
    }

    /// <summary>Marks every sprite in the scene that uses this atlas (directly or through replacements) as changed.</summary>
    public void MarkAsDirty()
    {
        foreach (UISprite sprite in FindObjectsOfType<UISprite>())
        {
            if (Uses(sprite.atlas))
            {
                sprite.MarkAsChanged();
            }
        }
    }

    private bool Uses(UIAtlas atlas)
    {
        for (int i = 0; atlas != null && i < 16; i++, atlas = atlas.mReplacement)
        {
            if (atlas == this)
            {
                return true;
            }
        }
        return false;
    }
}
