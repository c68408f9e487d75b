/*
 * Runs the pharmacist conversation. Each OptionN plays a scripted exchange between StartCutscene
 * and EndCutscene, then switches dialog options on or off to decide which choices appear next.
 * Most options finish with endOption and leave the dialog running. Option10 and Option11 close it
 * by turning GUIs 0 and 1 back on and calling StopDialog. Option2 also marks the lake location
 * active through SetVariable.
 */
using UnityEngine;
using AGS.Engine; 

public class dialog7_dPharmacist: RoomScriptBase
{
        
	  public dialog7_dPharmacist(): base() { }
 
        
	  void DirtyStart()
		{
				base.DirtyStart();
		}
 
              
	  /// <summary>
	  /// Empty, so no lines play when the dialog starts.
	  /// </summary>
	  void StartD()
		{


		}
            
	  void Option1()
		{

			StartCutscene( );

			// A speech view is set before a single line and restored right after; this pattern
			// recurs across the script.
			cEgo.SpeechView = HANDOUT;
			cEgo.Say("So... How's business?");
			cEgo.SpeechView = VIEW4;

			Wait(10);
			cPharm.Say("Slow, but steady.");

			Wait(25);
			cPharm.Say("I don't recall seeing you before... New in town?");
			cEgo.Say("That's right. I actually just arrived.");
			cPharm.Say("So I figured...");

			Wait(25);

			Wait(25);
			// The pharmacist switches to view 38 for one line and returns to 37, the view his
			// other lines use.
			cPharm.SpeechViewN = 38;
			cPharm.Say("Can I get you anything?");
			cPharm.SpeechViewN = 37;

			// Option states change only after the cutscene ends.
			EndCutscene( );
			// The pharmacist's real name is set only once he has been met here.
			cPharm.RealName = "Doug";
			// Option 1 is turned off, so the greeting cannot be repeated; options 2, 4 and 10 open
			// up.
			dPharmacist.SetOptionState(1, eOptionOff);
			dPharmacist.SetOptionState(2, eOptionOn);
			dPharmacist.SetOptionState(4, eOptionOn);
			dPharmacist.SetOptionState(10, eOptionOn);
			dPharmacist.endOption( );

		}
            
	  void Option2()
		{

			StartCutscene( );

			cEgo.Say("To be honest, I'm kind of short on money.");
			cPharm.Say("In that case, I suggest checking out the amazing deals on the discount table to your right!");

			cEgo.Say("I, uh, don't think I can afford those either.");
			Wait(12);

			cPharm.Say("Is that so?");
			cEgo.Say("Uh-huh.");

			Wait(25);
			cPharm.SpeechViewN = 36;
			cPharm.Say("Hmmm...");
			cPharm.SpeechViewN = 37;

			cPharm.Say("You wouldn't mind doing me a small favor for a few bucks?");
			cEgo.SpeechViewN = 31;
			cEgo.Say("What kind of a favor?");
			cEgo.SpeechViewN = VIEW4;
			cPharm.Say("I need someone to go fetch me some blue herbs.");
			cPharm.Say("They grow next to a lake not far from the town...");

			cPharm.Say("The lake of Flatus Poecilopterus.");
			cEgo.SpeechViewN = 30;
			cEgo.Say("Flatus Poecilowhat?");
			cEgo.SpeechViewN = VIEW4;

			cPharm.Say("Farting fish.");
			cEgo.Say("Oh. Stupid me.");

			Wait(25);
			cPharm.SpeechViewN = 38;
			cPharm.Say("So can you do it?");
			cPharm.SpeechViewN = 37;

			Wait(25);
			cEgo.SpeechViewN = 29;
			cEgo.Say("Yeah, I guess so.");
			cEgo.SpeechViewN = VIEW4;
			cPharm.Say("Great!");
			cPharm.Say("Just bring me a fistful of those herbs and I'll reward you.");
			cEgo.Say("Alrighty.");

			Wait(30);
			cPharm.Say("By the way: Those fish make an excellent rodent repellent.");
			cPharm.Say("I use them frequently to get rid of rats under my house.");

			Wait(25);
			cPharm.Say("Leaves a nasty smell, and I think my floorboards have started to rot...");
			cPharm.SpeechViewN = 38;

			Wait(15);
			cPharm.Say("But at least those pesky vermins are gone!");
			cPharm.SpeechViewN = 37;

			Wait(15);
			cEgo.Say("Interesting.");

			EndCutscene( );
			// Asking about money swaps the menu: 2, 4 and 10 close, and 11, 3 and 5 open, with 3
			// being the reminder about the herbs.
			dPharmacist.SetOptionState(2, eOptionOff);
			dPharmacist.SetOptionState(4, eOptionOff);
			dPharmacist.SetOptionState(10, eOptionOff);
			dPharmacist.SetOptionState(11, eOptionOn);
			dPharmacist.SetOptionState(3, eOptionOn);
			dPharmacist.SetOptionState(5, eOptionOn);

			// The target field is named by a string, so renaming isLocationLakeActive would not be
			// caught at compile time.
			SetVariable("GBV._GBV.isLocationLakeActive", true);
			dPharmacist.endOption( );

		}
            
