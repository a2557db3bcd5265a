using UnityEngine;

public class ButtonMachineStart : MachineButton {

	public Machine machine;

	// Update is called once per frame
	public override void Update () {
        // base.Update runs first so a touch that ended this frame counts now.
        base.Update();
		if(clicked())
		{
			SoundController.instance.PlaySound(Sounds.ButtonClick);
			machine.BeginMatching();	
		}
		
	}
}
