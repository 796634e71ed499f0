/*
 * Tracks the hit points of either a detachable armor piece or a whole vehicle body, reading the
 * maximum from a JSON config and reacting to damage with particles, sounds and three visual damage
 * stages. Other scripts call TakeDamage, which lowers CurHp, picks a stage using the 70% and 40%
 * thresholds, and either destroys an armor piece at zero or, for a body at 10 HP or below, marks
 * its BotControl dead or reports a loss for the player. For enemy bodies, Start creates a
 * screen-space health slider. CheckDistance repeats every 0.3 s to measure distance and pick a
 * scale, and Update places and fills the slider. FixedUpdate counts down the fire timer and the
 * particle cooldown that TakeDamage reads.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using SimpleJSON;

using UnityEngine.UI;


public class ArmorBeh : MonoBehaviour {
    public enum enArmorType
    {
        normal,body
    }

    public enArmorType ArmorType = enArmorType.normal;
    /// <summary>
    /// For the normal type, these are the stage objects: index 0 is shown at 70% HP or more, 1
    /// between 40% and 70%, and 2 below 40%. A non-empty array must hold at least three entries,
    /// because indices 0 to 2 are always touched.
    /// </summary>
    public GameObject[] Armor;// Броня
    public float CurHp;

    public float MaxHp;

    public GameObject ChangeParticles;
    public GameObject ChangeParticlesLow;
    public GameObject DestroyPart;//Разрушенные детали
    public GameObject DestroyParts;//Частицы взрыва при попадании
    public GameObject DestroyPartsLow;//Частицы взрыва при попадании
    /// <summary>
    /// Start sets these from MaxHp, so with MaxHp 200 the thresholds are 140 and 80.
    /// </summary>
    private float maxQ;//70%
    private float medQ;//40%
    
    //Огонь
    public ParticleSystem[] BodyParticles;
    public BotControl BotController;
    public float maxFireTime;
    /// <summary>
    /// While StartFire is true, FixedUpdate lowers this value. Once it is no longer positive, the
    /// object takes one 10-point hit, fire particle 3 stops and StartFire is cleared.
    /// </summary>
    public float curFireTime;
    public bool StartFire = false;

    /// <summary>
    /// Together these throttle hit particles. Up to three hits spawn particles, the next hit spawns
    /// none and starts a 0.8 s pause, and FixedUpdate runs the pause down.
    /// </summary>
    private int counter = 0;
    private float stopper = 0;
    

    public bool Player;
    public bool MiniBot;
    public string BotName = "SmallBotEnemy";
    public string ItemName = "ArmorHp";

    public GameObject EnemyBar;
    private Slider enemySlider;
    private float distanceToPlayer;
    private Transform player;
    private Vector3 dirVector = Vector3.zero;
    private Vector3 newScaleSlider;


    void Start() {
        if (ArmorType == enArmorType.body) {
            // Bodies read the "Hp" key of the BotName config, while armor pieces read the key
            // named by ItemName. AsInt drops any fraction.
            JSONNode Bot = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName));
            MaxHp = Bot["Hp"].AsInt;

        } else {
            JSONNode Bot = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(BotName));
            MaxHp = Bot[ItemName].AsInt;
        }

        CurHp = MaxHp;

        maxQ = (MaxHp / 100f)*70f;
        medQ = (MaxHp / 100f) * 40f;

        if (ArmorType == enArmorType.normal) {
            // Only the undamaged stage is shown at start.
            if (Armor.Length > 0) {
                Armor[0].SetActive(true);
                Armor[1].SetActive(false);
                Armor[2].SetActive(false);
            }
        }
        else if (ArmorType == enArmorType.body) {
            if (!Player && !MiniBot) {
                // Each enemy body gets its own slider instance, parented under the object tagged
                // MainCanvas so that it draws in screen space.
                GameObject LinkBar = (GameObject)Instantiate(EnemyBar, transform.position, Quaternion.identity);
                LinkBar.transform.parent = GameObject.FindGameObjectWithTag("MainCanvas").transform;
                enemySlider = LinkBar.GetComponent<Slider>();
            }
            // Body stages use BodyParticles 0 to 2 and fire uses 3, so the array needs at least
            // four entries.
            BodyParticles[0].gameObject.SetActive(false);
            BodyParticles[1].gameObject.SetActive(false);
            BodyParticles[2].gameObject.SetActive(false);

        }
        //For armorBar
        if (!MiniBot && !Player) {
            // The distance and facing checks follow whichever character is selected when this
            // object starts.
            player = PlayerCharacterSwitcher.Instance.AllCharacters[PlayerCharacterSwitcher.Instance.SelectedCharacter].transform;
            InvokeRepeating("CheckDistance", 0, 0.3f); 
        }
        
    }

    /// <summary>
    /// Caches the distance to the player and a target slider scale for Update, which eases the
    /// slider toward it.
    /// </summary>
    private void CheckDistance() {
        if (player != null) {
            distanceToPlayer = Vector3.Distance(transform.position, player.position);
            float tempScale;
            // Within 10 units the bar keeps full size; beyond that it shrinks as 2/distance, so at
            // 20 units the scale is 0.1.
            if (distanceToPlayer < 10) {
                tempScale = 1;
            } else {
                tempScale = 2 / distanceToPlayer;
            }
            newScaleSlider = new Vector3(tempScale, tempScale, tempScale);
            dirVector = transform.rotation.eulerAngles - player.rotation.eulerAngles;

        }
    }

    void Update()//for update armor bar
    {

        // enemySlider is only set in the same branch that sets player, so player is assigned here;
        // once the player's character is destroyed, the facing check is skipped.
        if (enemySlider != null && Camera.main!=null) {

            Vector3 forward = transform.forward;
            Vector3 toOther = player != null ? player.position - transform.position : Vector3.zero;
            // The bar is hidden while the game is paused or lost, when time is frozen, beyond 25
            // units, or when the player is behind the object. The dot product uses the
            // unnormalized offset, so the -0.5 cutoff depends on distance as well as angle.
            if (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Pause || Time.timeScale == 0 || Vector3.Dot(toOther, forward) < -0.5f || distanceToPlayer > 25 || NGameMenu.Instance.State == NGameMenu.NGameMenuState.Loss) {

                enemySlider.gameObject.SetActive(false);
            } else {
                if (!enemySlider.gameObject.activeSelf) {
                    enemySlider.gameObject.SetActive(true);
                }
                // The fill fraction is the share of HP left, e.g. 60 of 200 gives 0.3.
                enemySlider.value = CurHp / MaxHp;
                enemySlider.transform.position = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x, transform.position.y+1, transform.position.z));
                // The slider sits one unit above the object in screen space, and its scale moves
                // toward newScaleSlider by a fraction of 10×deltaTime each frame.
                enemySlider.transform.localScale = Vector3.Lerp(enemySlider.transform.localScale, newScaleSlider, 10 * Time.deltaTime);
            }
        }
        if (Player && ArmorType==enArmorType.body) {
            // The player's own body drives the shared HUD health slider instead of a floating bar.
            ArmorStateGui.Instance.PlayerHealthSlider.value = CurHp / MaxHp;
        }
        
    }

    void FixedUpdate()// For Fire effect
    {
        if (StartFire) {
            if (curFireTime > 0) {
                // In FixedUpdate, Time.deltaTime returns the fixed timestep, so the timer counts
                // down in real seconds.
                curFireTime -= Time.deltaTime;
            } else {
                TakeDamage(10, transform.position);
                BodyParticles[3].Stop();
                StartFire = false;
            }
        }
        //For counter
        if (stopper > 0) {
            stopper -= Time.deltaTime;
        }
    }

	/// <summary>
	/// HP is lowered before any check, so every branch below sees the new value. Armor pieces are
	/// destroyed at 0 or less, while bodies are treated as defeated at 10 or less.
	/// </summary>
	public void TakeDamage(float damage,Vector3 contactPoint)
    {

        CurHp -= damage;

        // While the cooldown runs, hits still deal damage but spawn no change particles.
        if (stopper <= 0) {
            if (counter < 3) {
                if(PlatformController.Instance.HightQuality)
                    Instantiate(ChangeParticles, contactPoint, Quaternion.identity);
                else
                    Instantiate(ChangeParticlesLow, contactPoint, Quaternion.identity);
                counter += 1;
            } else {
                stopper = 0.8f;
                counter = 0;
            }
        }   

        if (ArmorType == enArmorType.normal) {  
            // Random.Range with ints excludes the upper bound, so this is a 15% chance of debris
            // and a crash sound.
            if (Random.Range(0,100)<15) {
                if (PlatformController.Instance.HightQuality)
                    Instantiate(DestroyParts, contactPoint, Quaternion.identity);
                else
                    Instantiate(DestroyPartsLow, contactPoint, Quaternion.identity);
                MySoundPlayer.Instance.Play("crash_barrier", 0.4f);
            }
            
            // The thresholds are compared again on each hit, so the stage always matches the
            // current HP.
            if (CurHp > 0)
            {
                if (CurHp >= maxQ) {
                    if (Armor.Length > 0) {
                        Armor[0].SetActive(true);
                        Armor[1].SetActive(false);
                        Armor[2].SetActive(false);
                    }
                }
                else if (CurHp >= medQ && CurHp < maxQ) {
                    if (Armor.Length > 0) {
                        Armor[0].SetActive(false);
                        Armor[1].SetActive(true);
                        Armor[2].SetActive(false);
                    }
                }
                else {
                    if (Armor.Length > 0) {
                        Armor[0].SetActive(false);
                        Armor[1].SetActive(false);
                        Armor[2].SetActive(true);
                    }
                }
            }
            else
            {
                //Взрыв
                Instantiate(DestroyPart, transform.position, Quaternion.identity);
                // The result is 0 or 1, so each debris sound is picked half the time.
                if (Random.Range(0, 2) == 1)
                    MySoundPlayer.Instance.Play("debris3", 0.6f);
                else
                    MySoundPlayer.Instance.Play("debris2", 0.6f);
                Destroy(gameObject);
            }
        }else if (ArmorType == enArmorType.body)
        {
            // A 30% roll, allowed only outside the particle cooldown, plays a crash. Half of those
            // rolls also spawn debris and, for the player above 40% HP, enable the camera error
            // effect.
            if (Random.Range(0, 100) < 30 && stopper<=0) {
                if (Random.Range(0, 100) < 50) {
                    if (CurHp > medQ) {
                        if (Player)
                            ArmorStateGui.Instance.EnableCameraError(true);
                    }
                    if(PlatformController.Instance.HightQuality)
                        Instantiate(DestroyParts, contactPoint, Quaternion.identity);
                    else
                        Instantiate(DestroyPartsLow, contactPoint, Quaternion.identity);
                }                
                MySoundPlayer.Instance.Play("crash_car",0.4f);
            }


            // These stages mirror the armor stages, but in the lowest stage BodyParticles 1 and 2
            // stay on together.
            if (CurHp >= maxQ) {
                if (ArmorType == enArmorType.body) {
                    BodyParticles[0].gameObject.SetActive(true);
                    BodyParticles[1].gameObject.SetActive(false);
                    BodyParticles[2].gameObject.SetActive(false);

                }

            } else if (CurHp >= medQ && CurHp < maxQ) {
                if (ArmorType == enArmorType.body) {
                    BodyParticles[0].gameObject.SetActive(false);
                    BodyParticles[1].gameObject.SetActive(true);
                    BodyParticles[2].gameObject.SetActive(false);

                }
            } else {
                // For the player, the lowest stage calls EnableCameraError with false.
                if (ArmorType == enArmorType.body) {
                    if (Player)
                        ArmorStateGui.Instance.EnableCameraError(false);
                    BodyParticles[0].gameObject.SetActive(false);
                    BodyParticles[1].gameObject.SetActive(true);
                    BodyParticles[2].gameObject.SetActive(true);
                }
            }

            // Only hits that leave HP between 9 and 10 can play a voice line: a 25% chance, then
            // "Ah" 30% of the time and "What" otherwise.
            if (CurHp <= 10 && CurHp>=9) {
                if (Random.Range(0, 100) < 25) {
                    if (Random.Range(0, 100) < 30) {
                        MySoundPlayer.Instance.Play("Ah", 2);
                    } else {
                        MySoundPlayer.Instance.Play("What",2);
                    }
                }
            }


            // A body counts as defeated at 10 HP or below, not at zero. This block runs only on
            // the hit that takes it there.
            if(CurHp<=10 && CurHp + damage > 10) {

                // For example, at 15 HP an 8-point hit leaves 7, and 7 + 8 > 10 triggers this
                // block. A further 8-point hit leaves -1, and -1 + 8 = 7 does not.
                if (Player) {
                    WinLost.Instance.OnLose();
                    Instantiate(DestroyPart, transform.position, Quaternion.identity);
                    Destroy(PlayerCharacterSwitcher.Instance.AllCharacters[PlayerCharacterSwitcher.Instance.SelectedCharacter]);
                    
                } else {

                    if (Random.Range(0, 100) < 30 && LoginToServer.GameMode==LoginToServer.GameModes.Offline) {
                        PlayerEmotions.Instance.ggClick(false);
                    }
                }
                // Setting Die hands the explosion and object removal to BotControl. Checking Die
                // first keeps the sound and cleanup to one run, even if BotControl already set Die
                // itself.
                if (BotController != null) {
                    if (!BotController.Die) {
                        BotController.Die = true;
                        MySoundPlayer.Instance.Play("r2d2_death", 0.7f);
                        if (enemySlider != null) {
                            Destroy(enemySlider.gameObject);
                        }
                        CancelInvoke("CheckDistance");

                    }
                }
                


            }
            

        }
    }
}
