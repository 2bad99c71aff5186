// A working replacement of NGUI's UISprite written for this project.
using UnityEngine;

/// <summary>A widget that shows one sprite of an atlas, picked by name.</summary>
public class UISprite : UIWidget
{
    [SerializeField] private UIAtlas mAtlas;
    [SerializeField] private string mSpriteName = "";

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas != value)
            {
                mAtlas = value;
                MarkAsChanged();
            }
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            string name = value ?? "";
            if (mSpriteName != name)
            {
                mSpriteName = name;
                MarkAsChanged();
            }
        }
    }
}
