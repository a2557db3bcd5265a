/*
 * Shows the saved coin balance and animates earned coins flying to the bar. AddCoins spawns a Coin
 * object on the canvas of whichever scene controller exists and queues it. Update moves each coin
 * to endPoint over half a second, then adds its amount, saves it and refreshes the shop or hats.
 * RemoveCoins takes coins off at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalneNor;

/// <summary>
/// Data for one flying coin: spawn time, start position and the amount credited when it arrives.
/// </summary>
public class Coin : MonoBehaviour
{
    [HideInInspector]
    public float time;
    [HideInInspector]
    public int amount;
    [HideInInspector]
    public Vector3 origin;
}

public class CoinsBar : MonoBehaviour
{
    public Sprite noAdsSprite;
    public Sprite adsSprite;
    public Image image;
    public LerpColor lerpColor;
    public LerpScale lerpScale;
    public Text text;
    public int value = 0;

    private List<Coin> coins;
    /// <summary>
    /// Target of the flight; Start sets it from the bar position, and the JumperControllerV2 and
    /// basketball branches reset it to the bar itself.
    /// </summary>
    private Vector3 endPoint;

    // Use this for initialization
    void Start()
    {
        coins = new List<Coin>();
        // Every scene with a bar starts from the saved balance and the bar that fits the ads.
        value = SavedData.GetInt("Coins");
        text.text = value.ToString();
        SetCoinbar(Common.IsAdsRemoved());

        Vector2 adsRealSize = Common.GetAdsRealSize();
        CanvasScaler canvasScaler = gameObject.GetComponentInParent<CanvasScaler>();

        // Converts the ad's pixel height into canvas reference units: a 100 px ad on a 1920 px
        // screen with a 1920 reference gives 100.
        float heightScaling = adsRealSize.y/Screen.height * canvasScaler.referenceResolution.y;

        // Moves the target left and, when ads are shown, down by the ad height.
        endPoint = new Vector3(-7, 0, 0) + this.transform.position - new Vector3(0, !Common.IsAdsRemoved() && Common.IsAdsReallyVisible() ? heightScaling : 0.0f, 0);
    }

    public void SetCoinbar(bool noAds)
    {
        image.sprite = noAds ? noAdsSprite : adsSprite;
        // With ads removed, the bar is no longer a clickable button.
        GetComponent<UIAnimatedButton>().enabled = !noAds;
        GetComponent<Button>().enabled = !noAds;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < coins.Count; i++)
        {
            // Seconds since spawn; t / 0.5 goes from 0 to 1, so a coin 0.25 s old sits halfway.
            float t = Time.time - coins[i].time;
            coins[i].gameObject.transform.position = Vector3.Lerp(coins[i].origin, endPoint, t / 0.5f);
            // Arrival: credits the coin, saves the balance and refreshes whichever screens exist.
            if (t >= 0.5f)
            {
                value += coins[i].amount;
                text.text = value.ToString();
                SoundController.instance.PlaySound(Sounds.EarnCoin);
                SavedData.SetInt("Coins", value);


                if (World.instance != null)
                {
                    World.instance.CheckForItemsToBuy();
                    World.instance.shopController.RefreshShop();
                }

                if (PostcardController.instance != null)
                {
                    PostcardController.instance.InitHats();
                }

                Destroy(coins[i].gameObject);
                coins.RemoveAt(i);
                // Steps back so the coin that moved into slot i after RemoveAt is not skipped.
                i--;

            }
        }
    }

    public void RemoveCoins(int amount)
    {

        // Takes effect at once, with no flying coin, and is saved immediately.
        value -= amount;
        text.text = value.ToString();
        SavedData.SetInt("Coins", value);



    }

    public void CoinsNotEnough()
    {
        lerpColor.StartLerp();
        lerpScale.StartLerp();
    }

    public void AddCoins(int amount, Vector3 pos)
    {
        // Screen point for the screen-space branches; the jumper, basketball and postcard branches
        // use the world position directly.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);

        // The first three branches exclude one another, and the first two return. The basketball
        // and postcard checks also run after the World branch, each spawning its own coin.
        if (JumperControllerV2.instance != null)
        {
            endPoint = this.transform.position;

            GameObject coin = GameObject.Instantiate(JumperControllerV2.instance.prefabFXCoin, pos, Quaternion.identity);
            coin.transform.SetParent(JumperControllerV2.instance.canvas.transform);
            coin.transform.localScale = new Vector3(1, 1, 1);
            Coin info = coin.GetComponent<Coin>();
            info.amount = amount;
            info.origin = coin.transform.position;
            info.time = Time.time;
            coins.Add(info);
            return;
        }
        else
        if (SequenceController.instance != null)
        {
            GameObject coin = GameObject.Instantiate(SequenceController.instance.prefabCoin, screenPos, Quaternion.identity);
            coin.transform.SetParent(SequenceController.instance.canvas.transform);
            coin.transform.localScale = new Vector3(1, 1, 1);
            Coin info = coin.GetComponent<Coin>();
            info.amount = amount;
            info.origin = coin.transform.position;
            info.time = Time.time;
            coins.Add(info);
            return;
        }
        else if (World.instance != null)
        {
            GameObject coin = GameObject.Instantiate(World.instance.prefabCoin, screenPos, Quaternion.identity);
            coin.transform.SetParent(World.uiContainer.transform);
            coin.transform.localScale = new Vector3(1, 1, 1);
            Coin info = coin.GetComponent<Coin>();
            info.amount = amount;
            info.origin = coin.transform.position;
            info.time = Time.time;
            coins.Add(info);
        }
        if(BasketballGameController.instance != null)
        
        {
            endPoint = this.transform.position;
            screenPos = pos;
            GameObject coin = GameObject.Instantiate(BasketballGameController.instance.prefabCoin, screenPos, Quaternion.identity);
            coin.transform.SetParent(BasketballGameController.instance.canvas.transform, true);
            coin.transform.localScale = new Vector3(1, 1, 1);
            Coin info = coin.GetComponent<Coin>();
            info.amount = amount;
            info.origin = coin.transform.position;
            info.time = Time.time;
            coins.Add(info);
        }
        if(PostcardController.instance != null)
        {
            screenPos = pos;
            GameObject coin = GameObject.Instantiate(PostcardController.instance.prefabCoin, screenPos, Quaternion.identity);
            coin.transform.SetParent(PostcardController.instance.canvas.transform);
            coin.transform.localScale = new Vector3(1, 1, 1);
            Coin info = coin.GetComponent<Coin>();
            info.amount = amount;
            info.origin = coin.transform.position;
            info.time = Time.time;
            coins.Add(info);
        }
    }

    public void AddCoin(int amount, Vector3 pos)
    {
        // Five coins share the amount and the last one carries the remainder: 23 gives four
        // coins of 4 and one of 7.
        AddCoinsWithDelay(0.07f, amount / 5, pos);
        AddCoinsWithDelay(0.14f, amount / 5, pos);
        AddCoinsWithDelay(0.21f, amount / 5, pos);
        AddCoinsWithDelay(0.28f, amount / 5, pos);
        AddCoinsWithDelay(0.35f, amount / 5 + amount % 5, pos);
    }

    /// <summary>
    /// Each call starts its own coroutine, so several delays can overlap.
    /// </summary>
    public void AddCoinsWithDelay(float _delay, int _count, Vector3 _pos)
    {
        StartCoroutine(DelayedAddCoins(_delay, _count, _pos));
    }

    private IEnumerator DelayedAddCoins(float _waitTime, int _coinCount, Vector3 _position)
    {
        yield return new WaitForSeconds(_waitTime);
        AddCoins(_coinCount, _position);
    }
}
