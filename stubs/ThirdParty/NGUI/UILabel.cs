// A working replacement of NGUI's UILabel written for this project.
using UnityEngine;

/// <summary>A widget that shows a text. The text is kept as it is set; a null text is kept as empty.</summary>
public class UILabel : UIWidget
{
    [SerializeField] private string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
