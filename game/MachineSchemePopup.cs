using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the machine's scheme picture.
/// </summary>
public class MachineSchemePopup : PopupBase
{
    public Image image;
    public Machine machine;

    public void Init()
    {
        image.sprite = machine.scheme;
    }
}
