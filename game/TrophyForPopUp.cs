/*
 * Each time it is enabled, shows the sprite for the saved trophy level, or hides itself when the
 * level is 0, beyond the array, or all trophies were already collected. Reaching the last level
 * sets that flag, so the final trophy appears in one popup only.
 */
using CalneNor;
using UnityEngine;
using UnityEngine.UI;


public class TrophyForPopUp : MonoBehaviour
{
    public Sprite[] trophies;
    public Image trophy;

    private void OnEnable()
    {
        SetTrophyImage();
    }

    public void SetTrophyImage()
    {
        var trophieLevel = SavedData.GetInt("trophieLevel", 0);

        if (SavedData.GetInt("AllTrophiesCollected", 0) == 1)
        {
            this.gameObject.SetActive(false);
            return;
        }
        else if (trophieLevel > trophies.Length || trophieLevel == 0)
        { 
            this.gameObject.SetActive(false);

        }
        else
        {
            // Levels start at 1: level 1 shows trophies[0].
            trophy.sprite = trophies[trophieLevel - 1];
        }

        // Runs after the sprite is set, so the last trophy is shown this time and hidden on later
        // enables.
        if (trophieLevel == trophies.Length)
        {
            SavedData.SetInt("AllTrophiesCollected", 1);
        }
        
    }    
}
