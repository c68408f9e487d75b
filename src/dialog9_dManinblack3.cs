/*
 * Holds the single option of the first talk with Lance. It sets the talkedWithBob flag at once,
 * plays the introduction and the list of tasks, and stages the shopping list hand-over with locked
 * views and animations. It then gives the list item, records timesTalkedWithBob as 1, sets Lance's
 * real name, restores GUIs 0 and 1 and stops the dialog.
 */
using UnityEngine;
using AGS.Engine; 

public class dialog9_dManinblack3: RoomScriptBase
{
        
	  public dialog9_dManinblack3(): base() { }
 
        
	  void DirtyStart()
		{
				base.DirtyStart();
		}
 
              
	  void StartD()
		{
		}
            
	  void Option1()
		{

			StartCutscene( );

			// The flag is set before any line is spoken, at the very start of the cutscene.
			SetVariable("GBV._GBV.talkedWithBob", true);
			cEgo.SpeechViewN = 31;
			cEgo.Say("And who might you be?");
			cEgo.SpeechViewN = VIEW4;

			cLance.Say("I'm a man with many names.");

			Wait(15);
			cLance.Say("I used to be known as Two-Gun Garrett...");

			Wait(25);
			cLance.Say("But that was before I lost the other gun.");

			cLance.Say("These days I'm known as Fast Finger Wilson.");

			Wait(25);
			cLance.Say("But my friends call me George.");

			cLance.Say("Except on wednesdays. That's when they call me Henry.");

			Wait(25);
			cLance.Say("You can call me... Esmeralda.");
			Wait(35);

			cEgo.Say("Uh...");
			Wait(35);
			cEgo.SpeechView = HANDOUT;
			cEgo.Say("Isn't Esmeralda a woman's name...?");
			cEgo.SpeechView = VIEW4;

			cLance.Say("Whoops! I meant Lance! Call me Lance!");
			cEgo.Say("Pleased to meet you, Lance.");

			Wait(15);
			cEgo.Say("I'm Fester. On each day of the week.");
			Wait(50);

			cEgo.SpeechViewN = 31;
			cEgo.Say("So, you're willing to come with me to the valley?");
			cEgo.SpeechViewN = VIEW4;

			cLance.Say("Do you have a gun and a ride?");
			cEgo.Say("Well, uh...");
			Wait(50);

			cEgo.Say("I have a mule, but she's out cold.");
			cEgo.Say("I guess I'll have to figure out how to wake her up.");

			cEgo.Say("And as for the gun... Well...");
			cLance.Say("There's a gunstore in the town.");

			cLance.Say("The owner can be a bit difficult to communicate with... but it seems you have no other choice.");
			cLance.Say("Be sure to grab some ammo too. No use carrying a piece without bullets.");
			Wait(50);

			cEgo.Say("Okay. That sounds reasonable.");
			Wait(50);

			cLance.Say("Oh, and uh... I'm not going anywhere without my silver pocket watch.");
			cEgo.Say("What?");
			cLance.Say("Someone stole it a few days ago while I was passed out on this very chair.");

			cLance.Say("It's very important to me and I'm not leaving without it.");
			Wait(12);

			cEgo.Say("Sheesh... Why does everything have to be so difficult?");
			Wait(50);

			cEgo.Say("So... I need to wake up Martha, get a gun with ammo and find your stupid pocket watch.");
			cLance.Say("That sounds about right.");
			Wait(50);

			cLance.Say("Why don't you take this shopping list...");
			// Lance's hand-out loop 0 blocks, so it finishes before Fester walks over. The list is
			// added only after Fester's hand pose and wait, and loop 1 runs non-blocking while he
			// walks back.
			cLance.LockView( BOBGIVELIST );
			cLance.Animate( 0, 4, eOnce, eBlock );
			cEgo.Walk(253, 106, eBlock );
			cEgo.LockView( FESTERHANDMID );
			Wait(20);
			cEgo.UnlockView( );
			cEgo.AddInventory( iShoppingList );
			cLance.Animate( 1, 4, eOnce, eNoBlock );
			cEgo.Walk(227, 114, eBlock );
			cEgo.FaceLocation(500, 114, eBlock );
			// Loop is reset to 0 before the view is unlocked.
			cLance.Loop = 0;
			cLance.UnlockView( );
			Wait(20);
			cLance.Say("...which happened to be conveniently and for no apparent reason inside my pocket.");
			cEgo.Say("Hey, thanks!");
			Wait(50);

			cEgo.Say("So, I guess I'd better tally off then.");
			cLance.Say("Good luck.");
			// The count is set to the value 1, not incremented.
			SetVariable("GBV._GBV.timesTalkedWithBob", 1);

			EndCutscene( );
			// Lance's real name is set only after the cutscene, once he has introduced himself.
			cLance.RealName = "Lance";
			GUIOn(0);
			GUIOn(1);
			StopDialog();
		}
}
