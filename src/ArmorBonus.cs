/*
 * Runs a pickup box that gives a random timed effect to the first bot that touches it. On contact
 * it picks one of twelve effect classes with equal odds, applies it, hides the box and raises
 * BonusTaked. It then either destroys itself at once or enables itself so FixedUpdate counts down
 * the effect time. When the timer runs out it calls StopEffect and destroys the box. OnDestroy
 * reports SpawnPointNum through BoxDestroyed so the spawner can reuse the point.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = System.Random;

[RequireComponent(typeof(BoxCollider))]                                                                             //бонусы
public class ArmorBonus : MonoBehaviour
{
    /// <summary>
    /// Set only in OnTriggerEnter, so OnEnable and FixedUpdate depend on a pickup having happened
    /// first.
    /// </summary>
    private BaseDrop drop;
    public static Action<Vector3> BonusSpawned = delegate {};
    public static Action<Vector3> BonusTaked = delegate {};
    
    private BotFrontController m_FrontController;

    [SerializeField] private BonusesParticles ParticlesAsset;
    private GameObject BonusParticle;

    /// <summary>
    /// Static, so it is shared by every box and filled once by the first Awake: cumulative upper
    /// bounds 8.33, 16.67, 25 … 100 for a roll in the range 0 to 100.
    /// </summary>
    private static float[] bonusesChanses;
    /// <summary>
    /// Written by the spawner right after Instantiate and sent back through BoxDestroyed.
    /// </summary>
    [HideInInspector] public int SpawnPointNum;

    [HideInInspector] public Slider timeSlider;
    private float timer;
    public Action<int> BoxDestroyed = delegate {};
    /// <summary>
    /// Asked on a player pickup for a countdown slider; a null result means no timed display, and
    /// the box is destroyed.
    /// </summary>
    public Func<BaseDrop, Slider> BonusEnabled;

    private void Awake()
    {
        if(bonusesChanses == null)
        {
            bonusesChanses = new float[12];
            for(int i = 0; i<bonusesChanses.Length; ++i)
            {
                bonusesChanses[i] = (100f / bonusesChanses.Length) * (i + 1);
            }
        }
        
        BonusSpawned(transform.position);
        
        // Starts disabled so FixedUpdate does not count down before anything has been picked up.
        enabled = false;
    }

    private void OnEnable()
    {
        try
        {
            // Resets the countdown from the chosen effect; an effect whose ActionTime throws
            // NotImplementedException has no duration, so the box is removed.
            timer = drop.ActionTime;
        }
        catch (NotImplementedException e)
        {
            Destroy(gameObject);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
            // Searches the collider's parents, so hitting any child collider of a bot counts, and
            // colliders with no BotFrontController are ignored.
            BotFrontController frontController = other.GetComponentInParent<BotFrontController>();
            if (frontController != null)
            {
                m_FrontController = frontController;
                drop = InitDrop();
                drop.CauseEffect(m_FrontController);
                
                // The object stays alive while the effect lasts, so the mesh and collider are
                // turned off to hide it and stop a second pickup.
                GetComponent<MeshRenderer>().enabled = false;
                GetComponent<BoxCollider>().enabled = false;
                
                if(BonusParticle != null)
                {
                    // Parented to the bot so the particles follow it.
                    var _par = Instantiate(BonusParticle, frontController.transform);
                    if (frontController.BotId == 17 || frontController.BotId == 11)
                    {
                        if(drop is ShieldIncrese)
                            _par.transform.localScale = Vector3.one * 2.1f;
                    }

                    try
                    {
                        // The particles last as long as the effect, or 5 seconds when the effect
                        // has no ActionTime.
                        Destroy(_par, (float)drop.ActionTime);
                    }
                    catch (NotImplementedException e)
                    {
                        Destroy(_par, 5);
                    }
                }

                BonusTaked(transform.position);

                // With no listener there is no countdown, so the box is destroyed right away and
                // StopEffect is never called.
                if(BonusEnabled != null)
                {
                    if (frontController.BotType == BotFrontController.enBotType.Player)
                    {
                        // Only the player gets a slider; the spawner returns null for heal and
                        // money effects, so those boxes are destroyed without a countdown.
                        timeSlider = BonusEnabled.Invoke(drop);
                        if(timeSlider != null)
                        {
                            timeSlider.maxValue = drop.ActionTime;
                            timeSlider.value = timeSlider.maxValue;
                            enabled = true;
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }
                    else
                    {
                        // Other bots get the countdown without a slider; FixedUpdate skips the
                        // slider while it stays unassigned.
                        enabled = true;
                    }
                }
                else
                {
                    Destroy(gameObject);
                }

            }
    }

    public void DestroyArmor(GameObject armor)
    {
    }

    private void FixedUpdate()
    {
        if (timer > 0)
        {
            timer -= Time.fixedDeltaTime;
            // ReferenceEquals checks only whether a slider was ever assigned and skips Unity's
            // destroyed-object null check.
            if (!ReferenceEquals(timeSlider, null))
            {
                timeSlider.value = timer;
            }
        }
        else
        {
            // Reached once timer is zero or below: with a timer of 10 and a fixedDeltaTime of 0.02
            // that is after about 500 physics steps.
            drop.StopEffect(m_FrontController);
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        // Also runs for boxes that were never picked up, so the spawn point is freed however the
        // box goes away.
        BoxDestroyed(SpawnPointNum);
    }

    private BaseDrop InitDrop()
    {
        // NextDouble gives values from 0 up to but not including 1, so the roll is from 0 up to
        // 100; for example 20 is at least 16.67 and below 25, which selects ControlsInversion.
        var _random = (float)new Random().NextDouble()*100f;

        if(_random < bonusesChanses[0])
        {
            // Particle indices run 0, 1, then 3 through 12, so ParticlesAsset.Particles needs at
            // least 13 entries.
            BonusParticle = ParticlesAsset.Particles[0];
            return new AttackSpeedDecrease();
        }
        else if(_random >= bonusesChanses[0] && _random < bonusesChanses[1])
        {
            BonusParticle = ParticlesAsset.Particles[1];
            return new AttackSpeedIncrease();
        }
        else if(_random >= bonusesChanses[1] && _random < bonusesChanses[2])
        {
            BonusParticle = ParticlesAsset.Particles[3];
            return new ControlsInversion();
        }
        else if(_random >= bonusesChanses[2] && _random < bonusesChanses[3])
        {
            BonusParticle = ParticlesAsset.Particles[4];
            return new DamageDecrease();
        }
        else if(_random >= bonusesChanses[3] && _random < bonusesChanses[4])
        {
            BonusParticle = ParticlesAsset.Particles[5];
            return new DamageIncrease();
        }
        else if(_random >= bonusesChanses[4] && _random < bonusesChanses[5])
        {
            BonusParticle = ParticlesAsset.Particles[6];
            return new HealArmor();
        }
        else if(_random >= bonusesChanses[5] && _random < bonusesChanses[6])
        {
            BonusParticle = ParticlesAsset.Particles[7];
            return new HealHP();
        }
        else if(_random >= bonusesChanses[6] && _random < bonusesChanses[7])
        {
            BonusParticle = ParticlesAsset.Particles[8];
            return new Money();
        }
        else if(_random >= bonusesChanses[7] && _random < bonusesChanses[8])
        {
            BonusParticle = ParticlesAsset.Particles[9];
            return new MoveSpeedDecrease();
        }
        else if(_random >= bonusesChanses[8] && _random < bonusesChanses[9])
        {
            BonusParticle = ParticlesAsset.Particles[10];
            return new MoveSpeedIncrease();
        }
        else if(_random >= bonusesChanses[9] && _random < bonusesChanses[10])
        {
            BonusParticle = ParticlesAsset.Particles[11];
            return new ShieldDecrease();
        }
        else if(_random >= bonusesChanses[10] && _random < bonusesChanses[11])
        {
            BonusParticle = ParticlesAsset.Particles[12];
            return new ShieldIncrese();
        }
        else throw new Exception("bonuse not found");
    }
}
