/*
 * Builds and recycles the stack of levels the player climbs. Init clones each prototype found
 * under the Levels object, stacks the clones one interLevelGap apart and numbers them. It also
 * seeds power-ups and keeps long runs of levels from having no enemies. During play, SetNextLevel
 * moves the lowest batch of levels to the top once the camera has risen far enough, so the list
 * stays ordered from bottom to top. Other scripts use the list to find the level next to a
 * transform. HideEnemies and ShowEnemies temporarily hide the active enemies and bring them back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelManager : Singleton<LevelManager> {
   tk2dCamera camera;
   GameObject invulnerabilityPrototype;
   GameObject burgerPrototype;

   private bool initialized = false;

   private int _levelId = -1;
   public int levelId {
      get {
         return _levelId;
      }
      private set {
         _levelId = value;
      }
   }

   public List<Level> levels = new List<Level>();
   private List<Level> prototypes = new List<Level>();
   
   private Transform rootLevelTransform;

   private List<GameObject> lockedEnemies = new List<GameObject>();
   
   
   /// <summary>
   /// Counts levels since the last invulnerability power-up. A new one needs this to be at least
   /// 10, and spawning one resets it to 0.
   /// </summary>
   [SerializeField]
   private int shieldlessLevelsCount;

   /// <summary>
   /// Levels must exist before they are placed. Ids are assigned before the spawn step reads them
   /// through GetId.
   /// </summary>
   public void Init() {
      if (initialized) {
         return;
      }
      
      camera = GameObject.Find("/tk2dCamera").GetComponent<tk2dCamera>();
      invulnerabilityPrototype = GameObject.Find("/PowerUps/Invulnerability");
      burgerPrototype = GameObject.Find("/PowerUps/burger");

      InitPrototypes();
      GenerateLevels(prototypes);
      PlaceLevels();
      ValidateLevelIDs();
      ShowPrototypes(false);
      InitEnemyControllers();
      
      InitialSpawnObjects();
      ValidateEnemies(levels);

      initialized = true;
   }

	// Update is called once per frame
	void Update () {
      

	}

   private void InitEnemyControllers() {
      EnemyController ec = null;
      for (int i = 0; i < levels.Count; i++)
      {
         ec = levels[i].transform.FindChild("EnemyController").GetComponent<EnemyController>();
         ec.Init();
      }
   }

   private void InitPrototypes() {
      rootLevelTransform = GameObject.Find("/Levels").transform;
      
      // Places the Levels root half the first child's sprite height above the world point at 10%
      // of the screen height.
      Vector2 bottomCenterLocation = Camera.main.ViewportToWorldPoint(new Vector2(0.5f, 0.1f)); // knight's point            
      float levelHeight = rootLevelTransform.GetChild(0).GetComponent<tk2dSprite>().GetBounds().size.y / 2.0f;
      
      rootLevelTransform.position = new Vector3(bottomCenterLocation.x, bottomCenterLocation.y + levelHeight, rootLevelTransform.position.z);
      
      // Only children that carry a Level component become prototypes, each added once.
      for (int i = 0; i < rootLevelTransform.childCount; i++) {
         Level level = rootLevelTransform.GetChild(i).GetComponent<Level>();
         if (level != null) {
            if (!prototypes.Contains(level)) {
               prototypes.Add(level);
            }
         }
      }
   }

   /// <summary>
   /// Clones every prototype levelsOfType times, in prototype order. buffer holds the last two
   /// decoration indexes picked for the current prototype, so each clone avoids both of them.
   /// Example: after picks 1 and 3, the third clone may not use 1 or 3.
   /// </summary>
   private void GenerateLevels(List<Level> prototypeList) {
      List<int> buffer = new List<int>();
      
      int count = Singleton<GameSettings>.Instance.levelsOfType;
      
      for (int index = 0; index < prototypes.Count; index++) {
         buffer.Clear();
         for (int i = 0; i < count; i++) {
            Level layer = Instantiate(prototypes[index]);
            
            layer.enemyController.gameObject.SetActive(true);
            
            buffer.Add(layer.ShowRandomDecorations(buffer));
            if (layer.GetComponent<FlipperHorizontal>() != null) {
               layer.GetComponent<FlipperHorizontal>().RandomFlip();
            }

            levels.Add(layer);
            
            if (buffer.Count > 2) {
               buffer.RemoveAt(0);
            }
            
         }
      }
   }

   /// <summary>
   /// Clone i goes i gaps above the Levels root, so list order matches height order from the bottom
   /// up.
   /// </summary>
   private void PlaceLevels() {
      Vector3 levelsParentPos = GameObject.Find("/Levels").transform.position;
      for (int i = 0; i < levels.Count; i++) {
         levels[i].transform.position = levelsParentPos;
         levels[i].transform.position += new Vector3(0.0f, i * Singleton<GameSettings>.Instance.interLevelGap, 0.0f);
      }
   }
   
   /// <summary>
   /// Renumbers the levels 0, 1, 2 and so on in list order, and shows each number with two digits,
   /// e.g. 7 as "07".
   /// </summary>
   private void ValidateLevelIDs() {
      for (int i = 0; i < levels.Count; i++) {
         if (levels[i].id != i) {
            levels[i].id = i;
         }
         levels[i].transform.FindChild("Canvas/Text").GetComponent<Text>().text = levels[i].id.ToString("00");
      }
   }

   private void ShowPrototypes(bool show) {
      for (int i = 0; i < prototypes.Count; i++) {
         prototypes[i].gameObject.SetActive(show);
      }
   }
   
   

   /// <summary>
   /// Each level tries invulnerability first: it needs a chance roll, at least 10 levels since the
   /// last one, and an id above the settings minimum. A burger is tried only when the roll or the
   /// counter check fails. It uses a fresh roll, needs an empty power-up list and needs an id above
   /// its own minimum. If the roll and counter pass but the id check fails, nothing spawns.
   /// </summary>
   private void InitialSpawnObjects() {
      if (invulnerabilityPrototype != null) {
         for (int i = 0; i < levels.Count; i++) {
            shieldlessLevelsCount++;
            
            if (Random.value < Singleton<GameSettings>.Instance.invulnerabilitySpawnProbability && shieldlessLevelsCount >= 10) {
               if (levels[i].GetId() > Singleton<GameSettings>.Instance.minLevelInvulnerabilityToSpawn) {
                  shieldlessLevelsCount = 0;
                  GameObject go = GameObject.Instantiate(invulnerabilityPrototype);
                  go.transform.SetParent(levels[i].transform);
                  float levelX = levels[i].GetRandomPowerUpX();
                  float powerupY = Singleton<GameSettings>.Instance.invulnerabilitySpawnHeight;
                  // The x comes from the level's power-up band in settings; the local height comes
                  // from the settings.
                  go.transform.localPosition = new Vector3(levelX, powerupY, -400f);
                  levels[i].powerups.Add(go);
               }
            }
            else if (Random.value < Singleton<GameSettings>.Instance.burgerSpawnProbability && levels[i].powerups.Count == 0) {
               if (levels[i].GetId() > Singleton<GameSettings>.Instance.minLevelBurgerToSpawn) {
                  GameObject go = GameObject.Instantiate(burgerPrototype);
                  go.transform.SetParent(levels[i].transform);
                  float levelX = levels[i].GetRandomPowerUpX();
                  float powerupY = Singleton<GameSettings>.Instance.burgerSpawnHeight;
                  go.transform.localPosition = new Vector3(levelX, powerupY, -400f);
                  levels[i].powerups.Add(go);
               }
            }
         }
      }
   }

   /// <summary>
   /// Runtime version for one recycled level. The counter is checked after the roll, so a passing
   /// roll with a counter below 10 spawns nothing. Burgers here have no minimum id. The caller has
   /// already cleared the level's power-ups.
   /// </summary>
   private void SpawnSingleObject(Level lvl) {
      shieldlessLevelsCount++;
      
      if (Random.value < Singleton<GameSettings>.Instance.invulnerabilitySpawnProbability) {
         if (shieldlessLevelsCount >= 10 && lvl.GetId() > Singleton<GameSettings>.Instance.minLevelInvulnerabilityToSpawn) {
            GameObject go = GameObject.Instantiate(invulnerabilityPrototype);
            shieldlessLevelsCount = 0;
            go.transform.SetParent(lvl.transform);
            float levelX = lvl.GetRandomPowerUpX();
            float powerupY = Singleton<GameSettings>.Instance.invulnerabilitySpawnHeight;
            go.transform.localPosition = new Vector3(levelX, powerupY, -400f);
            lvl.powerups.Add(go);
         }
      }
      else if (Random.value < Singleton<GameSettings>.Instance.burgerSpawnProbability) {
         GameObject go = GameObject.Instantiate(burgerPrototype);
         go.transform.SetParent(lvl.transform);
         float levelX = lvl.GetRandomPowerUpX();
         float powerupY = Singleton<GameSettings>.Instance.burgerSpawnHeight;
         go.transform.localPosition = new Vector3(levelX, powerupY, -400f);
         lvl.powerups.Add(go);
      }
   }

   /// <summary>
   /// Walks the given levels in order and counts consecutive levels with no active child under
   /// EnemyController. When that run exceeds emptyLevelsInARowLimit, the current level gets a
   /// forced enemy and the count restarts. Example: with a limit of 2, the third empty level in a
   /// row gets one.
   /// </summary>
   private void ValidateEnemies(List<Level> levelsToValidate) {
      List<EnemyController> validatedEnemyControllers = new List<EnemyController>();
      for (int i = 0; i < levelsToValidate.Count; i++) {
         validatedEnemyControllers.Add(levelsToValidate[i].transform.FindChild("EnemyController").GetComponent<EnemyController>());
      }

      int emptyLevelsCount = 0;

      for (int i = 0; i < validatedEnemyControllers.Count; i++) {
         int enemySpawned = 0;
         for (int j = 0; j < validatedEnemyControllers[i].transform.childCount; j++) {
            if (validatedEnemyControllers[i].transform.GetChild(j).gameObject.activeSelf) {
               enemySpawned++;
               emptyLevelsCount = 0;
            }
         }
         if (enemySpawned == 0) {
            emptyLevelsCount++;
         }
         if (emptyLevelsCount > Singleton<GameSettings>.Instance.emptyLevelsInARowLimit) {
            emptyLevelsCount = 0;
            validatedEnemyControllers[i].ForceSpawnEnemy();
         }
      }
   }

   /// <summary>
   /// Returns the first level in list order whose y is at or below the transform and less than one
   /// gap away. If none matches, it logs an error and returns null.
   /// </summary>
   public Level GetLevelBelow(Transform tr) {
      Level level = null;
      for (int i = 0; i < levels.Count; i++) {
         if (tr.position.y >= levels[i].transform.position.y) {
            if (tr.position.y - levels[i].transform.position.y < Singleton<GameSettings>.Instance.interLevelGap) {
               level = levels[i];
               break;
            }
         }
      }
      if (level == null) {
         Debug.LogError("level below " + tr.position + " not found!");         
      }
      return level;
   }

   /// <summary>
   /// Like GetLevelBelow, but for a level strictly above. The 0.001 tolerance lets a level exactly
   /// one gap higher still match.
   /// </summary>
   public Level GetLevelAbove(Transform tr) {
      Level level = null;
      for (int i = 0; i < levels.Count; i++) {
         if (tr.position.y < levels[i].transform.position.y) {
            if (levels[i].transform.position.y - tr.position.y <= Singleton<GameSettings>.Instance.interLevelGap + 0.001f) {
               level = levels[i];
               break;
            }
         }
      }
      if (level == null) {
         Debug.LogError("level above " + tr.position + " not found!");         
      }
      return level;
   }

   /// <summary>
   /// Starts from levels[0] and switches to a candidate inside the camera's vertical view when the
   /// current pick is lower than the view or higher than the candidate. If the final pick is still
   /// outside the view, it logs an error and returns that position anyway. An empty list fails on
   /// levels[0].
   /// </summary>
   public Vector3 GetLowestLevelPosition() {
      Level lowest = levels[0];

      float cameraBottom = Camera.main.ViewportToWorldPoint(new Vector2(0.5f, 0)).y;
      float cameraTop = Camera.main.ViewportToWorldPoint(new Vector2(0.5f, 1)).y;

      for (int i = 1; i < levels.Count; i++) {
         if (lowest.transform.position.y > levels[i].transform.position.y || lowest.transform.position.y < cameraBottom) {
            if (levels[i].transform.position.y >= cameraBottom) {
               if (levels[i].transform.position.y <= cameraTop) {
                  lowest = levels[i];
               }
            }
         }
      }

      if (lowest.transform.position.y < cameraBottom || lowest.transform.position.y > cameraTop) {
         Debug.LogError("incorrect level position");
      }
      return lowest.transform.position;
   }

   /// <summary>
   /// Runs once the camera is more than nextLevelDelta above the top level of the lowest batch
   /// (index levelsOfType-1). Each pass takes levels[0] and gives it the id after the current top
   /// level. It moves the level one gap above the top, toggles its enemy controller off and on,
   /// replaces its power-ups and appends it to the list. Example: with levelsOfType 3 and a top id
   /// of 29, the moved levels get 30, 31 and 32. The two previous top levels are validated too, so
   /// an empty run that crosses the seam is counted.
   /// </summary>
   public void SetNextLevel() {
      if (camera.transform.position.y - levels[Singleton<GameSettings>.Instance.levelsOfType-1].transform.position.y > Singleton<GameSettings>.Instance.nextLevelDelta) {
         List<int> buffer = new List<int>();
         List<Level> levelsToValidateEnemies = new List<Level>();
         levelsToValidateEnemies.Add(levels[levels.Count-2]);
         levelsToValidateEnemies.Add(levels[levels.Count-1]);
         for (int i = 0; i < Singleton<GameSettings>.Instance.levelsOfType; i++) {
            Level lastLevel = levels[levels.Count - 1];
            Vector3 lastLevelPosition = lastLevel.transform.position;
            Vector3 newPosition = new Vector3(lastLevelPosition.x, lastLevelPosition.y + Singleton<GameSettings>.Instance.interLevelGap, lastLevelPosition.z);
            int newId = lastLevel.id + 1;
            
            levels[0].id = newId;
            levels[0].transform.FindChild("Canvas/Text").GetComponent<Text>().text = newId.ToString("00");
            levels[0].enemyController.gameObject.SetActive(false);
            levels[0].enemyController.gameObject.SetActive(true);
            levels[0].transform.position = newPosition;
            for (int j = 0; j < levels[0].powerups.Count; j++) {
               Destroy(levels[0].powerups[j].gameObject);
            }
            levels[0].powerups.Clear();
            SpawnSingleObject(levels[0]);

            Level buf = levels[0];
            levels.Remove(buf);
            levels.Add(buf);
            buffer.Add(buf.ShowRandomDecorations(buffer));
            if (buf.GetComponent<FlipperHorizontal>() != null) {
               buf.GetComponent<FlipperHorizontal>().RandomFlip();
            }
            levelsToValidateEnemies.Add(buf);
         }ValidateEnemies(levelsToValidateEnemies);
      }
   }
   
   /// <summary>
   /// Deactivates every enemy but records only those that were active, without duplicates, so
   /// ShowEnemies brings back exactly those.
   /// </summary>
   public void HideEnemies() {
      for (int i = 0; i < levels.Count; i++) {
         Transform ecTr = levels[i].transform.FindChild("EnemyController");
         for (int j = 0; j < ecTr.childCount; j++) {
            Transform enemyTr = ecTr.GetChild(j);
            if (enemyTr.gameObject.activeSelf) {
               if (!lockedEnemies.Contains(enemyTr.gameObject)) {
                  lockedEnemies.Add(enemyTr.gameObject);
               }
            }
            enemyTr.gameObject.SetActive(false);
         }
      }
   }
   
   public void ShowEnemies() {
      for (int i = 0; i < lockedEnemies.Count; i++) {
         lockedEnemies[i].SetActive(true);
      }
      // Emptying the list lets the next HideEnemies start a fresh set.
      lockedEnemies.Clear();
   }
}
