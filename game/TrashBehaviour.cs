/*
 * Picking up trash: a touch awards coinAmount coins at the trash's position and plays a paper
 * sound for types 1 and 6 or a wet sound otherwise. It then deletes the record from the saved
 * trash list and saves. Last, it spawns the puff effect and destroys the object.
 */
using CalneNor;
using CalneNor.UI;
using CalneNor.Common;
using UnityEngine;

public class TrashBehaviour : MonoBehaviour, ITouchable
{
    public TrashData trashData;

    public void OnTouch(TutoTouch _touch)
    {
        World.coinsBar.AddCoins(trashData.coinAmount, transform.position);
        if (trashData.type == 1 || trashData.type == 6)
        {
            SoundController.instance.PlaySound(Sounds.PickUpPaperTrash);
        }
        else
        {
            SoundController.instance.PlaySound(Sounds.PickUpWetTrash);
        }
        // Removes by reference, so this must be the same TrashData instance that is held in the
        // list.
        World.instance.listTrash.list.Remove(trashData);
        World.instance.SaveTrash();

        var fxPuff = Instantiate(World.instance.poofFX);
        fxPuff.transform.position = gameObject.transform.position;
        Destroy(gameObject);
    }
}
