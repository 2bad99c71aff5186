/*
 * Presents a machine that has been unlocked. SetGame looks up the machine's level definition and
 * shows or hides the play button and the coming-soon date. It then draws the machine from logo
 * sprites or from the definition's texture, as the settings entry for the running game chooses. In
 * languages other than English, a localized subtitle is shown when a translation exists. The play
 * button, wired in Awake, hands the stored machine name to the scene's LevelManager and starts the
 * level transition, so SetGame must run before the button is pressed. OnFinished clears the
 * texture and hides the window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NewMachineUnlockedWindow : MonoBehaviour
{
  [SerializeField]
  private List<GameMachineUnlockSettings> gameSettings = new List<GameMachineUnlockSettings>();
  private List<SlotsApp.GameNames> _showInGames;
  public string gameName = "BibleSlots";
  public UILabel dateLockLabel;
  public UILabel subtitleLabel;
  public UITexture gameTexture;
  public UISprite machineSprite;
  public UISprite machineTitleSprite;
  string unlockedGame;
  public GameObject playNowButton;

  private List<SlotsApp.GameNames> showInGames
  {
    get
    {
      // The list is built once from gameSettings on first use, so later changes to gameSettings
      // aren't picked up.
      if (_showInGames == null)
      {
        _showInGames = new List<SlotsApp.GameNames>();

        foreach (var setting in gameSettings)
        {
          _showInGames.Add(setting.gameName);
        }
      }

      return _showInGames;
    }
  }

  void Awake()
  {
    // Any value set in the inspector is replaced by the running game's name.
    gameName = SlotsApp.getGame().ToString();

    if (playNowButton != null)
    {
      UIEventListener.Get(playNowButton.gameObject).onClick += onPlayButtonClicked;
    }
  }

  GameMachineUnlockSettings GetGameSettings(SlotsApp.GameNames name)
  {
    // Returns null when no entry matches, after logging the error.
    GameMachineUnlockSettings returnSettings = gameSettings.FirstOrDefault(s => s.gameName == name); 

    if (returnSettings == null)
    {
      Debug.LogError("Didn't find a game setting for " +  name + " in machine unlock.");
    }

    return returnSettings;
  }

	void OnEnable()
	{
		
	}

	public bool EnabledInThisGame()
	{
    if (showInGames.Contains(SlotsApp.getGame()))
    {
      return true;
    }

		return false;
	}

	public void SetGame(string gameName)
	{
    unlockedGame = gameName;

    LevelDefinition levelDefinition = LevelManager.Instance.GetLevelDefinition(unlockedGame);

    if (levelDefinition == null)
    {
      Debug.LogError("Could not find level definition " + unlockedGame);
      return;
    }

    if (levelDefinition.IsAvailableRightNow)
    {
      NGUITools.SetActive(playNowButton, true);
    }
    else
    {
      NGUITools.SetActive(playNowButton, false);
    }

    // A coming-soon machine shows its release date between two localized phrases. Otherwise the
    // label is hidden and emptied.
    if (LevelManager.isMachineComingsoon(levelDefinition))
    {
      NGUITools.SetActive(dateLockLabel.gameObject, true);
      dateLockLabel.text = Localization.Localize("come_back_on", "") + " " + levelDefinition.releaseDate + " " + Localization.Localize("to_play_exclamation", "");
    }
    else
    {
      NGUITools.SetActive(dateLockLabel.gameObject, false);
      dateLockLabel.text = string.Empty;
    }
		
    // The entry is looked up for the running game, not for the unlocked machine, and it decides
    // between sprites and texture.
    GameMachineUnlockSettings setting = GetGameSettings(SlotsApp.getGame());

    if (setting.useSprites)
    {
      NGUITools.SetActive(gameTexture.gameObject, false);
      NGUITools.SetActive(machineSprite.gameObject, true);
      NGUITools.SetActive(machineTitleSprite.gameObject, true);
      string currentGameAtlasName = SlotsApp.getGame().ToString();
      UIAtlas atlas = GameColorTheme.currentGameColorTheme.gameLogos;
      machineSprite.atlas = atlas;
      machineTitleSprite.atlas = atlas;
      // Sprite names follow the machine name, with the title sprite named as the machine name plus
      // _title. The title is drawn one depth above the machine.
      machineSprite.spriteName = unlockedGame;
      machineTitleSprite.spriteName = unlockedGame + "_title";
      machineTitleSprite.depth = machineSprite.depth + 1;
      machineTitleSprite.MakePixelPerfect();
    }
    else
    {
      NGUITools.SetActive(gameTexture.gameObject, true);
      NGUITools.SetActive(machineSprite.gameObject, false);
      NGUITools.SetActive(machineTitleSprite.gameObject, false);
      loadTexture(unlockedGame);
    }

    if (Localization.instance.currentLanguage != "en")
    {
      ShowGameTitleSubtitle();
    }
    else 
    {
      NGUITools.SetActive(subtitleLabel.transform.parent.gameObject, false);
    }
	}
	
	void ShowGameTitleSubtitle()
	{
    subtitleLabel.text = Localization.Localize(unlockedGame, "");

    // A result equal to the key is taken as no translation, so the subtitle panel stays hidden.
    if (subtitleLabel.text == unlockedGame) 
    {
      NGUITools.SetActive(subtitleLabel.transform.parent.gameObject, false);
      return;
    }

    NGUITools.SetActive(subtitleLabel.transform.parent.gameObject, true);

    subtitleLabel.gameObject.AddComponent("TypewriterEffect");
	}

  void loadTexture(string unlockedGame)
  {
    var levelDefinition = LevelManager.Instance.GetLevelDefinition(unlockedGame);
    if (levelDefinition)
    {
      var texture = levelDefinition.gameLogo;

      // A missing logo is only logged, and the texture is still assigned.
      if (!texture)
      {
        Debug.LogError("No Game Logo in LevelDefinition " + levelDefinition.levelName);
      }

      gameTexture.mainTexture = texture;
      gameTexture.MakePixelPerfect();
    }
  }

  void OnFinished()
  {		
    // Dropping the reference first lets UnloadUnusedAssets free the logo texture.
    gameTexture.mainTexture = null;
    Resources.UnloadUnusedAssets();
    NGUITools.SetActive(this.gameObject, false);
  }

  void onPlayButtonClicked(GameObject sender)
  {
    LevelManager currentLevelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
    if (currentLevelManager == null)
    {
      Debug.LogError("Cannot switch machines when starting the game scene in editor, start from the main menu first");
      return;
    }
    SlotsEngine.Instance.AddOverlay();
    // The delay is set before the level is chosen and the transition starts, so this transition
    // uses it.
    currentLevelManager.loadLevelDelay = 1.5f;
    currentLevelManager.SetCurrentLevel(unlockedGame, true);
    currentLevelManager.StartTransitionToLevel();
    GameControlUI.Instance.HideSpinControls();
    NotificationCenter.DefaultCenter.PostNotification(this, "OnLevelLoadingSoon", new Hashtable());
  }

  void onCancelButtonClicked(GameObject sender)
  {
    OnFinished();
  }
}
