/*
 * One piece of a scrapbook image. The shared texture is shown through a UV rectangle chosen by the
 * piece index, so each piece shows a quarter-width, half-height tile. Album pieces and chest
 * pieces share this code; chest pieces also replay their tween when shown.
 */
using UnityEngine;

public class Scrap : MonoBehaviour {
	
	private Scrapbook _scrapbook;

	public UITexture texture;
	public UITweener scrapPiece;
	public ParticleSystem smoke;

	public bool isChestPiece = false;

	/// <summary>
	/// Indices 1 to 4 are the upper row (y 0.5), left to right, and 5 to 8 are the lower row (y 0);
	/// for example, index 6 gives the tile at (0.25, 0).
	/// </summary>
	public static float[] x = new float[] {0,     0,     0.25f, 0.5f, 0.75f, 0,     0.25f, 0.5f, 0.75f};
	public static float[] y = new float[] {0,     0.5f,  0.5f,  0.5f, 0.5f,  0   ,  0,     0,    0};
	public static float width = 0.25f;
	public static float height = 0.5f;

	private int _scrapIndex = 0;

	public int scrapIndex {
		get { return _scrapIndex; }
	}

	public void init(Texture2D t, int index, Scrapbook scrapbook) {
		_scrapbook = scrapbook;

		texture.mainTexture = t;
		setIndex(index);
	}

	public void setIndex(int index) {
		_scrapIndex = index;

		// An index outside 0 to 8 throws here.
		Rect rect = new Rect(x[index], y[index], width, height);
		texture.uvRect = rect;
	}

	public void show(bool forward) {
		smoke.Play();

		if(isChestPiece) {
			scrapPiece.Reset();
			scrapPiece.Play(true);
		}
	}

	/// <summary>
	/// Saves the piece before telling the album to show it; _scrapbook is set only by init, and
	/// without it the piece is only saved.
	/// </summary>
	public void pickScrap () {

        var player = App.Player;
        var scrapbookKey = App.Player.Properties.GetCurrentScrapbook();

        player.Properties.AddScrapPiece(scrapbookKey, scrapIndex);
        player.SaveState();

        if (_scrapbook == null) {
		    Debug.Log ("_Scrapbook is null");
		    return;
	    }
        
        _scrapbook.scrapPicked(this);
	}
	
}
