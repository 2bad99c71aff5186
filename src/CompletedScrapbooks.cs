/*
 * Browses the player's completed scrapbooks, meaning those whose scraps list has at least 8
 * entries, one image at a time. Awake collects their keys, requests the first image, wires the
 * back and forward buttons through UIButtonMessage and fills the position labels. Each arrow
 * handler moves the index, requests the new image and refreshes the buttons and labels. The
 * texture can arrive two ways: through the request's onImageLoaded callback, or through Update
 * copying imageTexture once the request reports completed for an index not yet rendered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using pririto.net;

public class CompletedScrapbooks : MonoBehaviour {
	public UITexture scrapbookTexture;
	public UIButton backButton;
	public UIButton forwardButton;
	public UILabel currentLabel;
	public UILabel totalLabel;
	
	private List<string> completedScrapbooks;
	private int completedScrapbookIndex;
	/// <summary>
	/// Starts at -1 so that the first completed request, for index 0, is picked up by Update.
	/// </summary>
	private int renderedScrapbookIndex = -1;

	private ImageRequest _imageRequest;
	private bool initialized = false;


	/// <summary>
	/// Runs Awake on demand if it has not run yet, so the count can be read before this window is
	/// ever shown.
	/// </summary>
	public int getCompletedScrapbooks()
	{
		if (!initialized)	Awake();

		if (completedScrapbooks == null)
			return 0;
		else
			return completedScrapbooks.Count;
	}

	// Use this for initialization
	void Awake () {
		Player player = App.Player ;
		completedScrapbooks = new List <string>();
		Dictionary<string, Dictionary<string, object>> scrapbooks = player.Properties.Scrapbooks;
		foreach(KeyValuePair<string, Dictionary<string, object>> scrapbookKeyValuePair in scrapbooks) {
			// An entry without a "scraps" key, or whose value is not an IList, throws here.
			if ((scrapbookKeyValuePair.Value["scraps"] as IList).Count >= 8)
				completedScrapbooks.Add(scrapbookKeyValuePair.Key);
		}
	
		if (completedScrapbooks.Count > 0) {
			// completedScrapbookIndex is still 0 on the first run, so this requests the first
			// completed book.
			setupCompletedScrapbook(completedScrapbooks[completedScrapbookIndex]);
		}
		bindArrowButtons();
		renderLabels();

		initialized = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (renderedScrapbookIndex != completedScrapbookIndex && 
		    _imageRequest !=  null && _imageRequest.completed) {
			renderedScrapbookIndex = completedScrapbookIndex;
			scrapbookTexture.mainTexture = _imageRequest.imageTexture;
		}
	}
	
	private void setupCompletedScrapbook(string current) {		
		// Uses the same URL root and the same local name (key plus v0.png) as Scrapbook, so both
		// can share one cached image.
		string url = Scrapbook.URL_ROOT + "scrapbooks/" + current + ".png";
		string path = current + "v0.png";
		_imageRequest = new ImageRequest(url, path, onImageLoaded, true, false, true);
	}

	public void onImageLoaded(Texture2D textura) {
        if (textura != null)
        {
            Debug.Log("textura no nula");
        }

		scrapbookTexture.mainTexture = textura;
	}
	
	private void bindArrowButtons() {
		// Back shows only above index 0 and forward only below the last index. For example, with 3
		// books at index 2 only back shows; with no books both are hidden.
		NGUITools.SetActive(backButton.gameObject, (completedScrapbookIndex > 0));
		NGUITools.SetActive(forwardButton.gameObject, (completedScrapbookIndex < completedScrapbooks.Count - 1));
		
		bindButton(backButton, "backButtonClickHandler");
		bindButton(forwardButton, "forwardButtonClickHandler");
	}
	
	private void bindButton(UIButton button, string methodName){
		UIButtonMessage butonMessage = button.gameObject.GetComponent<UIButtonMessage>();
		
		if (butonMessage == null) {
			butonMessage = button.gameObject.AddComponent<UIButtonMessage>();
		}
		
		butonMessage.target = gameObject;
		butonMessage.functionName = methodName;		
	}
	
	private void renderLabels() {
		// The position is shown 1-based; with no books the labels read 1 and 0.
		currentLabel.text = (completedScrapbookIndex + 1).ToString();
		totalLabel.text = completedScrapbooks.Count.ToString();
	}
	
	/// <summary>
	/// The index is clamped at 0; the arrow is already hidden at that end.
	/// </summary>
	private void backButtonClickHandler() {
		completedScrapbookIndex--;
		completedScrapbookIndex = Mathf.Max(completedScrapbookIndex, 0);
		
		setupCompletedScrapbook(completedScrapbooks[completedScrapbookIndex]);
		bindArrowButtons();
		renderLabels ();
	}
	
	/// <summary>
	/// The index is clamped at the last position; the arrow is already hidden at that end.
	/// </summary>
	private void forwardButtonClickHandler() {
		completedScrapbookIndex++;
		completedScrapbookIndex = Mathf.Min(completedScrapbookIndex, completedScrapbooks.Count - 1);
		
		setupCompletedScrapbook(completedScrapbooks[completedScrapbookIndex]);
		bindArrowButtons();	
		renderLabels ();
	}
}
