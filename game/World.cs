using System.Collections.Generic;
using CalneNor;
using TORVILOR;
using UnityEngine;

/// <summary>
/// The room: its camera, its animals, its trash and the services the scripts reach through
/// World.instance.
/// </summary>
public class World : MonoBehaviour
{
    public static World instance;
    public static CoinsBar coinsBar;
    public static GameObject uiContainer;

    public Camera gameCamera;
    public Transform gameParent;
    /// <summary>
    /// Distances from x 0 to the room's left and right edges.
    /// </summary>
    public float roomWidthLeft = 10f;
    public float roomWidthRight = 10f;
    public bool unlockAll;
    public GameObject poofFX;
    public GameObject prefabCoin;
    public MachineSchemePopup machineSchemePopup;
    public ShopController shopController;
    /// <summary>
    /// The room's trash. Saved under "Trash" once any is collected; until then the scene's list.
    /// </summary>
    public TrashList listTrash = new TrashList();
    /// <summary>
    /// The prefab for each trash type, indexed by TrashData.type.
    /// </summary>
    public GameObject[] trashPrefabs;
    public List<BaseAnimalBehaviour> animals = new List<BaseAnimalBehaviour>();
    public CoinsBar sceneCoinsBar;
    public GameObject sceneUiContainer;
    public Trophies trophies;
    /// <summary>
    /// Shown while the coins cover any shop item.
    /// </summary>
    public GameObject somethingToBuy;
    /// <summary>
    /// The APK signature hash that the Android bridge's Start checks.
    /// </summary>
    public string signature;

    // The floor rises 0.25 for each unit of depth, from y -2 at z 0.
    const float floorY = -2f;
    const float floorSlope = 0.25f;

    void Awake()
    {
        instance = this;
        coinsBar = sceneCoinsBar;
        uiContainer = sceneUiContainer;
    }

    void Start()
    {
        WJUtils.Instance.Start(Application.identifier, signature);
        if (trophies != null)
        {
            trophies.InitTrophies();
        }
        string saved = SavedData.GetString("Trash");
        if (saved != "")
        {
            listTrash = JsonUtility.FromJson<TrashList>(saved);
        }
        foreach (TrashData trash in listTrash.list)
        {
            trash.go = Instantiate(trashPrefabs[trash.type], new Vector3(trash.x, trash.y, trash.z), Quaternion.identity);
            trash.go.transform.SetParent(gameParent, true);
            trash.go.GetComponent<TrashBehaviour>().trashData = trash;
        }
        CheckForItemsToBuy();
        shopController.RefreshShop();
    }

    public BaseAnimalBehaviour FindAnimalByID(int id)
    {
        foreach (BaseAnimalBehaviour animal in animals)
        {
            if (animal.animalData.id == id)
            {
                return animal;
            }
        }
        return null;
    }

    /// <summary>
    /// The floor's height at depth z: higher further back.
    /// </summary>
    public static float GetYFromZ(float z)
    {
        return floorY + floorSlope * z;
    }

    /// <summary>
    /// The point at t (0 to 1) of a jump from start to end that rises height above the straight
    /// line at its middle.
    /// </summary>
    public static Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
    {
        Vector3 p = start + (end - start) * t;
        p.y += 4f * height * t * (1f - t);
        return p;
    }

    public void ExtendRoomWidth(float x)
    {
        roomWidthRight = Mathf.Max(roomWidthRight, x);
    }

    public void SaveTrash()
    {
        SavedData.SetString("Trash", JsonUtility.ToJson(listTrash));
    }

    public void CheckForItemsToBuy()
    {
        bool any = false;
        foreach (ShopItem item in shopController.items)
        {
            any |= ShopController.CanAfford(item.price);
        }
        somethingToBuy.SetActive(any);
    }
}
