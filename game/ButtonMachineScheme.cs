/*
 * Opens the machine scheme popup with a click sound each time the shared button logic reports a
 * click.
 */
using UnityEngine;

public class ButtonMachineScheme : MachineButton {

	// Update is called once per frame
	public override void Update () {
        base.Update();
		if(clicked())
		{
			World.instance.machineSchemePopup.Init();
			World.instance.machineSchemePopup.Show();
			SoundController.instance.PlaySound(Sounds.ButtonClick);
			
		}
		
		
	}
}
