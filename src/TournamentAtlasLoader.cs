/*
 * Points the shared reference atlas at the tournament atlas for the loaded game when the object
 * starts, so widgets using the reference draw that game's art.
 */
using UnityEngine;

public class TournamentAtlasLoader : MonoBehaviour
{
    private const string filePath = "GameMapper/GlobalTournamentAtlases";
    
	public UIAtlas referenceAtlas;

    private static bool alreadyPerformed = false;
	
    private void Start()
    {
        LoadCorrectAtlas();
    }
    
    private void LoadCorrectAtlas()
    {
        if (referenceAtlas == null)
        {
            Debug.LogError("TournamentAtlasLoader. ReferenceAtlas is null");
            return;
        }
        
        string gameName = SlotsApp.getGame().ToString();
        string expectedAtlas = "GlobalTournament_Atlas_" + SlotsApp.GamePathName;
        
        // MarkAsDirty makes widgets that use the reference atlas pick up the replacement.
        referenceAtlas.replacement = SlotsResources.Load<UIAtlas>(expectedAtlas, ".prefab", true);
        referenceAtlas.MarkAsDirty();
    }
}
