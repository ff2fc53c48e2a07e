/*
 * Builds a pool of Enemy instances from the prefab array, places groups of them around the player,
 * and takes them back through ReduceEnemies. Init must run first, since it sums the per-type
 * counts into maxEnemies and creates enemyList. In normal games it creates every type, places an
 * initial group and then places another group every 10 s. Battle games create one type and place
 * them all at once. Types are chosen with a weighted random roll, and totalEnemies tracks placed
 * enemies against the maxEnemies cap.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyGenerator : MonoBehaviour {
	
	/// <summary>
	/// Init moves this transform under the root's parent, so the pool sits outside this object's
	/// hierarchy.
	/// </summary>
	public Transform enemyPool;
	/// <summary>
	/// Indexed 0 to 8 in the order used by GenerateAllEnemies. Init may replace entry 8 with
	/// trexMate.
	/// </summary>
	public Enemy[] enemies;
	public Enemy	trexMate;
	/// <summary>
	/// Base placement distance from the player. Each battle Init lowers the field itself by 20.
	/// </summary>
	public float	placementDifference;
	
	public int 		maxTriceratops;
	public int 		maxRaptor;
	public int 		maxHouseWives;
	public int 		maxPunks;
	public int 		maxSherifs;
	public int 		maxCarnotaurus;
	public int 		maxBear;
	public int 		maxWolf;
	public int 		maxTrex;
	
	/// <summary>
	/// Sum of the nine per-type counts. It also bounds the type roll and the reroll count.
	/// </summary>
	private int			maxEnemies;
	/// <summary>
	/// Number of placed enemies not yet returned through ReduceEnemies.
	/// </summary>
	private int			totalEnemies;
	private List<Enemy> enemyList;
	
	/// <summary>
	/// Left empty, as all setup happens in Init.
	/// </summary>
	void Start () {
		
	}
	
	void OnDestroy() {
		// Stops the repeating PlaceRegularEnemies call.
		StopGeneration();
	}
	
	// Generation
	
	void GenerateAllEnemies() {
		// Triceratops
		GenerateEnemies(0, maxTriceratops);
		
		// Raptor
		GenerateEnemies(1, maxRaptor);
		
		// HouseWives
		GenerateEnemies(2, maxHouseWives);
		
		// Punks
		GenerateEnemies(3, maxPunks);
		
		// Sherifs
		GenerateEnemies(4, maxSherifs);
		
		// Carnotaurus
		GenerateEnemies(5, maxCarnotaurus);
		
		// Bear
		GenerateEnemies(6, maxBear);
		
		// Wolf
		GenerateEnemies(7, maxWolf);
		
		// Trex
		GenerateEnemies(8, maxTrex);
	}
	
	void GenerateEnemies (int index, int maxCount) {
		// A count of zero creates nothing. Reset leaves each copy inactive and Free before it
		// joins the list and the pool.
		for (int i = 0; i < maxCount; ++i) {
			Enemy item	= (Enemy)Instantiate(enemies[index]);
			item.Reset();
			item.gameObject.SetActive(false);
			enemyList.Add(item);
			item.transform.parent	= enemyPool;
		}
	}
	
	/// <summary>
	/// Picks a random type and returns the first Free pooled enemy of it. On a miss it rerolls a
	/// different type, and gives up with null once the reroll yields Triceratops or fails, or after
	/// as many rerolls as there are pooled enemies (pools of 30 or fewer never roll Triceratops), so
	/// the loop ends even when every pooled enemy is busy.
	/// </summary>
	Enemy GetEnemyToAdd() {
		Enemy	returnValue		= null;
		// A first call with kEnemyNone accepts whatever type the roll gives.
		Constants.EnemyType eType 		= GetEnemyTypeToAdd(Constants.EnemyType.kEnemyNone);
		bool	isTypeAvailable	= true;
		int		rerolls			= 0;
		
		do {
			// Picks the first Free enemy of the type in list order.
			for (int i = 0; i < enemyList.Count; ++i) {
				if (enemyList[i].IsFree() && enemyList[i].Type == eType) {
					returnValue		= enemyList[i];
					break;
				}
			}
			
			if (returnValue != null) {
				isTypeAvailable	= false;
			} else {
				eType				= GetEnemyTypeToAdd(eType);
				if (eType == Constants.EnemyType.kEnemyTriceratops || eType == Constants.EnemyType.kEnemyNone || ++rerolls >= maxEnemies) {
					returnValue	= null;
					isTypeAvailable	= false;	
				}
			}
			
		} while(isTypeAvailable);
		
		return returnValue;
	}
	
	Constants.EnemyType GetEnemyTypeToAdd (Constants.EnemyType oldType) {
		// The roll runs from 1 to maxEnemies, since the integer Range excludes its upper bound.
		// Bands: 1–6 HouseWive, 7–12 Punk, 13–18 Sherif, 19–22 Bear, 23–24 Wolf, 25–28 Raptor,
		// 29–30 Trex, 31–34 Triceratops, 35–38 Carnotaurus, above 38 HouseWive. With maxEnemies
		// 20, only HouseWive, Punk, Sherif and Bear can appear.
		Constants.EnemyType	returnValue = Constants.EnemyType.kEnemyNone;
		float checkTime = 0.0f;
		do {
			int rand	= UnityEngine.Random.Range(0, maxEnemies) + 1;
			returnValue	= Constants.EnemyType.kEnemyHouseWive;
			if (rand <= 6) {
				returnValue	= Constants.EnemyType.kEnemyHouseWive;
			}else if (rand <= 12 && rand >= 6) {
				returnValue	= Constants.EnemyType.kEnemyPunk;
			}else if (rand <= 18 && rand >= 12) {
				returnValue	= Constants.EnemyType.kEnemySherif;
			}else if (rand <= 22 && rand >= 18) {
				returnValue	= Constants.EnemyType.kEnemyBear;
			}else if (rand <= 24 && rand >= 22) {
				returnValue	= Constants.EnemyType.kEnemyWolf;
			}else if (rand <= 28 && rand >= 24) {
				returnValue	= Constants.EnemyType.kEnemyRaptor;
			}else if (rand <= 30 && rand >= 28) {
				returnValue	= Constants.EnemyType.kEnemyTrex;
			}else if (rand <= 34 && rand >= 30) {
				returnValue	= Constants.EnemyType.kEnemyTriceratops;
			}else if (rand <= 38 && rand >= 34) {
				returnValue	= Constants.EnemyType.kEnemyCarnotaurus;
			}	
			
			// Each reroll adds the same frame time. At 0.016 per frame, 16 rerolls pass the 0.24 s
			// limit and the method returns kEnemyNone.
			checkTime += Time.deltaTime;
			float maxReplaceTime = 0.12f;
			maxReplaceTime *= 2;
			if (checkTime > maxReplaceTime) {
				returnValue = Constants.EnemyType.kEnemyNone;
				break;
			}
		} while(returnValue == oldType);
		return returnValue;
	}
	
	void PlaceRegularEnemies() {
		// Called every 10 s after the repeat starts in Init.
		PlaceEnemies(false);
	}
	
	void PlaceEnemies (bool areInitialOnes, int maxEnemiesToPlace = -1) {
		// The cap is checked once per call, not per enemy. Without an explicit count, the group
		// holds 3 to 5 enemies.
		if (totalEnemies < maxEnemies) {
			int maxNumbers = 0;
			if (maxEnemiesToPlace == -1) {
				maxNumbers = UnityEngine.Random.Range(2, 5) + 1;	
			} else {
				maxNumbers = maxEnemiesToPlace;	
			}
			
			Vector3 [] directions	= new Vector3[maxNumbers];
			Vector2 [] addVectors	= new Vector2[maxNumbers];
			
			// The first three enemies go behind, left and right of the player with no extra
			// offset. A fourth goes right with offset (x, -z) and a fifth goes left with (-x, -z).
			directions[0]	= Vector3.back;
			directions[1]	= Vector3.left;
			directions[2]	= Vector3.right;
			
			addVectors[0]	= Vector2.zero;
			addVectors[1]	= Vector2.zero;
			addVectors[2]	= Vector2.zero;
			
			if (maxNumbers > 3) {
				directions[3]		= Vector3.right;
				Vector2 vector	= GetXAndZRandomAddValues(areInitialOnes);
				addVectors[3]	= new Vector2(vector.x, -vector.y);
			}
			if (maxNumbers > 4) {
				directions[4]		= Vector3.left;
				Vector2 vector	= GetXAndZRandomAddValues(areInitialOnes);
				addVectors[4]	= new Vector2(-vector.x, -vector.y);
			}
			
			for (int i = 0; i < maxNumbers; ++i) {
				if (Controller.GetGameType() == Constants.GameType.kGameTypeBattles) {
					// In battles, the i-th generated enemy is placed directly rather than picked
					// at random.
					AddEnemy(directions[i], areInitialOnes, addVectors[i], enemyList[i]);
				} else {
					AddEnemy(directions[i], areInitialOnes, addVectors[i], null);
				}
			}
		}
	}
	
	float GetAddValue(bool areInitialOnes) {
		// With placementDifference 50, regular placement gives 60 to 79, and initial placement
		// subtracts another 10 to 29, giving 31 to 69.
		float addValue	= placementDifference;
		addValue		+= UnityEngine.Random.Range(10, 30);
		if (areInitialOnes) {
			addValue	-= UnityEngine.Random.Range(10, 30);
		}
		return addValue;
	}
	
	Vector2 GetXAndZRandomAddValues(bool areInitialOnes) {
		// Each value is 30 to 69. For initial groups, subtracting 30 to 49 widens each to -19 to
		// 39.
		int firstRand 	= UnityEngine.Random.Range(30, 70);
		int secondRand	= UnityEngine.Random.Range(30, 70);
		if (areInitialOnes) {
			firstRand	-= UnityEngine.Random.Range(30, 50);
			secondRand	-= UnityEngine.Random.Range(30, 50);
		}
		
		return new Vector2(firstRand, secondRand);
	}
	
	void AddEnemy (Vector3 dir, bool areInitialOnes, Vector2 addVector, Enemy enemy) {
		if (enemy == null) {
			// The pooled pick may return null when no Free enemy of a rolled type is found. Then
			// nothing is placed.
			enemy	= GetEnemyToAdd();
		}
		
		// Only placed enemies are counted, as ReduceEnemies takes back only those.
		if (enemy != null) {
			AddSingleEnemy(dir, areInitialOnes, addVector, enemy);
			totalEnemies++;
		}
	}
	
	void AddSingleEnemy (Vector3 dir, bool areInitialOnes, Vector2 addVector, Enemy enemy) {
		// The distance is applied along dir in the player's local space, and the random offset is
		// then added on the world x and z axes.
		Vector3 pos	= GameController.SharedController().player.transform.TransformPoint(dir * GetAddValue(areInitialOnes));
		pos.x		+= addVector.x;
		pos.z		+= addVector.y;
		
		enemy.transform.position = pos;
		if (areInitialOnes) {
			// Initial enemies start at height 30 and fall onto the terrain.
			enemy.transform.position = new Vector3(enemy.transform.position.x, 30.0f, enemy.transform.position.z);
		}
		
		enemy.gameObject.SetActive(true);
		// Init runs after activation and positioning, as Enemy.Init expects.
		enemy.Init();
	}
	
	void AddSpecialEnemy (Constants.ExtraType extra, int extraCount, Constants.EnemyType parentType) {
		int	rand		= 0;
		Enemy parent	= null;
		bool hasParentOnly	= false;
	
		// Chooses one of three formations: 0–4 behind, 5–9 left, 10–14 right.
		int randomBehavior 	= UnityEngine.Random.Range(0, 15);

		Vector3 childLeft	= Vector3.zero;
		Vector3 childLeftUp	= Vector3.zero;
		Vector3 childRight	= Vector3.zero;
		Vector3 childRightUp= Vector3.zero;
		
		float addValue	= 0.04f;
		
		if (randomBehavior < 5) {
			// Backwards Child Position Vectors
			childLeft		= new Vector3(-addValue, 0.0f, -1);
			childLeftUp		= new Vector3(0.0f, 0.0f, -1.0f);
			childRight		= new Vector3(addValue, 0.0f, -1);
			childRightUp	= new Vector3(addValue * 1.5f, 0.0f, -1);
		} else if (randomBehavior < 10) {
			// Left Child Position Vectors
			childLeft		= new Vector3(-1.0f, 0.0f, -addValue);
			childLeftUp		= new Vector3(-1.0f, 0.0f, 0.0f);
			childRight		= new Vector3(-1.0f, 0.0f, addValue);
			childRightUp	= new Vector3(-1.0f, 0.0f, addValue * 1.5f);
		} else if (randomBehavior < 15) {
			// Right Child Position Vectors
			childLeft		= new Vector3(1.0f, 0.0f, -addValue);
			childLeftUp		= new Vector3(1.0f, 0.0f, 0.0f);
			childRight		= new Vector3(1.0f, 0.0f, addValue);
			childRightUp	= new Vector3(1.0f, 0.0f, addValue * 1.5f);	
		}
		// The local offsets are scaled by the regular placement distance plus 30. With 90, the
		// rear-left offset is (-3.6, 0, -90) in player space.
		float addVal	= GetAddValue(false);
		addVal			+= 30.0f;
		
		// All four positions share the same random x and z shift, so the formation keeps its
		// shape.
		Vector2 xAndZ	= GetXAndZRandomAddValues(false);
		
		Vector3	positionChildLeft		= GameController.SharedController().player.transform.TransformPoint(childLeft * addVal);
		Vector3	positionChildLeftUp		= GameController.SharedController().player.transform.TransformPoint(childLeftUp * addVal);
		Vector3 positionChildRight		= GameController.SharedController().player.transform.TransformPoint(childRight * addVal);
		Vector3 positionChildRightUp	= GameController.SharedController().player.transform.TransformPoint(childRightUp * addVal);
		
		positionChildLeft.x				+= xAndZ.x;
		positionChildLeft.z				+= xAndZ.y;
		
		positionChildLeftUp.x			+= xAndZ.x;
		positionChildLeftUp.z			+= xAndZ.y;
		
		positionChildRight.x			+= xAndZ.x;
		positionChildRight.z			+= xAndZ.y;
		
		positionChildRightUp.x			+= xAndZ.x;
		positionChildRightUp.z			+= xAndZ.y;
		
		AddSpecialEnemy(enemies[rand], positionChildLeft);
		AddSpecialEnemy(parent, positionChildLeftUp);
		AddSpecialEnemy(enemies[rand], positionChildRight );
		
		if (hasParentOnly) {
			AddSpecialEnemy(enemies[rand], positionChildRightUp);
		}
	}
	
	void AddSpecialEnemy (Enemy prefab, Vector3 pos) {
		// Makes a new instance rather than taking one from the pool. Adding it to enemyList lets
		// GetEnemyToAdd and ReduceEnemies find it.
		Enemy enemy = (Enemy)Instantiate(prefab);
		enemy.Reset();
		enemy.transform.position	= pos;
		enemy.gameObject.SetActive(true);
		enemyList.Add(enemy);
		enemy.transform.parent		= enemyPool;
		enemy.Init();
	}
	
	public void Init (Constants.ExtraType extra, int extraCount, Constants.EnemyType parentType) {
		// Resets the counters and list, so any earlier pooled enemies are no longer tracked.
		enemyPool.transform.parent = transform.root.parent;
		maxEnemies	= maxTriceratops + maxRaptor + maxHouseWives + maxPunks + maxSherifs + maxCarnotaurus + maxBear + maxWolf + maxTrex;
		totalEnemies	= 0;
		enemyList	= new List<Enemy>();
		if (Controller.GetGameType() != Constants.GameType.kGameTypeBattles) {
			if (extra == Constants.ExtraType.kExtraTrexMate) {
				// Changes the shared prefab array, so the replacement lasts for later Init calls.
				enemies[8] = trexMate;	
			}
			
			GenerateAllEnemies();
			PlaceEnemies(true);
			// Regular groups follow every 10 s until StopGeneration or destruction.
			InvokeRepeating("PlaceRegularEnemies", 10.0f, 10.0f);
		} else {
			placementDifference -= 20.0f;
			Constants.EnemyType type = Controller.GetBattleType();
			// The type-to-index mapping follows GenerateAllEnemies. Types not listed fall back to
			// index 0.
			int enemyIndex	= 0;
			switch (type) {
			case Constants.EnemyType.kEnemyBear:
				enemyIndex	= 6;
				break;
			case Constants.EnemyType.kEnemyRaptor:
				enemyIndex	= 1;
				break;
			case Constants.EnemyType.kEnemyWolf:
				enemyIndex	= 7;
				break;
			case Constants.EnemyType.kEnemyTriceratops:
				enemyIndex	= 0;
				break;
			case Constants.EnemyType.kEnemyCarnotaurus:
				enemyIndex	= 5;
				break;
			case Constants.EnemyType.kEnemyTrex:
				enemyIndex	= 8;
				break;
			}
			int count = Controller.battleEnemyCount;
			GenerateEnemies(enemyIndex, count);
			// Every battle enemy is placed in one call, and no repeat follows.
			PlaceEnemies(true, count);
		}
	}
	
	/// <summary>
	/// Pooled enemies are Reset back to Free for reuse, while extra enemies leave the list and the
	/// scene.
	/// </summary>
	public void ReduceEnemies (Enemy enemy) {
		// Frees room under maxEnemies for the next PlaceEnemies call.
		totalEnemies--;
		if (enemy.extra == Constants.ExtraType.kExtraNone) {
			enemy.Reset();
		} else {
			// Only enemies still in the list are removed and destroyed.
			if (enemyList.Contains(enemy)) {
				enemyList.Remove(enemy);
				Destroy(enemy.gameObject);
			}
		}
	}
	
	public void StopGeneration () {
		// Cancels every Invoke on this component, which includes the PlaceRegularEnemies repeat.
		CancelInvoke();	
	}
}
