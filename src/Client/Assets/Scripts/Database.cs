	/*
	 * Defines the saved player record and a small bonus record. PlayerData keeps distance, coins,
	 * fish, level, level experience and stamina XORed with mask. Its Get and Set methods apply the
	 * XOR on every access, so these fields must be read and written through them. Encode and
	 * Decode each return a new copy: plain fields are copied as they are, and the masked fields
	 * are converted according to the encode flag.
	 */
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using Stats;
	
	[System.Serializable]
	public class PlayerData {
		public string userID;
		
		public int curShip;
		public int curStage;
		public int bestScore;
		public int coinsGet;
		public int coinsSpend;
		public int fishGet;
		public int fishSpend;
		public float totalTime;
		public int playTimes;
		public bool rated;
		public int mask;
		public int distance;
		public int coins;
		public int fish;
		
		public int stamina;
		
		public bool[] googleShopPacks;
		
		public DateTime nextRechargeTime;
		
		public int level;
		public int levelExp;
		
		
		/// <summary>
		/// True when the six masked fields hold XORed values; Encode and Decode check it so the
		/// conversion is not applied twice.
		/// </summary>
		public bool encode;
		
		public ShipSkillType item = ShipSkillType.None;
	
		
		public List<Item> itemsData;
		
		public int dailyLevelDay;
		
		public int presentInfo;
		
		public int newData;
		
		public bool infiniteStamina;
		
		
	
		public virtual PlayerData Encode(){
			int i;
			i = 0;
			
			PlayerData playerData = new PlayerData();
			// Sets mask on this object too, and it is then copied, so the copy's setters below XOR
			// with 18.
			mask = 18;
			playerData.userID = userID;
			
			playerData.curShip = curShip;
			playerData.bestScore = bestScore;
			playerData.coinsGet = coinsGet;
			
			playerData.coinsSpend = coinsSpend;
			playerData.fishGet = fishGet;
			playerData.fishSpend = fishSpend;
			playerData.totalTime = totalTime;
			playerData.playTimes = playTimes;
			playerData.rated = rated;
			playerData.mask = mask;
			playerData.item = item;
			// The list reference is shared, not copied, so both objects see the same items.
			playerData.itemsData = itemsData;
			
			playerData.presentInfo = presentInfo;
			// Always four slots; entries missing from a shorter or null source stay false.
			playerData.googleShopPacks = new bool[4];
			
			playerData.newData = newData;
			playerData.infiniteStamina = infiniteStamina;
			i = 0; while (i < 4){if (googleShopPacks != null && i < googleShopPacks.Length){
					playerData.googleShopPacks[i] = googleShopPacks[i];
			}
				i += 1;
			}
			playerData.nextRechargeTime = nextRechargeTime;
			playerData.curStage = curStage;
			playerData.dailyLevelDay = dailyLevelDay;
			//encode
			if (encode)
			{
				if(Analytics.DEBUG)Debug.LogError("already encoded !");
				playerData.encode = true;
				
				// Values that are already XORed are copied verbatim so they are not XORed again.
				playerData.distance = distance;
				playerData.fish = fish;
				playerData.coins = coins;
				playerData.level = level;
				playerData.levelExp = levelExp;
				playerData.stamina = stamina;
			}
			else
			{
				playerData.encode = true;
				
				// Each setter XORs with the copy's mask, producing the stored form.
				playerData.SetDistance(distance);
				
				playerData.SetFish(fish);
				playerData.SetCoins(coins);
				
				playerData.SetLevel(level);
				playerData.SetLevelExp(levelExp);
				
				playerData.SetStamina(stamina);
			}
			
			return (PlayerData)(playerData);
		}
	
		public virtual PlayerData Decode(){
			int i;
			i = 0;
			
			PlayerData playerData = new PlayerData();
			mask = 18;
			playerData.userID = userID;
			
			playerData.curShip = curShip;
			playerData.bestScore = bestScore;
			playerData.coinsGet = coinsGet;
			
			playerData.coinsSpend = coinsSpend;
			playerData.fishGet = fishGet;
			playerData.fishSpend = fishSpend;
			playerData.totalTime = totalTime;
			playerData.playTimes = playTimes;
			playerData.rated = rated;
			playerData.mask = mask;
			playerData.item = item;
			playerData.itemsData = itemsData;
			
			playerData.presentInfo = presentInfo;
			playerData.googleShopPacks = new bool[4];
			
			playerData.newData = newData;
			playerData.infiniteStamina = infiniteStamina;
			i = 0; while (i < 4){if (googleShopPacks != null && i < googleShopPacks.Length){
					playerData.googleShopPacks[i] = googleShopPacks[i];
			}
				i += 1;
			}
			playerData.nextRechargeTime = nextRechargeTime;
			playerData.curStage = curStage;
			playerData.dailyLevelDay = dailyLevelDay;
			//decode
			if (!encode)
			{
				if(Analytics.DEBUG)Debug.LogWarning("already decoded !");
				// Values that are already plain are copied unchanged.
				playerData.distance = distance;
				playerData.fish = fish;
				playerData.coins = coins;
				playerData.level = level;
				playerData.levelExp = levelExp;
				playerData.stamina = stamina;
			}
			else
			{
				playerData.encode = false;
				
				// XOR is its own inverse, so XORing the stored values again with the same mask
				// restores them.
				playerData.SetDistance(distance);
				
				playerData.SetFish(fish);
				playerData.SetCoins(coins);
				
				playerData.SetLevel(level);
				playerData.SetLevelExp(levelExp);
				
				playerData.SetStamina(stamina);
			}
			
			return (PlayerData)(playerData);
		}
		
		public virtual int GetStamina(){
			// Example with mask 18: SetCoins(100) stores 100 ^ 18 = 118, and GetCoins returns 118
			// ^ 18 = 100.
			return stamina ^ mask;
		}
	
		public virtual void SetStamina(int _stamina){
			stamina = _stamina ^ mask;
		}
	
		public virtual void AddStamina(int _stamina){
			// Each Add method reads the plain value, adds to it and stores the sum XORed again, so
			// no arithmetic touches the raw field.
			SetStamina(GetStamina() + _stamina);
		}
	
		public virtual int GetLevelExp(){
			return levelExp ^ mask;
		}
	
		public virtual void SetLevelExp(int _levelExp){
			levelExp = _levelExp ^ mask;
		}
	
		public virtual void AddLevelExp(int _levelExp){
			SetLevelExp(GetLevelExp() + _levelExp);
		}
		
		public virtual void SetLevel( int _level  ){
			level = _level ^ mask;
		}
		
		public virtual int GetLevel(){
			return level ^ mask;
		}
		
		public virtual void AddLevel( int _level  ){
			SetLevel(GetLevel() + _level);
		}
		
		public virtual void SetDistance( int _distance  ){
			distance = _distance ^ mask;
		}
	
		public virtual int GetDistance(){
			return distance ^ mask;
		}
		
		public virtual void SetCoins( int _coins  ){
			coins = _coins ^ mask;
		}
		
		public virtual void SetFish( int _fish  ){
			fish = _fish ^ mask;
		}
		
		
		
		
		public virtual int GetCoins(){
			return coins ^ mask;
		}
		
		public virtual int GetFish(){
			return fish ^ mask;
		}
		
		public virtual void AddDistance( int _distance  ){
			SetDistance(GetDistance() + _distance);
		}
		
		public virtual void AddCoins(int _coins){
			SetCoins(GetCoins() + _coins);
		}
		
		public virtual void AddFish(int _fish){
			SetFish(GetFish() + _fish);
		}
	}
	
	[System.Serializable]
	public class LevelBonus {
		/// <summary>
		/// Amounts granted by a bonus; no logic is attached.
		/// </summary>
		public int coins;
		public int fish;
		public int stamina;
	}
