/*
 * Runs one of three treasure chests. A click spends a key, draws a random piece index, and then
 * either adds that piece to the current scrapbook or, if the piece is already owned, pays credits
 * instead. The static opening flag and the disableClick calls on the two sibling chests keep
 * another chest from playing its opening while one is open. After the click, this chest hides
 * itself and shows chestSlider, and all three chests get restoreChest invoked 3.7 seconds later.
 * currentState lets OnEnable reschedule a popup that was still pending when the object was
 * deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chest : MonoBehaviour
{
    /// <summary>
    /// Shared by every chest. show sets it and only restoreChest clears it, so while it is true
    /// show does nothing on any chest.
    /// </summary>
    public static bool opening = false;

    public enum STATES {
        idle, showSell, showComplete
    }

    /// <summary>
    /// Popup still due. OnClick sets it and then deactivates the object, which stops its coroutine.
    /// Reactivation in restoreChest then runs OnEnable, which schedules the popup again, and each
    /// popup method resets this to idle.
    /// </summary>
    private STATES currentState;
    /// <summary>
    /// restoreChest acts only while this is true and then clears it, so the restore that OnClick
    /// schedules runs once per chest.
    /// </summary>
    public bool ready = true;

    public Scrap scrap;
    public GameObject completePopUp;
    public GameObject popUp;
    public UILabel completePopUpLabel;
    public UILabel popUpLabel;

    public Chest otherChest1;
    public Chest otherChest2;

    public UITweener chestTween;

    public GameObject chestSlider; 

    // particles
    public ParticleSystem smoke;
    public ParticleSystem sparkles;    

    /// <summary>
    /// Plays the lid tween, the particles and the scrap's own animation, then hides both sibling
    /// chests. forward only sets the direction of the tweens.
    /// </summary>
    public void show(bool forward) {
        if (opening) return;

        opening = true;

        chestTween.Play(forward);
        smoke.Play();
        sparkles.Play();

        NGUITools.SetActive(scrap.gameObject, true);
        scrap.show(forward);

        //disable others
        otherChest1.disableClick();
        otherChest2.disableClick();
    }

    /// <summary>
    /// Continues from currentState: idle re-enables the collider and plays the lid tween backwards,
    /// showSell shows the sell-back popup after 0.5 seconds, and showComplete shows the completion
    /// popup after 3 seconds.
    /// </summary>
    void OnEnable() {
        switch (currentState) {
            case STATES.idle:
                collider.enabled = true;
                chestTween.Play(false);
                break;

            case STATES.showSell:
                StartCoroutine(showSellbackPopup(0.5f));
                break;

            case STATES.showComplete:
                Invoke("showCompletePopup", 3);
                break;
        }
    }

    /// <summary>
    /// Deactivates the whole chest and its scrap, not just the collider.
    /// </summary>
    public void disableClick()
    {
        NGUITools.SetActive(gameObject, false);
        NGUITools.SetActive(scrap.gameObject, false);
    }

    public void enableClick()
    {
        NGUITools.SetActive(gameObject, true);
        NGUITools.SetActive(scrap.gameObject, true);
        collider.enabled = true;
    }

    /****** ANIMACION **************/
    public IEnumerator showSellbackPopup(float waitingTime) {
        yield return new WaitForSeconds(waitingTime);
        NGUITools.SetActive(popUp, true);
        currentState = STATES.idle;
    }

    public void showCompletePopup() {
        NGUITools.SetActive(completePopUp, true);
        currentState = STATES.idle;
    }



    public void OnClick() {
        var player = App.Player;
        // With no keys left, opens the store's key purchase window and spends nothing.
        if (player.Properties.keys <= 0) {
            MonoSingleton<StoreController>.Instance.ShowBuyWindow(Consumable.keys);

            return;
        }

        // The piece is chosen before the scrapbook check, so the abort below leaves the scrap's
        // index changed but the key unspent.
        scrap.setIndex(RandomSet.singleInRange(1, 8));
        var currentID = App.Player.Properties.GetCurrentScrapbook();

        if (string.IsNullOrEmpty(currentID)) {
            Debug.LogError("App.Player.Properties.GetCurrentScrapbook() returned null/empty string. Aborting Chest.OnClick().");

            return;
        }

        // The key is spent and saved before the outcome is known.
        player.Properties.keys--;
        Scrapbook.Instance.updateCounters();
        player.SaveState();

        IList scraps = null;
        if (player.Properties.Scrapbooks.ContainsKey(currentID)) {
          scraps = player.Properties.Scrapbooks[currentID]["scraps"] as IList;
        }

        // A missing scrapbook entry, or a scraps value that is not an IList, counts as not owned.
        bool yaTengoElScrap = (scraps != null && scraps.Contains(scrap.scrapIndex)); // yaTengo es a modificable, scrapIndex es para el scrap escogido por el random set 
        /*********** ANIMACIONES DE APERTURA *****************/
        show(true);
        /*******************************************************/
        if (!yaTengoElScrap) {
            scrap.pickScrap(); // guardamos el scrap en el player
            // A list count of exactly 8 here pays the 2000-credit completion bonus and shows the
            // complete popup after 3 seconds. Any other count returns to idle with no popup.
            if (scraps != null && scraps.Count == 8) {
                int credits = 2000;

                player.AddCredits(credits);
                player.SaveState();

                completePopUpLabel.text = credits.ToString(); 
                currentState = STATES.showComplete;
                Invoke("showCompletePopup", 3);
                NotificationCenter.DefaultCenter.PostNotification(this, "DoEnableButtonCheck");
            } else {
                currentState = STATES.idle;
            }
        }
        else {
            //le damos creditos
            var credits = (UnityEngine.Random.Range(1, 18) + 26) * 5;
            // Duplicate payout. Integer Random.Range excludes its upper bound, so 1 to 17 plus 26,
            // times 5, gives 135 to 215 credits; for example a roll of 1 gives (1 + 26) * 5 = 135.
            player.AddCredits(credits);
            player.SaveState();

            popUpLabel.text = credits.ToString();
            currentState = STATES.showSell;
            StartCoroutine(showSellbackPopup(0.5f));
            NotificationCenter.DefaultCenter.PostNotification(this, "DoEnableButtonCheck");
        }
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");

        //Restore chests later:
        Invoke("restoreChest", 3.7f);
        otherChest1.Invoke("restoreChest", 3.7f);
        otherChest2.Invoke("restoreChest", 3.7f);
        // All three ready flags are set so each of the restores scheduled above takes effect when
        // it fires.
        ready = true;
        otherChest1.ready = true;
        otherChest2.ready = true;

        //disable this chest and enable chest slider (fake chests for scrap animation):
        NGUITools.SetActive(gameObject, false);
        // restoreChest later reverses both of these.
        NGUITools.SetActive(chestSlider, true);
        
        sparkles.Play();
    }

    /// <summary>
    /// Reactivates the chest and its scrap, clears the shared opening flag, plays the lid tween
    /// backwards and hides chestSlider. Reactivation runs OnEnable, which replays any pending
    /// popup.
    /// </summary>
    public void restoreChest() {
        if (ready)
        {
            if (!gameObject.activeSelf)
                NGUITools.SetActive(gameObject, true);
            enableClick();

            opening = false;

            chestTween.Play(false);
            ready = false;

            //disable chest_slider
            NGUITools.SetActive(chestSlider, false);
        }
    }
}
