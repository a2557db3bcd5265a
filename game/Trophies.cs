/*
 * Shows the first trophieLevel trophies read from saved data. When any trophy is earned, the room
 * is widened to reach the last trophy's x position. InitTrophies hides everything first so a lower
 * level clears extra trophies.
 */
using CalneNor;
using UnityEngine;

public class Trophies : MonoBehaviour
{
    public GameObject[] trophies;
    public int trophieLevel;

    public void InitTrophies()
    {
        trophieLevel = SavedData.GetInt("trophieLevel", 0);
        HideAll();
        DisplayShelf();
        DisplayTrophies();
    }

    public void DisplayShelf()
    {
        if (trophieLevel > 0)
        {
            World.instance.ExtendRoomWidth(trophies[trophies.Length - 1].transform.position.x);
        }

    }

    /// <summary>
    /// min and max start at 0, so the range always includes 0: active trophies at x 3 to 8 give (0,
    /// 8), and none active gives (0, 0).
    /// </summary>
    public Vector2 GetMinMax()
    {
        float min = 0;
        float max = 0;

        foreach (GameObject trophy in trophies)
        {
            if (trophy.activeSelf)
            {
                if (trophy.transform.position.x < min)
                {
                    min = trophy.transform.position.x;
                }

                if (trophy.transform.position.x > max)
                {
                    max = trophy.transform.position.x;
                }
            }

        }

        return new Vector2(min, max);
    }

    public void DisplayTrophies()
    {
        int i = 0;

        if (trophieLevel == 0)
        {
            return;
        }


        // A level above the array length shows every trophy.
        foreach (GameObject trophy in trophies)
        {
            if (i < trophieLevel)
            {
                trophy.SetActive(true);
            }

            i++;
        }
    }

    public void HideAll()
    {
        foreach (GameObject trophy in trophies)
        {
            trophy.SetActive(false);
        }
    }
}
