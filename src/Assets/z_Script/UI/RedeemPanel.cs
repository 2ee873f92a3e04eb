/*
 * Lets the player type a redeem code on the on-screen keyboard and claim rewards stored in a
 * remote Parse "Redeem" class. ShowMenu opens the keyboard and clears the code. Update copies the
 * keyboard text into redeemCode every frame, cuts it to maxCharacter, moves the viewport and draws
 * a blinking cursor. The redeem button runs the Redeem coroutine. That coroutine looks up a record
 * matching the code and rejects codes already used. It then marks the record as used, grants the
 * stored fish, coins and stamina, may overwrite the player's progress, and saves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class RedeemPanel : BasePanel {
    public String redeemCode = null;
    public TouchScreenKeyboard keyboard;
    
    public CustomButton redeemBtn;
    public exSpriteFont tRedeemCode;
    public int maxCharacter = 16;
    
    public CustomButton tapArea;
    
    public exViewportPosition viewPos;
    
    //End pointer
    public bool endPointer = false;
    /// <summary>
    /// Seconds gathered toward the next cursor blink; endItnerval is the time between toggles.
    /// </summary>
    public float endToggole = 0.0f;
    public float endItnerval = 0.5f;
	
	/// <summary>
	/// False until the first Update, which clears the label instead of drawing the code.
	/// </summary>
	public bool keyboardInit;
	
	public override void Start () {
        base.Start();
        redeemBtn.releaseFunc = new CallableAction(RedeemAction);
        tapArea.releaseFunc = new CallableAction(ShowKeyboard);
	}
	
	public virtual void ShowKeyboard () {
		Debug.Log ("Show keyboard");
		// Opens the keyboard with the current code as its text, an ASCII-capable layout and
		// autocorrection off.
		keyboard = TouchScreenKeyboard.Open(redeemCode, TouchScreenKeyboardType.ASCIICapable, false);	
	}
	
	public virtual void RedeemAction () {
		StartCoroutine(Redeem());
		// StartCoroutine runs Redeem until its first yield, so the query is sent with the code as
		// it was before the keyboard closes.
		keyboard.active = false;
	}
    
    public virtual IEnumerator Redeem () {
        
        //No network connection
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            // The message text gets -1 in place of its format argument.
            MessageManager.Instance().AddMessage(
                Language.Get("Message", "Menu"),
                String.Format(Language.Get("NetworkErrorTip", "Tip"), -1)
            );
            yield break;   
        }

        Debug.Log("Redeeming");
        ParseClass redeemClass = new ParseClass("/classes/Redeem");

        //Query redeem code
        ParseInstanceCollection pc = null;
        // The lookup runs asynchronously. The coroutine shows the waiting panel and polls isDone
        // once per frame.
        pc = redeemClass.ListMatchingRecord("Code", redeemCode, null);

        MenuSystem ui = MenuSystem.Instance();
        ui.waitingPanel.ShowMenu();

        while(!pc.isDone) yield return null;   

        // A null result is treated as a network failure, which differs from an empty result
        // meaning no match.
        if (pc.items == null) {
            ui.waitingPanel.HideMenu();
            MessageManager.Instance().AddMessage(
                Language.Get("Message", "Menu"),
                String.Format(Language.Get("NetworkErrorTip", "Tip"), -1)
            );
            yield break;
        }

        if (pc.items.Length > 0) {

            Debug.Log("record got");

            // Only the first matching record is used.
            ParseInstance pi = pc.items[0];
            int fish = 0, coins = 0, stamina = 0, level = 0;
            String msg = null;
            bool setProgress = false;
            int missionIndex;

            //Get redeem condition
            try {
                // A missing or mistyped field throws here; the exception is logged and the
                // coroutine ends without granting anything.
                fish = pi.Get<int>("Fish");
                coins = pi.Get<int>("Coins");
                stamina = pi.Get<int>("Stamina");
                level = pi.Get<int>("Level");
                msg = pi.Get<String>("Message");
                setProgress = pi.Get<bool>("SetProgress");
                bool redeem = pi.Get<bool>("Redeem");
                missionIndex = pi.Get<int>("MissionIndex");
    
                Debug.Log(String.Format("fish {0}, coins {1}, stamina {2}, level {3}, setProgress {4}, redeem {5}, missionIndex {6}", 
                    fish, coins, stamina, level, setProgress, redeem, missionIndex));
                Debug.Log(msg);
   
                if (redeem == true) {
                    ui.waitingPanel.HideMenu();
                    MessageManager.Instance().AddMessage(
                        Language.Get("Message", "Menu"),
                        Language.Get("RedeemAlreadyTip", "Tip")
                    );
                    yield break;
                }
            }
            catch (Exception e) {
                Debug.LogWarning(e);
                yield break;
            }
            
            //Set redeem flag
            pi.Set("Redeem", true);
            Debug.Log("Updating record...");
            // The record is marked as redeemed and the update finishes before any reward is
            // granted. The update callback is empty, and completion is detected by polling isDone.
            pi.Update(delegate () {
            });

            while (!pi.isDone) yield return null;

            String redeemMsg = null;

            // An empty or null record message falls back to the generic success text.
            if (msg == String.Empty || msg == null) {
                redeemMsg = Language.Get("RedeemSucessfulTip", "Tip");
            }
            else {
                redeemMsg = msg;   
            }
            
            ui.waitingPanel.HideMenu();
            MessageManager.Instance().AddMessage(
                Language.Get("Message", "Menu"),
                redeemMsg
            );
            
            //Update info
            Database.Instance().AddCoins(coins);
            // The amounts go through the same Add methods that ListItem uses with a negative
            // price, so a negative amount in the record would subtract.
            Database.Instance().AddFish(fish);
            Database.Instance().AddStamina(stamina);
            
            //Update progress
            if (setProgress == true) {
                // With SetProgress on, the player level and current mission index are overwritten
                // and every tutorial entry is reset to 0.
                Database.Instance().SetPlayerLevel(level);
                //Mission progree
                MissionManager.Instance().curMissionIndex = missionIndex;
                
                //Tutorial progress
                for(int i = 0; i < Database.Instance().tutorials.Length; i++) {
                    Database.Instance().tutorials[i] = 0;
                }
            }
            
            //Play sfx
            AudioManager am = AudioManager.Instance();
            am.PlaySound(am.upgradeClip);
            
            Database.Instance().Save();
            
        }
        else {
            // An empty result means no record carries this code.
            ui.waitingPanel.HideMenu();
            MessageManager.Instance().AddMessage(
                Language.Get("Message", "Menu"),
                Language.Get("RedeemNotInvalidTip",  "Tip")
            );
            Debug.Log("no records");
        }
    }
    
    public override void ShowMenu () {
        base.ShowMenu();
    
        // Unlike ShowKeyboard, this call also passes multiline, secure and alert as false and an
        // empty placeholder. hideInput hides the keyboard's own text field, so the panel's label
        // is the only display of the code.
        keyboard = TouchScreenKeyboard.Open(redeemCode, TouchScreenKeyboardType.ASCIICapable, false, false, false, false, String.Empty);
        TouchScreenKeyboard.hideInput = true;

        //Set viewport to top
        viewPos.y = 0.8f;
        
        // The keyboard text is cleared too; otherwise the next Update would copy the old text
        // back.
        redeemCode = String.Empty;
        keyboard.text = String.Empty;
    }
    
    public override void HideMenu () {
        base.HideMenu();
        
        keyboard.active = false;
    }
    
    public virtual void Update () {
	     // In the macOS editor the keyboard text is not copied into redeemCode.
	     if (Application.platform != RuntimePlatform.OSXEditor) {
            if (keyboard != null) {
                redeemCode = keyboard.text;
            }   
         }
         
         // The viewport sits higher, at 0.8, while the keyboard is open and lower, at 0.6, once it
         // closes.
         if (keyboard.active == true) {
            //Set viewport to top
            viewPos.y = 0.8f;
         }
         else {
            viewPos.y = 0.6f;   
         }
         
        // Only redeemCode is cut, not keyboard.text, so longer input is cut again every frame. A
        // 20-character entry shows as its first 16.
        if (redeemCode.Length > maxCharacter) {
            redeemCode = redeemCode.Substring(0, maxCharacter);
        }
        
        //Endpointer
        endToggole += TimerController.deltaTime;
        if (endToggole >= endItnerval)  {
            // Subtracting the interval keeps leftover time, so the cursor toggles every 0.5
            // seconds even when frame times vary.
            endToggole -= endItnerval;
            endPointer = !endPointer;
        }

        // This check comes before the one that sets keyboardInit, so the first frame clears the
        // label and later frames draw the code with the cursor.
        if (keyboardInit == true) {
            if (endPointer == true) {
                tRedeemCode.text = redeemCode + "|";
            }
            else {
                tRedeemCode.text = redeemCode;
            }
        }
        
        if (keyboardInit == false) {
            keyboardInit = true;
            tRedeemCode.text = String.Empty; 
            
        }
	}
}
