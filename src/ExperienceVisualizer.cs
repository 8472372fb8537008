/*
 * Turns the stored experience total into a level using a cumulative table built at startup. It
 * shows the level number, rank sprite, progress slider and text, plus a temporary "+N" popup when
 * experience grows. Static methods go through a scene instance that is found on first use; that
 * lookup runs FindComponents, which builds the table and sets maxExperience before any level is
 * computed. Experience is capped at the last table entry. A level change raises a notification,
 * updates the local score counter's rank and, for local data, starts a cloud sync.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ExperienceVisualizer : MonoBehaviour {
  
  public Sprite[] rankSprites;

  public Image rankImage;
  public Slider expSlider;

  public Text xpText;
  public Text levelText;
  public Text expBonusText;
  
  public Color flashEfectColor;


  
  int currentExperince;
  /// <summary>
  /// Static total needed for the top level; it is set from the last table entry in FindComponents.
  /// </summary>
  public static int maxExperience;
  float bonusExperiance;
  
  float currentLevelExperinceStart;
  float currentLevelExperinceEnd;
  float currentLevelExperinceCount;
  
  float effectShowTime;
  float effectMaxShowTime = 2f;
  float bonusAccumulated;
  
  /// <summary>
  /// Stays at -1 until FindComponents reads the stored experience.
  /// </summary>
  int currentLevel = -1;
  public static ExperienceVisualizer _instance;
  int newLevel;
  
  
  bool componentsFound;
  bool effectCorRunning;
  
  Coroutine expEffectCoroutine;
  GameObject expEffectGameObject;
  Animator expEffectAnimator;
  
  [SerializeField]
  List<int> levelsTable = new List<int>();
  
  int maxLevel = 40;
  
  int firstLevelExpCount = 3000;
  float levelRiseSpeed = 1.1f;

    
  
  
  void Start() {
    // The instance getter may already have run FindComponents, and the flag keeps it from running
    // a second time.
    if (!componentsFound)
      FindComponents ();
  }
  
  
  void FindComponents() {
    
    GenerateExpTable (maxLevel);
    
    if (expBonusText != null) {
      expEffectGameObject = expBonusText.transform.parent.gameObject;
      expEffectGameObject.SetActive(false);
      expEffectAnimator = expEffectGameObject.GetComponent<Animator>();
    }
    
    // The last cumulative entry is the most experience that counts; larger stored totals are cut
    // down to it.
    maxExperience = levelsTable [maxLevel - 1];
    currentExperince = CurrencyExpManager.GetExperienceCount ();
    currentExperince = (currentExperince > maxExperience) ? maxExperience : currentExperince;
    
    currentLevel = GetLevelInstance ();
    
    UpdateVisualisation (true);
    
    componentsFound = true;
  }
  
  //*****************
void GenerateExpTable(int _levelCap) {
    
    levelsTable.Clear ();
    
    int levelSum = 0;
    float levelCount = 0;
    
    for (int i = 0; i < _levelCap; i++) {
      // Each level needs 1.1 times the one before and the table keeps running sums: 3000, then
      // 3300 more (6300), then about 3630 more (about 9930). The per-level amount stays a float,
      // and only the amount added to the sum is truncated.
      levelCount = (i == 0) ? firstLevelExpCount : levelCount * levelRiseSpeed;
      levelSum += (int)levelCount;
      levelsTable.Add (levelSum);
    }
  }
  
  
  
  
  
  
  Sprite GetLevelSpriteInstance(int _level) {
    // Levels beyond the sprite array reuse the last sprite.
    if (rankSprites.Length > _level)
      return rankSprites [_level];
    
    return rankSprites[rankSprites.Length - 1];
  }
  
  int GetLevelInstance() {
    int currentExp = CurrencyExpManager.GetExperienceCount ();
    currentExp = (currentExp > maxExperience) ? maxExperience : currentExp;
    
    for (int i = 0; i < levelsTable.Count; i++) {
      // Returns the zero-based index of the first entry above the experience: 4000 is below 6300
      // but not below 3000, so the level is 1. At the cap the experience equals the last entry, no
      // entry is above it, and the top index is returned.
      if (currentExp < levelsTable[i])
        return i;
    }
    
    return maxLevel - 1;
  }
  
  
  float GetLevelFloatInstance() {
    int currentExp = CurrencyExpManager.GetExperienceCount ();
    currentExp = (currentExp > maxExperience) ? maxExperience : currentExp;
    
    int expFloor, expCeil;
    for (int i = 0; i < levelsTable.Count; i++) {
      if (currentExp < levelsTable[i]) {
        expCeil = levelsTable[i];
        expFloor = 
          (i > 0) ?
          levelsTable[i - 1] : 0;
        
        // The fraction of the current level is rounded to three decimals and added to the index:
        // 4000 gives (4000 - 3000) / 3300 = 0.303, so the result is 1.303.
        float levelFloat = ((float)currentExp - expFloor) / ((float)expCeil - expFloor);
        levelFloat = Mathf.Round(levelFloat * 1000) / 1000f;
        levelFloat = i + levelFloat;
        return levelFloat;
      }
    }
    
    // At the cap, as GetLevelInstance, the top level.
    return maxLevel - 1;
  }
  
  int GetExpCountInstance(float _levProp) {
    // This is the inverse of GetLevelFloatInstance: 1.5 gives 3000 + (int)(3300 * 0.5) = 4650. The
    // bounds go into the instance fields that UpdateVisualisation also reads for its text, not
    // into locals.
    _levProp = Mathf.Clamp (_levProp, 0, maxLevel - 1);
    int currentLevel = Mathf.FloorToInt (_levProp);
    float levProp = _levProp - currentLevel;
    
    currentLevelExperinceStart = ((currentLevel) > 0) ? levelsTable[currentLevel - 1] : 0;
    currentLevelExperinceEnd = levelsTable[currentLevel];

    int deltaExp = (int)((currentLevelExperinceEnd - currentLevelExperinceStart) * levProp);

        return (int)currentLevelExperinceStart + deltaExp;
  }
  
  

void UpdateExperienceVisualisationInstance(int _currentExperience, bool _localData = true) {
    // The bonus is worked out before the cap, and only a positive difference shows the popup.
    bonusExperiance = _currentExperience - currentExperince;
    currentExperince = _currentExperience;
    currentExperince = (currentExperince > maxExperience) ? maxExperience : currentExperince;

    newLevel = GetLevelInstance ();
    if (newLevel != currentLevel) {

      currentLevel = newLevel;

      UpdateVisualisation (true, bonusExperiance);


      // Levels are stored from zero and shown from one.
      NotificationsManager.ShowNotification (NotificationsManager.NotificationType.NewLevel, (currentLevel + 1).ToString ());


      if(PlayerSpawner.myScoreCounter != null) {
        PlayerSpawner.myScoreCounter.playerRank = currentLevel;
      }

      // The cloud sync runs only when the new total comes from local data.
      if(_localData)
        GooglePGSHelper.CloudSynchronise();
      
    } else
      UpdateVisualisation (false, bonusExperiance);
    
  }
  
  
  void UpdateVisualisation(bool _updateLevel, float _bonus = 0) {
    
    if (_updateLevel) {
      
      // Level 0 starts at zero experience; any other level starts at the previous cumulative
      // entry.
      currentLevelExperinceStart =((currentLevel) > 0) ? levelsTable[currentLevel - 1] : 0;

            Debug.Log("currentLevel " + currentLevel);

            currentLevelExperinceEnd = levelsTable[currentLevel];
      currentLevelExperinceCount = currentLevelExperinceEnd - currentLevelExperinceStart;
      
      if (expSlider != null) {
        expSlider.minValue = currentLevelExperinceStart;
        expSlider.maxValue = currentLevelExperinceEnd;
      }
      
      if(levelText != null)
        levelText.text = (currentLevel + 1).ToString ();
      
      if (rankImage != null)
        rankImage.sprite = GetLevelSpriteInstance(currentLevel);
    }
    
    
    if (xpText != null)
      xpText.text = ((int)(currentExperince - currentLevelExperinceStart)).ToString() + "/"
        + (int)currentLevelExperinceCount;
    
    if (expSlider != null)
      expSlider.value = currentExperince;
    
    if (_bonus > 0) {
      
      // While the popup is showing, a new bonus resets its two-second timer so it stays open, and
      // the shown number is replaced by the accumulated sum.
      if (effectCorRunning) {
        effectShowTime = 0;
        
        bonusAccumulated += _bonus;
        if(expBonusText != null)
          expBonusText.text = "+" + ((int)bonusAccumulated).ToString ();
        
        
      }else if (expBonusText != null) {
        bonusAccumulated = 0;
        expEffectCoroutine = StartCoroutine(ExpVisCoroutine(_bonus));
      }
      
      
      if (expEffectAnimator != null) {
        // The popup animation restarts from its first frame on every bonus.
        expEffectAnimator.Play("PopUpSh", 0, 0f);
      }
    }
  }
  
  protected IEnumerator ExpVisCoroutine(float _bonus) {
    effectCorRunning = true;
    
    expEffectGameObject.SetActive (true);
    expBonusText.text = "+" + ((int)_bonus).ToString ();
    
    effectShowTime = 0;
    while(effectShowTime < effectMaxShowTime) {
      effectShowTime += Time.deltaTime;
      yield return null;
    }
    
    expEffectGameObject.SetActive (false);
    effectCorRunning = false;
  }
  
  void Disable() {
    if(expEffectCoroutine != null) {
      StopAllCoroutines();
    }
  }

  //=========================================================
  public static void UpdateExperienceVisualisation(int _expCount, bool _localData = true) {
    instance.UpdateExperienceVisualisationInstance(_expCount, _localData);
  }

  public static Sprite GetLevelSprite(int _level) {
    return instance.GetLevelSpriteInstance (_level);
  }

  public static int GetLevel() {
    return instance.GetLevelInstance ();
  }

  public static float GetLevelFloat() {
    return instance.GetLevelFloatInstance ();
  }

  public static int GetExpCount(float _levProp) {
    return instance.GetExpCountInstance(_levProp);
  }

  //=========================================================
  public static ExperienceVisualizer instance {
    get {
      if (_instance == null) {
        // Found lazily on first static access; FindComponents is run here so the table exists
        // before the call that triggered the lookup.
        _instance = (ExperienceVisualizer)FindObjectOfType(typeof(ExperienceVisualizer));    
        _instance.FindComponents();
      }
      
      return _instance;
    }
  }
  
  
  //----------------------------
  
}
