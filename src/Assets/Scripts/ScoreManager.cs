// The run's score sheet: score, coins, kill chain and cat combos, flown distance (ship speed while the player flies) and the story
// level's reward items; Save adds the run's coins and items to the player's data once per run, at the call whose result its caller shows.
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScoreManager : MonoBehaviour
{
	[System.NonSerialized]
	private static ScoreManager instance;

	public int score;
	public int coins;
	public int chain;
	public int maxChain;
	public int combo;
	public int comboCount;
	public int totalCombo;
	public float distance;
	public float damage;
	public float playTime;

	bool inGame;
	bool saved;
	int saves;	// Save calls this run: a story result saves its exp first, then reads the run's pay at its second
	LevelRewardResult[] rewardResults = new LevelRewardResult[0];

	public static ScoreManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(ScoreManager)) as ScoreManager;
		return instance;
	}

	public virtual void Reset()
	{
		score = coins = chain = maxChain = combo = comboCount = totalCombo = 0;
		distance = damage = playTime = 0;
		saved = false;
		saves = 0;
		rewardResults = new LevelRewardResult[0];
	}

	public virtual void onStartGame()
	{
		inGame = true;
	}

	public virtual void onGameOver()
	{
		if (!inGame)
			return;
		inGame = false;
		PlayerData player = Database.Instance().player;
		player.playTimes++;
		player.totalTime += playTime;
		if (score > player.bestScore)
			player.bestScore = score;
	}

	public virtual void Update()
	{
		if (!inGame)
			return;
		playTime += TimerController.deltaTime;
		PlayerController player = PlayerController.Instance();
		if (player != null && player.running && player.ship != null && player.ship.ship != null)
			distance += player.ship.ship.speed * TimerController.deltaTime;
	}

	public virtual void AddScore(int _score)
	{
		score += _score;
	}

	public virtual void AddCoins(int _coins)
	{
		coins += _coins;
	}

	public virtual void AddChain()
	{
		chain++;
		if (chain > maxChain)
			maxChain = chain;
	}

	public virtual void ResetChain()
	{
		chain = 0;
	}

	public virtual void AddCombo()
	{
		combo++;
		totalCombo++;
	}

	public virtual void AddComboCount()
	{
		comboCount++;
	}

	public virtual void ResetCombo()
	{
		combo = 0;
	}

	public virtual void Damage(float _damage, HurtType _type)
	{
		if (_type != HurtType.Suicide)
			damage += _damage;
	}

	public virtual void GenerateBunesShip()
	{
		EnemyManager.Instance().GenerateEnemy(EnemyType.BunesShip, Vector3.zero, EnemyPath.Straight, true, 0f, 1f);
	}

	public virtual float GetDistance()
	{
		return distance;
	}

	public virtual int GetTotalCoins()
	{
		return coins;
	}

	public virtual int GetScore()
	{
		return score;
	}

	// draws the story level's reward items: for each reward one count, weighted by its probabilities
	public virtual void CalculateResult()
	{
		Level level = EnemyManager.Instance().GetCurLevel();
		if (level == null || level.rewards == null)
		{
			rewardResults = new LevelRewardResult[0];
			return;
		}
		rewardResults = new LevelRewardResult[level.rewards.Length];
		for (int i = 0; i < level.rewards.Length; i++)
		{
			LevelReward reward = level.rewards[i];
			LevelRewardResult result = new LevelRewardResult();
			result.itemID = reward.itemID;
			if (!string.IsNullOrEmpty(reward.itemID) && reward.probabilities != null)
			{
				float total = 0;
				foreach (LevelRewardProbability p in reward.probabilities)
					total += p.weight;
				float pick = Random.Range(0f, total);
				foreach (LevelRewardProbability p in reward.probabilities)
				{
					if (p.weight <= 0)
						continue;
					result.gotNum = p.num;
					pick -= p.weight;
					if (pick < 0)
						break;
				}
			}
			rewardResults[i] = result;
		}
	}

	public virtual LevelRewardResult[] GetLevelRewardResult()
	{
		return rewardResults;
	}

	public virtual void Save()
	{
		Database data = Database.Instance();
		if (!saved && ++saves >= (EnemyManager.Instance().GetCurLevel().mode == GameMode.Story ? 2 : 1))
		{
			saved = true;
			data.AddCoins(GetTotalCoins());
			data.player.coinsGet += GetTotalCoins();
			foreach (LevelRewardResult r in rewardResults)
				if (r != null && r.gotNum > 0)
					ItemManager.Instance().AddItemToBag(data.GetItemData(r.itemID).item, r.gotNum);
		}
		data.Save();
	}
}
