/*
 * Plays a fixed exchange with the mean guy as soon as the dialog starts, with no options to
 * choose. It then moves on to dialog 1 instead of stopping.
 */
using UnityEngine;
using AGS.Engine; 

public class dialog8_dMeanguy2: RoomScriptBase
{
        
	  public dialog8_dMeanguy2(): base() { }
 
        
	  void DirtyStart()
		{
				base.DirtyStart();
		}
 
              
	  void StartD()
		{

			StartCutscene( );
			cEgo.Say("Howdy!");
			cMeanie.Say("Whaddya want?");
			// This speech view covers several lines and is only restored to VIEW4 after the "What
			// does it look like?" reply.
			cEgo.SpeechViewN = 30;
			cEgo.Say("Ummm, nothing, I guess.");

			Wait(25);
			cEgo.SpeechViewN = 31;
			cEgo.Say("What happened to your friend here?");

			Wait(25);
			cMeanie.Say("What does it look like?");
			cEgo.SpeechViewN = VIEW4;

			Wait(25);
			cEgo.Say("I mean... How did he end up like that?");
			cMeanie.Say("Why are you so anxious to know?");
			cEgo.Say("Plain curiosity, I guess.");

			Wait(25);
			cMeanie.Say("Word of advice:");
			cMeanie.Say("Don't stick your nose into other people's businesses.");
			cMeanie.Say("Especially 'round here.");

			Wait(25);
			cMeanie.Say("Got that?");

			Wait(25);
			cEgo.Say("I guess so. Yeah.");

			Wait(25);
			cEgo.Say("Sorry about that.");
			cMeanie.Say("Shut yer yapper.");
			cEgo.Say("Eep.");

			EndCutscene( );
			// Switches to dialog 1 in place of StopDialog, so the conversation carries on there.
			GoToDialog(1);

		}
}
