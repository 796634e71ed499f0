/*
 * Drops bonus boxes at random spawn points on a timer, from the level's start. A coroutine waits a
 * random number of seconds from the balance data and then spawns one box. Each spawn starts the
 * next wait, so only one chain of spawns runs at a time. Each box is wired back to the spawner so
 * it can ask for a countdown slider and can free its point when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Random = UnityEngine.Random;

public class BonusSpawner : MonoBehaviour                                                                           //нужно инициализировать при старте уровня
{
    [SerializeField] private Transform[] SpawnPoints;
    [SerializeField] private RectTransform SlidersGrid;
    [SerializeField] private GameObject DropBox;
    [SerializeField] private GameObject DropSliderPrefab;
    [SerializeField] private Sprite[] EffectSprites;

    /// <summary>
    /// True marks a point that already holds a box.
    /// </summary>
    private bool[] emptyPoints;

    private int timeFrom;
    private int timeTo;

    private void Awake()
    {
		// No bonuses are spawned in the tutorial or in tournaments; emptyPoints stays null and no
		// coroutine starts.
		if (GlobalStats.IsTutorEnabled || TournamentController.isTournament)
			return;

        timeFrom = BalanceJsonParser.DropBonuses.SpawnTime.Min;
        timeTo = BalanceJsonParser.DropBonuses.SpawnTime.Max;

        emptyPoints = new bool[SpawnPoints.Length];
        StartCoroutine(SpawnBonusCoroutine());   
    }

    private IEnumerator SpawnBonusCoroutine()
    {
        // The integer Random.Range excludes the upper bound: with Min 10 and Max 20 the wait is 10
        // to 19 seconds, and with Min equal to Max it is Min.
        yield return new WaitForSeconds(Random.Range(timeFrom, timeTo));
        SpawnBonus();
    }

    private Slider SpawnSlider(BaseDrop _drop)
    {
        Sprite _sprite = null;
        // Only timed effects map to a sprite; HealArmor, HealHP and Money get none and receive no
        // slider.
        if(_drop is AttackSpeedDecrease)                                    _sprite = EffectSprites[0];
        else if (_drop is AttackSpeedIncrease)                              _sprite = EffectSprites[1];
        else if (_drop is ControlsInversion)                                _sprite = EffectSprites[2];
        else if (_drop is DamageDecrease)                                   _sprite = EffectSprites[3];
        else if (_drop is DamageIncrease)                                   _sprite = EffectSprites[4];
        else if (_drop is MoveSpeedDecrease)                                _sprite = EffectSprites[5];
        else if (_drop is MoveSpeedIncrease)                                _sprite = EffectSprites[6];
        else if (_drop is ShieldDecrease)                                   _sprite = EffectSprites[7];
        else if (_drop is ShieldIncrese)                                    _sprite = EffectSprites[8];

        if (_sprite != null)
        {
            var _slider = Instantiate(DropSliderPrefab, SlidersGrid);
            // The prefab's first child must carry the Image that shows the effect icon.
            _slider.transform.GetChild(0).GetComponent<Image>().sprite = _sprite;
            return _slider.GetComponent<Slider>();
        }

        return null;
    }

    private void SpawnBonus()
    {
        var _randomPoint = Random.Range(0, SpawnPoints.Length);

        // On a free point it places a box, subscribes to its callbacks, marks the point taken and
        // starts the next wait.
        if (!emptyPoints[_randomPoint])
        {
            var _box = Instantiate(DropBox, SpawnPoints[_randomPoint]);
            var abon = _box.GetComponent<ArmorBonus>();
            abon.SpawnPointNum = _randomPoint;
            abon.BoxDestroyed += CleanSpawnPoint;
            abon.BonusEnabled += SpawnSlider;
            emptyPoints[_randomPoint] = true;
            StartCoroutine(SpawnBonusCoroutine());
        }
        else
        {
            // When point 0 is taken, an occupied roll waits one more cycle; otherwise it rolls
            // again at once until it finds a free point.
            if (emptyPoints.Length > 0 && emptyPoints[0])
            {
                StartCoroutine(SpawnBonusCoroutine());
                return;
            }
            SpawnBonus();
        }
    }
    
    private void CleanSpawnPoint(int num) => emptyPoints[num] = false;
}
