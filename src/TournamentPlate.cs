/*
 * Shows one tournament's icon, buy-in, prize pool and player count. On click it either opens the
 * shared TournamentDetails window with this tournament's data or flashes a two-second tip. SetInfo
 * fills the labels and icon, and the owning panel passes the level definition separately through
 * SetLevelDefinition. Without that definition the plate counts as coming soon, and clicks show
 * only the tip. When an icon texture is used, the plate creates its own material and destroys it
 * in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class TournamentPlate : MonoBehaviour
{
	public GameObject freeFirstTime;
	public GameObject buyInGroup;
	public GameObject tip;
	public UILabel tipLabel;
	public UISprite iconSprite;
	public UITexture iconTexture;
	public UISprite tipSprite;
	

	string iconName;
	decimal totalPrize;
	decimal buyInCost;
	string tournamentName = string.Empty;
	int players = 0;
	decimal[] prizePerRank;
	decimal[] expPerRank;
	bool free;
	
	public UILabel buyInLabel;
	public UILabel totalPrizeLabel;
	public UILabel playersLabel;
	
	public TournamentDetails TD;

    private LevelDefinition levelDef;
    private Material plateMaterial;

    /// <summary>
    /// Coming soon when no level definition has been set, or when the level is download-only and
    /// its remote asset isn't loaded yet; this is checked on each click, so a plate becomes
    /// playable once the download finishes.
    /// </summary>
    private bool isComingSoon
    {
        get
        {
            if (levelDef == null)
                return true;

            if (levelDef.downloadOnly)
                return !LoadRemoteAsset.Instance.AssetLoaded(levelDef.levelName);

            return false;
        }
    }

    public string TournamentName
	{
		get{ return this.tournamentName; }
	}
	
	public void SetInfo(string spriteName, string tourneyName, int numPlayers, decimal prize, decimal buyin, decimal[] PrizePerRank, decimal[] exp, bool isFree)
	{
		iconName = spriteName;
		totalPrize = prize;
		buyInCost = buyin;
		tournamentName = tourneyName;
		prizePerRank = PrizePerRank;

		// Either icon component may be absent: a sprite takes the name directly, while a texture
		// is looked up by the same name through loadTexture.
		if(iconSprite)
		{
			iconSprite.spriteName = iconName;
            iconSprite.MakePixelPerfect();
        }

		if(iconTexture)
		{
            loadTexture(iconName);
            iconTexture.MakePixelPerfect();
		}
			
		// "#,##0" groups thousands with the current culture's separator and shows no decimals, so
		// 45000 becomes 45,000 under an English culture.
		totalPrizeLabel.text = totalPrize.ToString("#,##0");	
		buyInLabel.text = buyInCost.ToString("#,##0");
		
		expPerRank = exp;
		
		players = numPlayers;
		playersLabel.text = players.ToString();
		free = isFree;		
		// Exactly one of the free badge and the buy-in group is shown.
		NGUITools.SetActive(freeFirstTime, isFree);
		NGUITools.SetActive(buyInGroup, !isFree);
	}

	public void OnEnable()
	{
		// Unity stops coroutines when the object is deactivated, so a tip still showing from
		// ShowTip would stay visible, and the logo at half opacity, without this reset.
		NGUITools.SetActive(tip, false);
		if(iconTexture)
			iconTexture.alpha = 1.0f;
	}
	
	public void OnClick()
	{
		if(isComingSoon)
		{
			StartCoroutine(ShowTip("COMING SOON"));
			return;
		}
		
		// A free tournament opens regardless of the player's credits; otherwise credits must reach
		// the buy-in, which already includes any discounts applied by the panel.
		if(App.Player.credits >= this.buyInCost || free == true)
		{
			TD.SetInfo(iconName, tournamentName, players, this.buyInCost, prizePerRank, expPerRank, free);
			NGUITools.SetActive(TD.gameObject, true);
		}
		else
			StartCoroutine(ShowTip("NOT ENOUGH CREDITS"));
	}
	
	/// <summary>
	/// Dims the logo to half opacity for two seconds while the message shows, then restores both.
	/// </summary>
	IEnumerator ShowTip(string message)
	{
		NGUITools.SetActive(tip, true);
		iconTexture.alpha = 0.5f;
		tipLabel.text = message;
		yield return new WaitForSeconds(2.0f);
		iconTexture.alpha = 1.0f;
		NGUITools.SetActive(tip, false);
	}
	
	void loadTexture(string machineName)
	{
		string game = SlotsApp.getGame().ToString();
		LevelDefinition def = LevelManager.Instance.GetLevelDefinition(machineName);

        if (def)
        {
            var logoTex = def.gameLogo;

            // A missing logo is only logged, and the code goes on to assign the null texture, so
            // the plate shows no logo.
            if (logoTex == null)
            {
                Debug.LogError("No Game Logo defined in : " + def.levelName);
            }

            Material textureMat;

            // Each plate gets its own material copy, so changes to it do not reach the shared
            // material; without one it falls back to an unlit transparent shader. The copy is
            // destroyed with the plate.
            if (iconTexture.material == null)
                textureMat = new Material(Shader.Find("Unlit/Transparent Colored"));
            else
                textureMat = new Material(iconTexture.material);

            iconTexture.material = textureMat;
            plateMaterial = textureMat;

            iconTexture.mainTexture = logoTex;
        }
	}

    public void SetLevelDefinition(LevelDefinition def)
    {
        levelDef = def;
    }

    /// <summary>
    /// Releases the per-plate material created in loadTexture, since destroying the GameObject does
    /// not free it.
    /// </summary>
    void OnDestroy()
    {
        if (plateMaterial)
            Destroy(plateMaterial);
    }
}
