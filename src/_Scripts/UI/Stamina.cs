/*
 * Manages stamina stored on Database's player. It recharges one point whenever the clock passes
 * nextRechargeTime, starts that timer when stamina drops from full, and saves through Database.
 * When the app pauses below max stamina, it schedules a full-recharge notification on iOS and
 * Android and comeback notifications. Resuming while below max cancels all of them.
 */
using UnityEngine;
using System; 

[System.Serializable]
public class StaminaManager : MonoBehaviour
{
		[System.NonSerialized]
		static StaminaManager instance;

		
		public int	maxStamina;
		public int  staminaRechargeTimeInterval; // sec
		public bool     showDebug;


		public static StaminaManager Instance()
		{
				if(instance == null)
						instance = FindObjectOfType(typeof(StaminaManager)) as StaminaManager;
				return instance;
		}	
	
		public virtual int GetCurrentStamina()
		{
				int currentStamina = Database.Instance().player.GetStamina();
				
				return currentStamina;
		}

		void Awake()
		{

		}

		/// <summary>
		/// Everything here is skipped once stamina is at max, so notifications scheduled earlier
		/// are not cancelled in that case.
		/// </summary>
		void OnApplicationPause(bool paused)
		{
						if(Database.Instance().player.GetStamina() < maxStamina){
								if(paused == true)
								{
										int pushTimes = PlayerPrefs.GetInt("PushTimes", 0);
										
										DateTime deadline;
										deadline = new DateTime();
										
										TimeSpan time = new TimeSpan(0, 0, (int)GetFullRechargeDuration());
										
										deadline = DateTime.Now + time;
										
										// After three pushes, the counter resets only if the
										// stored PushDays differs from today's day of month.
										if(pushTimes >= 3)
										{
											if(PlayerPrefs.HasKey("PushDays")){
												if(PlayerPrefs.GetInt("PushDays") != DateTime.Now.Day)
												{
													pushTimes = 0;
												}
											}
										}
										// The recharge push is sent only when the recharge would
										// finish strictly between hours 7 and 22. It is skipped
										// when another push was already scheduled for the same
										// hour.
										if(pushTimes < 3 && deadline.Hour < 22 && deadline.Hour > 7)
										{
												int pushHour = 0;
										
												if(PlayerPrefs.HasKey("PushHours"))
												{
													pushHour = PlayerPrefs.GetInt("PushHours");
												}
												if(pushHour != deadline.Hour)
												{
														string rechargeMsg = Language.Get("Notification_StaminaRecharge", "Share");
														UnityiOSUtility.SetNotifyAlarm(rechargeMsg, GetFullRechargeDuration());
														
														UnityEngine.Debug.Log("start to emmit notification rechargeMsg: " + rechargeMsg);
														EtceteraAndroid.scheduleNotification((long)GetFullRechargeDuration(), rechargeMsg, string.Empty, rechargeMsg);
														pushTimes ++;
														
														PlayerPrefs.SetInt("PushDays", deadline.Day);
														PlayerPrefs.SetInt("PushHours", deadline.Hour);
												}
										}
										PlayerPrefs.SetInt("PushTimes", pushTimes);
										
										string comebackMsg = Language.Get("Notification_Comeback", "Share");
										
										// Comeback notifications are scheduled only when pausing
										// between hours 7 and 22.
										if(DateTime.Now.Hour < 22 && DateTime.Now.Hour > 7)
										{
										UnityiOSUtility.SetNotifyAlarm(comebackMsg, 604800); // 7天 
										UnityiOSUtility.SetNotifyAlarm(comebackMsg, 2592000); // 30天
										
										EtceteraAndroid.scheduleNotification(604800, string.Empty, string.Empty, comebackMsg);
										EtceteraAndroid.scheduleNotification(2592000, string.Empty, string.Empty, comebackMsg);
										
										}
							}
							else
							{
									UnityiOSUtility.RemoveNotifyAlarm();
									EtceteraAndroid.cancelAllNotifications();
							}
						}
				
		}
		
		/// <summary>
		/// Time to full equals the seconds until the next recharge plus a full interval for each
		/// further missing point. With 100 s left, a 300 s interval, max 5 and stamina 2, the
		/// result is 100 + 300*(5-2-1) = 700.
		/// </summary>
		public virtual float GetFullRechargeDuration()
		{		
				TimeSpan timeLeft = Database.Instance().player.nextRechargeTime - DateTime.Now;
				float extraSecond = staminaRechargeTimeInterval * (maxStamina - Database.Instance().player.GetStamina() - 1);
				if(extraSecond <= 0)
					extraSecond = 0;
				return (float)(timeLeft.TotalSeconds + extraSecond);
		}
		
		public virtual void DecreaseStamina()
		{
				TimeSpan time = new TimeSpan(0, 0, staminaRechargeTimeInterval);
				
				// The timer starts only when leaving full stamina; at lower values the running
				// timer continues.
				if(Database.Instance().player.GetStamina() == maxStamina)
						Database.Instance().player.nextRechargeTime = DateTime.Now + time;

				if(Database.Instance().player.GetStamina() > 0)
						Database.Instance().AddStamina(-1);
				
				Database.Instance().Save();
		}
		
		public virtual bool StaminaCheck()
		{
				bool result = true;
				bool forceSkip = false;

				// During the gameplay tutorial the check always passes, whatever the stamina.
				if (TutorialManager.Instance().InTutorial(TutorialStage.Gameplay))
						forceSkip = true;

				if (!forceSkip)
				{
						if (Database.Instance().player.infiniteStamina == true)
								result = true;
						else if (GetCurrentStamina() > 0)
								result = true;
						else
								result = false;
				}
						
				
				
				return result;
		}
		
		public virtual void Update()
		{
    		// Each recharge moves nextRechargeTime forward by one interval, so after a long
    		// absence stamina catches up one point per frame. At max, nothing changes and the past
    		// deadline remains.
    		if(DateTime.Now >= Database.Instance().player.nextRechargeTime)
        		RechargeStamina();
 
    		// The L and K keys decrease or add stamina in any build.
    		if (Input.GetKeyDown(KeyCode.L))
        	DecreaseStamina();

    		if (Input.GetKeyDown(KeyCode.K))
        	Database.Instance().AddStamina(1);				
		}
		
		public virtual void FullStamina()
		{
				if(Database.Instance().player.GetStamina() < maxStamina)
						Database.Instance().SetStamina(maxStamina);
		}

		public virtual void RechargeStamina()
		{
				if(Database.Instance().player.GetStamina() < maxStamina)
				{
						IncreaseStamina();
						UpdateNextRechargeTime();
				}		
		}
		
		public virtual void IncreaseStamina()
		{
				Database.Instance().AddStamina(1);
		}

		public virtual void UpdateNextRechargeTime()
		{
				TimeSpan time = new TimeSpan(0, 0, staminaRechargeTimeInterval);
				// Advances from the previous deadline rather than from now, so overdue intervals
				// are not lost.
				Database.Instance().player.nextRechargeTime = Database.Instance().player.nextRechargeTime + time;			
				Database.Instance().Save();
		}		
}
