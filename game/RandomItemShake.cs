/*
 * Every few seconds picks one random item from objList and sways it sideways on a sine wave,
 * putting the previous item back at its saved position. Start records every item's start position
 * before the first pick. Nothing runs while World.instance.unlockAll is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomItemShake : MonoBehaviour
{
    public float speed = 1;
    public float amount = 1;
    public float minTime = 2;
    public float maxTime = 4;

    public float shakeTime;
    public float shakeTimer;

    public int itemIndex;
    public RectTransform[] objList;

    public Vector3[] beginPos;

    void Start()
    {
        if (World.instance.unlockAll)
        {
            this.enabled = false;
            return;
        }
        // beginPos is indexed in step with objList, so both arrays must keep the same order.
        beginPos = new Vector3[objList.Length];

        Vector3 lPos;

        int _i = 0;
        foreach (var obj in objList)
        {
            lPos = obj.localPosition;

            beginPos[_i] = lPos;

            _i++;
        }

        StartShake();
    }

    void StartShake()
    {
        // Restores the outgoing item before choosing the next; on the first call this is the item
        // at the inspector's itemIndex, which has not moved yet.
        objList[itemIndex].localPosition = beginPos[itemIndex];
        shakeTimer = 0;
        shakeTime = Random.Range(minTime, maxTime);
        // The draw can pick the same item again, which just continues its sway.
        itemIndex = Random.Range(0, objList.Length);
    }

    void Update()
    {
        // If unlockAll turns on later, the current item is left wherever its last frame put it.
        if (World.instance.unlockAll == false)
        {
            shakeTimer += Time.deltaTime;

            if (shakeTimer >= shakeTime)
            {
                StartShake();
            }

            Vector3 lPos = objList[itemIndex].localPosition;

            // x is set absolutely, so the item sways around local x = 0 by ±amount, not around its
            // saved x; y and z are kept.
            lPos.x = Mathf.Sin(Time.time * speed) * amount;

            objList[itemIndex].localPosition = lPos;
        }
    }
}