	  void Option3()
		{

			StartCutscene( );

			cEgo.SpeechViewN = 30;
			cEgo.Say("What was it that I was supposed to get you again?");
			cEgo.SpeechViewN = VIEW4;

			cPharm.Say("Some blue herbs.");
			cPharm.Say("They grow next to the lake of Flatus Poecilopterus.");
			cEgo.Say("Right. Silly me.");

			EndCutscene( );
			// No option states change, so this reminder can be picked again and again.
			dPharmacist.endOption( );

		}
            
	  void Option4()
		{

			StartCutscene( );

			cEgo.SpeechViewN = 31;
			cEgo.Say("I don't know... What have you got?");
			cEgo.SpeechViewN = VIEW4;

			cPharm.SpeechViewN = 38;
			cPharm.Say("Why, I've got all sorts of great stuff!");
			cPharm.SpeechViewN = 37;

			cPharm.Say("Just point the item you're interested in and I'll tell you more about it.");

			EndCutscene( );
			dPharmacist.SetOptionState(10, eOptionOff);
			dPharmacist.SetOptionState(4, eOptionOff);
			dPharmacist.SetOptionState(5, eOptionOn);
			dPharmacist.SetOptionState(11, eOptionOn);
			dPharmacist.endOption( );

		}
            
	  void Option5()
		{

			StartCutscene( );

			cEgo.Say("I can't stop biting my fingernails... You got anything for that?");
			cPharm.Say("If you feel that stress might be causing this, there's Stress-B-Gone.");

			cPharm.Say("But then you could always try the old trick of shoving horse excrement under your fingernails.");
			cEgo.Say("Ewww.");
			cPharm.SpeechViewN = 38;
			cPharm.Say("Works like a charm!");
			cPharm.SpeechViewN = 37;

			EndCutscene( );
			// Options 5 to 8 form a chain: each turns itself off and the next one on, and Option8
			// only turns itself off, ending the chain.
			dPharmacist.SetOptionState(5, eOptionOff);
			dPharmacist.SetOptionState(6, eOptionOn);
			dPharmacist.endOption( );

		}
            
	  void Option6()
		{

			StartCutscene( );

			cEgo.Say("I keep talking to myself a lot. Any cure for that?");
			cPharm.SpeechViewN = 38;
			cPharm.Say("They might have some duct tape at the General Store!");
			cPharm.SpeechViewN = 37;

			EndCutscene( );
			dPharmacist.SetOptionState(6, eOptionOff);
			dPharmacist.SetOptionState(7, eOptionOn);
			dPharmacist.endOption( );

		}
            
	  void Option7()
		{

			StartCutscene( );

			cEgo.Say("I feel like I'm being constantly watched. Should I get treatment?");
			cPharm.Say("To be honest, I feel like we're being watched right now too!");

			cEgo.SpeechViewN = 31;
			cEgo.Say("So we're both loonies?");
			cEgo.SpeechViewN = VIEW4;

			cPharm.Say("I hope not!");

			EndCutscene( );
			dPharmacist.SetOptionState(7, eOptionOff);
			dPharmacist.SetOptionState(8, eOptionOn);
			dPharmacist.endOption( );

		}
            
	  void Option8()
		{

			StartCutscene( );

			cEgo.Say("My eyes hurt if I stare at the sun for two hours straight using a telescope.");
			cEgo.Say("What can I do?");

			cPharm.Say("There's obviously something wrong with your telescope!");

			EndCutscene( );
			dPharmacist.SetOptionState(8, eOptionOff);
			dPharmacist.endOption( );

		}
            
	  void Option10()
		{

			StartCutscene( );
			cEgo.Say("Nah, I don't think I need anything right now.");
			cPharm.SpeechViewN = 38;
			cPharm.Say("Let me know if something comes to your mind!");
			cPharm.SpeechViewN = 37;

			EndCutscene( );
			// Leaving restores GUIs 0 and 1 before StopDialog, the same order Option11 uses.
			GUIOn(0);
			GUIOn(1);
			StopDialog();
		}
            
	  void Option11()
		{

			StartCutscene( );
			cEgo.Say("I think I'll browse for a while.");
			cPharm.Say("Be my guest!");

			EndCutscene( );
			// Option 5 is turned back on before leaving, so that question is offered next time
			// even if it was already asked.
			dPharmacist.SetOptionState(5, eOptionOn);
			GUIOn(0);
			GUIOn(1);
			StopDialog();
		}
}
